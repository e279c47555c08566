// Stand-in for the game program (not rebuilt): a clickable bonus bubble that a disease earns in a country.
public class BonusIcon
{
	public enum EBonusIconType
	{
		NEURAX
	}

	private static int counter;

	public int id;
	public Disease disease;
	public Country country;
	public EBonusIconType type;
	public int bornTurn;

	public BonusIcon(Disease disease, Country country, EBonusIconType type)
	{
		this.id = counter++;
		this.disease = disease;
		this.country = country;
		this.type = type;
	}

	public static void ResetCounter(int value)
	{
		counter = value;
	}
}
