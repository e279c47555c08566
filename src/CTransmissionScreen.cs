/// <summary>
/// Same as its base screen; the Initialise override only calls the base.
/// </summary>
public class CTransmissionScreen : TechManagementScreen
{
    public override void Initialise()
    {
        base.Initialise();
    }
}
