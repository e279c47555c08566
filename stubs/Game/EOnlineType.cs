// Stand-in for the game program (not rebuilt): how a game is played online.
public enum EOnlineType
{
}
