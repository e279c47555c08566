using UnityEngine;

/// <summary>
/// An abstract class of all screens that edit disease objects.
/// </summary>
public abstract class BaseDiseaseScreen : CSimpleBindingScreen
{

    /// <summary>
    /// Updates the local variables from data when the data is changed.
    /// </summary>
    /// <param name="selected">Selected disease.</param>
    protected abstract void UpdateUIFromLoadedDisease(Disease selected);

    /// <summary>
    /// Returns the disease.
    /// </summary>
    /// <returns>The currently selected disease.</returns>
    protected Disease GetCurrentlySelectedDisease()
    {
        return ScenarioCreatorAPI.Instance.CurrentDisease;
    }

    /// <summary>
    /// Sets the disease.
    /// </summary>
    /// <param name="newDisease">The new disease selected</param>
    protected void SetCurrentlySelectedDisease(Disease newDisease)
    {
        ScenarioCreatorAPI.Instance.CurrentDisease = newDisease;
    }

    /// <summary>
    /// Initialise this instance.
    /// </summary>
    public override void Initialise()
    {
        // Only the load handler is registered, and the base Initialise is not called, so the
        // setters of CSimpleBindingScreen are never collected here. The handler is never removed.
        ScenarioCreatorAPI.Instance.onScenarioLoaded += HandleImportCompleted;
    }

    /// <summary>
    /// Handles the import completing.
    /// </summary>
    void HandleImportCompleted()
    {
        // After a scenario is loaded, the UI is refreshed from whichever disease is current on the
        // API.
        UpdateUIFromLoadedDisease(GetCurrentlySelectedDisease());
    }
}
