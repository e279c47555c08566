// Stand-in for the game program (not rebuilt): a vampire unit of the game's simulation.
public class Vampire
{
}
