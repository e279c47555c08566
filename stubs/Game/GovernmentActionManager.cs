// Stand-in for the game program (not rebuilt): runs the government actions of the game's simulation.
using System;

public class GovernmentActionManager
{
	public void LoadActions(string actionData, GovernmentAction.EActionDiseaseType actionType)
	{
		throw new NotImplementedException();
	}

	public void CheckGovernmentActions(Country forCountry)
	{
		throw new NotImplementedException();
	}
}
