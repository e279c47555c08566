// Stand-in for the game program (not rebuilt): the mode of the in-game HUD.
public enum EHudMode
{
}
