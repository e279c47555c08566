/// <summary>
/// Adds nothing to TechManagementScreen; Initialise only runs the base setup.
/// </summary>
public class CSymptomsScreen : TechManagementScreen
{
    public override void Initialise()
    {
        base.Initialise();
    }
}
