/// <summary>
/// Adds nothing to CGameScreen, so every base default applies unchanged.
/// </summary>
public class CEditEventScreen : CGameScreen
{
	
}
