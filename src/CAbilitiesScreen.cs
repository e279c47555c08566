using UnityEngine;

public class CAbilitiesScreen : TechManagementScreen
{
    /// <summary>
    /// Initialise this instance.
    /// </summary>
    public override void Initialise()
    {
        //This AbilitiesVariables object is created on Start() in awake - it messes with our timings
        //We have to disable before Start() gets called otherwise we get more prefabs that we need
        AbilitiesVariables.SetActive(false);

        // AbilitiesVariables is disabled before the base setup runs.
        base.Initialise();
    }
}
