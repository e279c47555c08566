using UnityEngine;

/// <summary>
/// Prvacy overlay.
/// </summary>
public class CPrivacyOverlay : CGameScreen
{
    public UIButton backButton;
    public UIButton closeButton;

    /// <summary>
    /// Intialise this instance.
    /// </summary>
    public override void Initialise ()
    {
        // The Back action is tied to this object's lifetime through gameObject.
        CActionManager.instance.AddListener ("Back", Escape, gameObject);
    }
    /// <summary>
    /// Start this instance.
    /// </summary>
    void Start()
    {
        EventDelegate.Add(backButton.onClick, CloseOverlay);
        EventDelegate.Add(closeButton.onClick, CloseOverlay);
    }
    /// <summary>
    /// The 'Escape' key was pressed. Close this menu!
    /// </summary>
    /// <param name="type">Type.</param>
    void Escape(CActionManager.ActionType type)
    {
        if (type == CActionManager.ActionType.START)
        {
            CloseOverlay();
        }
    }
    /// <summary>
    /// Closes the overlay.
    /// </summary>
    void CloseOverlay()
    {
        // Closing returns to the contact overlay instead of just hiding this one.
        CUIManager.instance.HideOverlay("Privacy_Overlay", -1f);
        CUIManager.instance.ShowOverlay("Contact_Overlay", -1f);
    }
}
