// Stand-in for the game program (not rebuilt): the game's save-game store.
public class ISaves
{
}
