/*
 * Single-button error dialog. Initialise binds the header, content and accept button, registers a
 * Back action that hides the overlay on its START phase, and publishes Instance. ForceShow fills
 * the dialog from localisation keys and ForceShowRaw from literal text. The accept button only
 * hides the dialog and reports nothing.
 */
using System;

public class ErrorModal : ModalMessageBox
{
	#region Content
	UIButton m_acceptButton;
	#endregion

	#region Static variables and properties
	static ErrorModal m_instance = null;
	public static ErrorModal Instance { get { return m_instance; } }
	#endregion

	#region  CGameScreen members

	public override void Initialise()
	{
		base.Initialise();
		CActionManager.instance.AddListener("Back", Escape, gameObject);
		m_instance = this;
	}
	void Escape(CActionManager.ActionType type){
		if(type == CActionManager.ActionType.START){
			CUIManager.instance.HideOverlay(this);
		}
	}

	#endregion

	#region ModalMessageBox members

	protected override void InitialiseBindings()
	{
		var arr = base.GetComponentsInChildren<UIPanel>(true);
		m_panel = arr[0];
		m_header = GUIUtils.GetFirstChildComponent<UILabel>("Text_Header", gameObject);
		m_content = GUIUtils.GetFirstChildComponent<UILabel>("Text_Content", gameObject);
		m_acceptButton = GUIUtils.GetFirstChildComponent<UIButton>("Button_Action_A", gameObject);
	}

	protected override void AddHandlers()
	{
		base.AddHandlers();
		EventDelegate.Add(m_acceptButton.onClick, new EventDelegate.Callback(OnAcceptClicked));
	}

	protected override void RemoveHandlers()
	{
		base.RemoveHandlers();
		EventDelegate.Remove(m_acceptButton.onClick, new EventDelegate.Callback(OnAcceptClicked));
	}

	protected override void HandleStatusMessageDispatched(string message, bool isErrorMessage)
	{
		// Non-error status messages are ignored, leaving the current text; this method only sets
		// text and does not show the dialog.
		if (!isErrorMessage)
			return;
		m_header.text = CLocalisationManager.GetText("UI_Error_Message_Title");
		m_content.text = CLocalisationManager.GetText(message);
	}

	public void ForceShow(string withHeader, string andContent, string acceptButtonText = "UI_Yes")
	{
		// A null or empty key yields an empty label instead of a lookup.
		m_header.text = string.IsNullOrEmpty(withHeader) ? string.Empty : CLocalisationManager.GetText(withHeader);
		m_content.text = string.IsNullOrEmpty(andContent) ? string.Empty : CLocalisationManager.GetText(andContent);
		EnableModal(true);
		// The button's label is looked up under it on each call rather than kept in a field.
		m_acceptButton.GetComponentInChildren<UILabel>().text = CLocalisationManager.GetText(acceptButtonText);
	}

	public void ForceShowRaw(string withHeader, string andContent, string acceptButtonText = "Yes")
	{
		m_header.text = withHeader;
		m_content.text = andContent;
		EnableModal(true);
		// The default here is literal text, unlike the key ForceShow uses by default.
		m_acceptButton.GetComponentInChildren<UILabel>().text = acceptButtonText;
	}

	void HandleOperationFailed(object sender, EventArgs e)
	{
		EnableModal(true);
	}
	#endregion

	#region ConfirmationModal members
	void OnAcceptClicked()
	{
		EnableModal(false);
	}

	#endregion
}
