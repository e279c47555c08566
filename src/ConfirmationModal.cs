/*
 * Yes/no dialog that reports the user's choice to queued callbacks. After Initialise sets
 * Instance, callers use ForceShow with localisation keys or ForceShowRaw with literal header and
 * content. Either one queues a non-null callback and shows the panel. Accept or decline hides the
 * dialog, then passes true or false to every callback queued before the click.
 */
using System.Collections.Generic;
using System.Collections;

public class ConfirmationModal : ModalMessageBox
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
	/// ForceHide leaves this queue intact, so callbacks from a dismissed showing run with the
	/// result of the next click.
	/// </summary>
	Queue<ConfirmationCallback> m_callbacks = new Queue<ConfirmationCallback>();
	#endregion

	#region Static variables and properties
	static ConfirmationModal m_instance = null;
	public static ConfirmationModal Instance { get { return m_instance; } }
	#endregion

	#region CGameScreen members
	public override void Initialise()
	{
		base.Initialise();
		m_instance = this;
		// Runs after base.Initialise has deactivated the whole dialog; it sets only the decline
		// button's own active state.
		m_declineButton.gameObject.SetActive(true);
	}
	#endregion

	#region ModalMessageBox members
	protected override void InitialiseBindings()
	{
		var arr = base.GetComponentsInChildren<UIPanel>(true);
		// The first UIPanel found, inactive ones included, becomes the panel whose alpha
		// EnableModal sets.
		m_panel = arr[0];
		m_header = GUIUtils.GetFirstChildComponent<UILabel>("Text_Header", gameObject);
		m_content = GUIUtils.GetFirstChildComponent<UILabel>("Text_Content", gameObject);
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
		// Two ForceShow calls before a click queue two callbacks, and both receive the same
		// answer.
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
		// Only the header and content are literal; the button texts are still looked up as
		// localisation keys.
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
		// Hiding first lets a callback reopen the dialog for a follow-up question without it being
		// closed again.
		EnableModal(false);
		DoCallbacks(true);
		
	}
	void OnDeclineClicked()
	{
		EnableModal(false);
		DoCallbacks(false);
	}
	/// <summary>
	/// Runs the callbacks queued before the click; one that a callback queues by showing the dialog
	/// again waits for the next click.
	/// </summary>
	void DoCallbacks(bool withResult)
	{
		for (int i = m_callbacks.Count; i > 0; i--)
		{
			m_callbacks.Dequeue().Invoke(withResult);
		}
	}
	#endregion
}
