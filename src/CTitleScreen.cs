using UnityEngine;

/// <summary>
/// Logic for the title screen.
/// </summary>
public class CTitleScreen : CGameScreen {

    // Label for the game version number
    public UILabel gameVersionNumber;

    // Label for the creator version number
    public UILabel creatorVersionNumber;
	
    // The button used to go into the creation menu
	public UIButton createScenarioButton;
	
    // The button used to go into the load menu
    public UIButton loadScenarioButton;
	
    // The button used to go into the publish menu
	public UIButton publishScenarioButton;
	
	// Use this for initialization
	public override void Initialise()
	{
				
		// Each label is built as the localised caption, then ": ", then the version value.
		gameVersionNumber.text = CLocalisationManager.GetText("UI_Meta_Game_Version_Number") + ": " + ScenarioCreatorAPI.m_mainGameVersionNumber;
		creatorVersionNumber.text = CLocalisationManager.GetText("UI_Meta_SC_Version_Number") + ": " + ScenarioCreatorAPI.m_VersionNumber;

        // Add create callback
		EventDelegate.Add(createScenarioButton.onClick, CreateScenario);

        // Add load callback
		EventDelegate.Add(loadScenarioButton.onClick, LoadScenario);

        // Add publish callback
		EventDelegate.Add(publishScenarioButton.onClick, PublishScenario);
	}
	
	// What happens when the create Scenario button is clicked
	private void CreateScenario()
	{
        // If a scenario already exists, a data-loss warning must be confirmed first.
        // CreateNewScenario is then called with the user's answer.
        if (ScenarioCreatorAPI.Instance.scenarioCreated)
            ConfirmationModal.Instance.ForceShow("UI_Warning_Data_Loss_Title", "UI_Warning_Data_Loss_Text", CreateNewScenario, "UI_Yes", "UI_No");
        else
        {
            CUIManager.instance.ShowOverlay("Sidebar");
            // Passing true skips the confirmation step, because there is no existing data to lose.
            CreateNewScenario(true);
        }
	}

    // Basically creates overlay for new file.
    private void CreateNewScenario(bool didConfirm)
    {
        // Declining the warning leaves the current scenario untouched.
        if (!didConfirm)
            return;
        CUIManager.instance.ShowOverlay("New_Overlay");
    }

    // What happens when the load Scenario button is clicked
	private void LoadScenario()
	{
        CUIManager.instance.ShowOverlay("Load_Overlay");
	}
	
	// What happens when the publish Scenario button is clicked
	private void PublishScenario()
	{
        CUIManager.instance.ShowOverlay("Publish_Overlay");
	}
}
