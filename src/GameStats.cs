using UnityEngine;

/* 
This class records information for a stats page on the end game / newsletter screen
Also if the extra details are not people, but apes, it will record that too
*/
public class GameStats
{
	/// <summary>
	/// geneticDomination is not set by either constructor here.
	/// </summary>
	public int 
		turn, 
		infectiousness, severity, lethality,
		
		totalDNAEarned,
		dnaPointsSpent,
		
		geneticDomination // multiplayer only
	;

	public ulong
		totalHealthy,
		totalInfected,
		totalDead,
	
		totalZombie,
	
		apeTotalHealthy,
		apeTotalInfected,
		apeTotalDead
	;

	public float 
		cureProgress,
		cureRequirements
	;

	/// <summary>
	/// Leaves every field at zero, for callers that fill the stats in themselves.
	/// </summary>
	public GameStats() { }
	public GameStats(Disease disease, Disease other = null)
	{
		turn					= disease.turnNumber;
		totalDNAEarned			= disease.dnaPointsGained;
		dnaPointsSpent			= disease.evoPointsSpent;

		// current pandemic statistics
		infectiousness			= Mathf.FloorToInt(disease.globalInfectiousness);
		severity				= Mathf.FloorToInt(disease.globalSeverity);
		lethality				= Mathf.FloorToInt(disease.globalLethality);
		
		// population numbers
		totalHealthy			= (ulong)disease.totalHealthy;
		totalInfected			= (ulong)disease.totalInfected;
		totalZombie				= (ulong)disease.totalZombie;
		totalDead				= (ulong)disease.totalDead;

		// apes
		apeTotalHealthy			= (ulong)disease.apeTotalHealthy;
		apeTotalInfected		= (ulong)disease.apeTotalInfected;
		apeTotalDead			= (ulong)disease.apeTotalDead;
		
		// The % progress bar at top of map
		cureRequirements		= disease.cureRequirements;
		cureProgress			= disease.globalCureResearch;
	}
}
