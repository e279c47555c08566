/*
 * Confirmation dialog with a text input that reports accept or decline, plus the typed text, to
 * queued callbacks. Callers reach it through Instance after Initialise. ForceShow looks up header,
 * content and input hint as localisation keys, while ForceShowRaw uses them as given. Either one
 * queues a non-null callback in m_callbacks. A button click hides the dialog, then runs the queued
 * callbacks with the result and the input's text. With requireInput set, Update disables accept
 * while the input is empty and OnAcceptClicked ignores clicks in that state.
 */
using System.Collections.Generic;
using System.Collections;

public class CommentModal : ModalMessageBox
{
    #region Content
    /// <summary>
    /// InitialiseBindings rebinds the two button fields by child name; the label fields and m_input
    /// are not rebound, so they must be assigned in the Inspector.
    /// </summary>
    public UIButton m_acceptButton;
    public UIButton m_declineButton;
    public UILabel m_acceptButtonLabel;
    public UILabel m_declineButtonLabel;
    public UIInput m_input;
    #endregion

    #region Required variables
    public delegate void ConfirmationCommentCallback(bool didAccept, string comment);
    /// <summary>
    /// ForceHide does not clear this queue, so callbacks from a dismissed showing stay here and run
    /// on the next click.
    /// </summary>
    Queue<ConfirmationCommentCallback> m_callbacks = new Queue<ConfirmationCommentCallback>();
    private bool m_requireInput = false;
    #endregion

    #region Static variables and properties
    static CommentModal m_instance = null;
    public static CommentModal Instance { get { return m_instance; } }
    #endregion

    #region CGameScreen members
    public override void Initialise()
    {
        base.Initialise();
        m_instance = this;
        // Runs after base.Initialise has deactivated the whole dialog, so the decline button
        // starts out visible.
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

    public void ForceShow(string withHeader, string andContent, string labelText, ConfirmationCommentCallback andCallback, string acceptButtonText = "UI_Yes", string declineButtonText = "UI_No", bool requireInput = false)
    {
        m_header.text = CLocalisationManager.GetText(withHeader);
        m_content.text = CLocalisationManager.GetText(andContent);
        m_input.defaultText = CLocalisationManager.GetText(labelText);
        // Clearing the value on each showing stops text from an earlier showing being reported,
        // and with requireInput it leaves accept disabled until the user types.
        m_input.value = string.Empty;
        if (andCallback != null) m_callbacks.Enqueue(andCallback);
        m_requireInput = requireInput;

        EnableModal(true);
        m_acceptButtonLabel.text = CLocalisationManager.GetText(acceptButtonText);
        // ForceShow never changes the decline button's active state, so if ForceShowRaw hid it, it
        // stays hidden here.
        m_declineButtonLabel.text = CLocalisationManager.GetText(declineButtonText);
    }

    public void ForceShowRaw(string withHeader, string andContent, string labelText, ConfirmationCommentCallback andCallback, string acceptButtonText = "UI_Yes", string declineButtonText = "UI_No", bool requireInput = false)
    {
        m_header.text = withHeader;
        m_content.text = andContent;
        m_input.value = string.Empty;
        m_input.defaultText = labelText;
        m_requireInput = requireInput;
        if (andCallback != null) m_callbacks.Enqueue(andCallback);
        EnableModal(true);
        m_acceptButtonLabel.text = CLocalisationManager.GetText(acceptButtonText);

        // A null or empty decline text hides the decline button, leaving accept as the only button
        // that closes the dialog.
        if (string.IsNullOrEmpty(declineButtonText))
        {
            m_declineButton.gameObject.SetActive(false);
        }
        else
        {
            m_declineButton.gameObject.SetActive(true);
            m_declineButtonLabel.text = CLocalisationManager.GetText(declineButtonText);
        }
    }


    public void ForceHide()
    {
        EnableModal(false);
    }

    #endregion

    #region ConfirmationModal members
    void OnAcceptClicked()
    {
        // Same rule as Update: with requireInput set, a click on an empty input leaves the dialog
        // open and the callbacks queued.
        if (!m_requireInput || !string.IsNullOrEmpty(m_input.value))
        {
            // Hiding before the callbacks lets a callback show the dialog again without it being
            // closed straight after.
            EnableModal(false);
            DoCallbacks(true, m_input.text);
        }
    }

    void OnDeclineClicked()
    {
        EnableModal(false);
        DoCallbacks(false, m_input.text);
    }
    /// <summary>
    /// Runs the callbacks queued before the click; one that a callback queues by showing the dialog
    /// again waits for the next click.
    /// </summary>
    void DoCallbacks(bool withResult, string text)
    {
        for (int i = m_callbacks.Count; i > 0; i--)
        {
            m_callbacks.Dequeue().Invoke(withResult, text);
        }
    }
    #endregion
    public void Update()
    {
        // Checked every frame, so the accept button follows the input as the user types or clears
        // it.
        m_acceptButton.enabled = !m_requireInput || !string.IsNullOrEmpty(m_input.value);
    }
}
