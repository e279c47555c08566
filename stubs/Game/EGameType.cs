// Stand-in for the game program (not rebuilt): the kind of game being played.
public enum EGameType
{
}
