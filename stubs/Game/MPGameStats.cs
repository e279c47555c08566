// Stand-in for the game program (not rebuilt): end-of-game statistics of a multiplayer game.
public class MPGameStats : GameStats
{
	public ulong totalSingleInfected;
	public ulong totalShared;
}
