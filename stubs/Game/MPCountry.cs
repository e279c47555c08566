// Stand-in for the game program (not rebuilt): a country in a multiplayer game.
public class MPCountry : Country
{
	public long myUninfected;
}
