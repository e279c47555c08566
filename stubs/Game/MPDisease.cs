// Stand-in for the game program (not rebuilt): a disease in a multiplayer game.
public class MPDisease : Disease
{
}
