/*
 * Base for the modal dialogs. Subclasses bind their labels and buttons and attach button handlers,
 * then show or hide through EnableModal, which switches the object's active state and the panel
 * alpha together.
 */
using System.Collections.Generic;
using System.Collections;

public abstract class ModalMessageBox : CGameScreen
{
    #region Content
    protected UIPanel m_panel;
    protected UILabel m_header;
    protected UILabel m_content;
    public float timeMultiplier;
    #endregion

    #region ModalMessageBox members
    protected abstract void HandleStatusMessageDispatched(string message, bool isErrorMessage);
    /// <summary>
    /// Title and Content read and write the labels directly, so InitialiseBindings must have run
    /// first.
    /// </summary>
    public string Title { get { return m_header.text; } set { m_header.text = value; } }
    public string Content { get { return m_content.text; } set { m_content.text = value; } }
    protected abstract void InitialiseBindings();
    #endregion

    #region CGameScreen members
    /// <summary>
    /// Bindings must come before AddHandlers, which uses the bound buttons; the dialog then starts
    /// hidden with alpha 0.
    /// </summary>
    public override void Initialise()
    {
        InitialiseBindings();
        AddHandlers();
        m_panel.alpha = 0;
        NGUITools.SetActiveSelf(gameObject, false); //Make GameObject false by default.
    }

    protected virtual void OnDestroy()
    {
        RemoveHandlers();
    }
    #endregion

    protected virtual void AddHandlers()
    {

    }

    protected virtual void RemoveHandlers()
    {

    }

    protected virtual void EnableModal(bool state)
    {
        gameObject.SetActive(state);
        // Stops every coroutine on this component; alpha is then set at once to 1 or 0 with no
        // fade.
        StopAllCoroutines();
        if (state)
        {
            m_panel.alpha = 1;
            return;
        }
        m_panel.alpha = 0;
    }

    IEnumerator FadePanelAlphaTo(UIPanel panel, float targetAlpha)
    {
        float delta = targetAlpha - panel.alpha;
        while (UnityEngine.Mathf.Abs(targetAlpha - panel.alpha) > 0f)
        {
            panel.alpha += UnityEngine.Time.deltaTime * delta * timeMultiplier;
            yield return null;
        }
        if (targetAlpha == 0f) NGUITools.SetActive(panel.gameObject, false);
        else if (targetAlpha == 1f) NGUITools.SetActive(panel.gameObject, true);
    }




}
