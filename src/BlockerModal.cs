/// <summary>
/// Shows and hides the overlay registered as "Blocker_Modal" through the UI manager; Initialise
/// stores this instance so callers reach it through Instance, and blockCollider is only exposed as
/// a field here.
/// </summary>
public class BlockerModal : CGameScreen
{
    #region Content
    public UnityEngine.Collider blockCollider;
    #endregion

    #region Static variables and properties
    static BlockerModal m_instance = null;
    public static BlockerModal Instance { get { return m_instance; } }
    #endregion

    #region CGameScreen implementation

    public override void Initialise()
    {
        base.Initialise();
        m_instance = this;
    }

    #endregion

    #region Public functions

    public void Show() { CUIManager.instance.ShowOverlay("Blocker_Modal"); }
    public void Hide() { CUIManager.instance.HideOverlay("Blocker_Modal"); }
    #endregion
}
