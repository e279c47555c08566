// Stand-in for the game program (not rebuilt): the state of a country's fort.
public enum EFortState
{
	FORT_DESTROYED
}
