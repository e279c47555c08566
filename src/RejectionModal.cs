/*
 * Two-button dialog whose accept button passes false to the queued callbacks and whose decline
 * button passes true. Callers reach it through Instance after Initialise. ForceShow uses
 * localisation keys and ForceShowRaw uses literal header and content. Each non-null callback waits
 * in m_callbacks until the next click.
 */
using System.Collections.Generic;
using System.Collections;

public class RejectionModal : ModalMessageBox
{
	#region Content
	public UIButton m_acceptButton;
	public UIButton m_declineButton;
	public UILabel m_acceptButtonLabel;
	public UILabel m_declineButtonLabel;
	#endregion

	#region Required variables
	public delegate void ConfirmationCallback(bool didAccept);
	/// <summary>
	/// ForceHide does not empty this queue; pending callbacks run on whichever click comes next.
	/// </summary>
	Queue<ConfirmationCallback> m_callbacks = new Queue<ConfirmationCallback>();
	#endregion

	#region Static variables and properties
	static RejectionModal m_instance = null;
	public static RejectionModal Instance { get { return m_instance; } }
	#endregion

	#region CGameScreen members
	public override void Initialise()
	{
		base.Initialise();
		m_instance = this;
		// Called after base.Initialise has deactivated the dialog, so the decline button is
		// visible on first show.
		m_declineButton.gameObject.SetActive(true);
	}
	#endregion

	#region ModalMessageBox members
	protected override void InitialiseBindings()
	{
		var arr = base.GetComponentsInChildren<UIPanel>(true);
		m_panel = arr[0];
		m_header = GUIUtils.GetFirstChildComponent<UILabel>("Text_Header", gameObject);
		m_content = GUIUtils.GetFirstChildComponent<UILabel>("Text_Content", gameObject);
		// Buttons are found by child name, so the prefab must keep Button_Action_A and
		// Button_Action_B; the label fields are not rebound and come from the Inspector.
		m_acceptButton = GUIUtils.GetFirstChildComponent<UIButton>("Button_Action_A", gameObject);
		m_declineButton = GUIUtils.GetFirstChildComponent<UIButton>("Button_Action_B", gameObject);
	}

	protected override void AddHandlers()
	{
		base.AddHandlers();
		EventDelegate.Add(m_acceptButton.onClick, new EventDelegate.Callback(OnAcceptClicked));
		EventDelegate.Add(m_declineButton.onClick, new EventDelegate.Callback(OnDeclineClicked));
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();
		EventDelegate.Remove(m_acceptButton.onClick, new EventDelegate.Callback(OnAcceptClicked));
		EventDelegate.Remove(m_declineButton.onClick, new EventDelegate.Callback(OnDeclineClicked));
	}

	protected override void HandleStatusMessageDispatched(string message, bool isErrorMessage)
	{
		m_header.text = CLocalisationManager.GetText("UI_Confirm_Dialogue_Title");
		m_content.text = CLocalisationManager.GetText(message);
	}

	public void ForceShow(string withHeader, string andContent, ConfirmationCallback andCallback, string acceptButtonText = "UI_Yes", string declineButtonText = "UI_No")
	{
		m_header.text = CLocalisationManager.GetText(withHeader);
		m_content.text = CLocalisationManager.GetText(andContent);
		// Two show calls before a click queue two callbacks, and both receive the same value.
		if (andCallback != null) m_callbacks.Enqueue(andCallback);
		EnableModal(true);
		m_acceptButtonLabel.text = CLocalisationManager.GetText(acceptButtonText);
		m_declineButtonLabel.text = CLocalisationManager.GetText(declineButtonText);
	}

	public void ForceShowRaw(string withHeader, string andContent, ConfirmationCallback andCallback, string acceptButtonText = "UI_Yes", string declineButtonText = "UI_No")
	{
		m_header.text = withHeader;
		m_content.text = andContent;
		if (andCallback != null) m_callbacks.Enqueue(andCallback);
		EnableModal(true);
		// Button texts are still localisation keys, even in the raw variant.
		m_acceptButtonLabel.text = CLocalisationManager.GetText(acceptButtonText);
		m_declineButtonLabel.text = CLocalisationManager.GetText(declineButtonText);
	}

	public void ForceHide()
	{
		EnableModal(false);
	}

	#endregion

	#region ConfirmationModal members
	void OnAcceptClicked()
	{
		EnableModal(false);
		// Hiding runs before the callbacks so one of them can reopen the dialog; a caller asking
		// for confirmation receives false when the user presses accept.
		DoCallbacks(false);

	}
	void OnDeclineClicked()
	{
		EnableModal(false);
		DoCallbacks(true);
	}
	void DoCallbacks(bool withResult)
	{
		// Every callback queued before the click gets the same result; one that a callback queues by
		// showing the dialog again waits for the next click.
		for (int i = m_callbacks.Count; i > 0; i--)
		{
			m_callbacks.Dequeue().Invoke(withResult);
		}
	}
	#endregion
}
