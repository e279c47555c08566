// Stand-in for the game program (not rebuilt): a player of a network game.
public class IPlayerInfo
{
	public Disease disease;
}
