/// <summary>
/// Holds population counts as long fields, plus an int flag and a float activity value.
/// </summary>
public class LocalDisease
{
    public long allInfected;
    public long infectedPopulation;
    public long uncontrolledInfected;
    public long apeHealthyPopulation;
    public long apeInfectedPopulation;
    public long apeDeadPopulation;
    public int consumeFlag;
    public float localVampireActivity;
}
