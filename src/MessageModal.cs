/*
 * Single-button message dialog, reached through Instance once Initialise has run. ForceShow looks
 * up header, content and button text as localisation keys and, when blockTaskbar is set, turns on
 * the Taskbar overlay's blocker. ForceShowNotLocalised shows literal text without touching the
 * taskbar. The Back action on its START phase hides the overlay. The accept button clears the
 * taskbar blocker when blockTaskbar is set, then deactivates the dialog.
 */
using System;

public class MessageModal : ModalMessageBox
{
    #region Content
    UIButton acceptButton;
    #endregion

    #region Static variables and properties
    static MessageModal instance = null;

    public static MessageModal Instance
    {
        get { return instance; }
    }

    #endregion

    public override void Enter()
    {
        base.Enter();
    }


    #region  CGameScreen members

    public override void Initialise()
    {
        base.Initialise();
        CActionManager.instance.AddListener("Back", Escape, gameObject);
        instance = this;
    }
    void Escape(CActionManager.ActionType type)
    {
        if (type == CActionManager.ActionType.START)
        {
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
        acceptButton = GUIUtils.GetFirstChildComponent<UIButton>("Button_Action_A", gameObject);
    }

    protected override void AddHandlers()
    {
        base.AddHandlers();
        EventDelegate.Add(acceptButton.onClick, new EventDelegate.Callback(OnAcceptClicked));
    }

    protected override void RemoveHandlers()
    {
        base.RemoveHandlers();
        EventDelegate.Remove(acceptButton.onClick, new EventDelegate.Callback(OnAcceptClicked));
    }

    /// <summary>
    /// Reacts only to error messages and only rewrites the text; it never makes the dialog visible.
    /// </summary>
    protected override void HandleStatusMessageDispatched(string message, bool isErrorMessage)
    {
        if (!isErrorMessage)
            return;
        m_header.text = CLocalisationManager.GetText("UI_Error_Message_Title");
        m_content.text = CLocalisationManager.GetText(message);
    }

    public void ForceShow(string withHeader, string andContent, string acceptButtonText = "UI_OK")
    {
        m_header.text = CLocalisationManager.GetText(withHeader);
        m_content.text = CLocalisationManager.GetText(andContent);

        if(blockTaskbar){
            // The cast assumes the overlay registered as "Taskbar" is a CTaskbar; any other type
            // throws InvalidCastException.
            CTaskbar taskbar = (CTaskbar)CUIManager.instance.GetOverlay("Taskbar");
            taskbar.SetBlocker(true);
        }
        m_panel.alpha = 1;

        EnableModal(true);
        acceptButton.GetComponentInChildren<UILabel>().text = CLocalisationManager.GetText(acceptButtonText);
    }

    public void ForceShowNotLocalised(string withHeader, string andContent, string acceptButtonText = "OK")
    {
        m_header.text = withHeader;
        m_content.text = andContent;
        EnableModal(true);
        acceptButton.GetComponentInChildren<UILabel>().text = acceptButtonText;
    }

    void HandleOperationFailed(object sender, EventArgs e)
    {
        EnableModal(true);
    }
    #endregion

    #region ConfirmationModal members
    void OnAcceptClicked()
    {
        if(blockTaskbar){
            CTaskbar taskbar = (CTaskbar)CUIManager.instance.GetOverlay("Taskbar");
            // Runs whichever show method opened the dialog, so the blocker is cleared even when
            // only ForceShowNotLocalised was used.
            taskbar.SetBlocker(false);
        }
        // Deactivates the object directly rather than through EnableModal, so m_panel.alpha stays
        // as it was; both show methods set it back to 1.
        gameObject.SetActive(false);
    }

    #endregion
}
