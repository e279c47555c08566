using UnityEngine;
using System.Collections.Generic;

// Class encompassing all the same useful population related funcitons that were littered around before
public class Population
{
	/// <summary>
	/// Healthy to Dead and Shared are used for human figures, and the three Ape values only for
	/// Simian. A Population holds only the keys its constructor put in.
	/// </summary>
	public enum Demographic
	{
		Healthy,
		Infected,
		Zombie,
		Dead,
		
		ApeWild,
		ApeIntelligent,
		ApeDead,

		Shared
	}
	
	public enum Type
	{
		Standard,
		Necroa,
		Simian,
		Multiplayer
	}
	
	/// <summary>
	/// No explicit total is passed here, so Total becomes the sum of the given values.
	/// </summary>
	public Population(Dictionary<Demographic, ulong> population, Type type) { Initialise(population, type); }
	
	// C O N V E N I E N T   C O N S T R U C T O R S
	public Population(World world, Disease disease)
	{
		// Healthy is earth minus infected minus dead. As ulong this needs infected plus dead to be
		// no more than earth, or the result wraps to a huge value.
		ulong earth = (ulong)world.totalPopulation;
		ulong infected = (ulong)disease.GetCurrentTotalInfected();
		ulong dead = (ulong)disease.GetCurrentTotalKilled();
		
		////////////////////// M U L T I P L A Y E R ///////////////////////////////////
		if (CGameManager.IsMultiplayerGame)
		{
			// The opponent is whichever of the first two diseases is not this one. This needs at
			// least two diseases, and the other one must be an MPDisease.
			MPDisease opponent = (World.instance.diseases[0] == disease ? World.instance.diseases[1] : World.instance.diseases[0]) as MPDisease;
			
			Dictionary<Demographic, ulong> sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, earth - infected - dead },
				{ Demographic.Infected, infected },
				{ Demographic.Dead, dead },
				{ Demographic.Shared, (ulong)(disease.GetCurrentTotalUncontrolledInfected() + opponent.GetCurrentTotalUncontrolledInfected())}
			};
			
			// Total is fixed at world population rather than summed, so the Shared group is not
			// added on top of the others.
			Initialise(sum, Type.Multiplayer, earth);
		}
		else
		////////////////////// G E N E R A L /////////////////////////////////
		{
			Dictionary<Demographic, ulong> sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, earth - infected - dead },
				{ Demographic.Infected, infected },
				{ Demographic.Zombie, (ulong)disease.totalZombie },
				{ Demographic.Dead, dead }
			};

			// Zombie is included here even though the type is Standard.
			Initialise(sum, Type.Standard);
		}	
	}
	
	// Returns population using the current disease and given population type
	public Population(World world, Type type)
	{
		Dictionary<Demographic, ulong> sum = null;
		Disease disease = CGameManager.localPlayerInfo.disease;
		
		////////////////////// G E N E R A L ///////////////////////////////////
		if (type == Type.Standard)
		{
			ulong earth = (ulong)world.totalPopulation;
			ulong infected = (ulong)disease.GetCurrentTotalInfected();
			ulong dead = (ulong)disease.GetCurrentTotalKilled();
			
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, earth - infected - dead },
				{ Demographic.Infected, infected },
				{ Demographic.Dead, dead }
			};
		}
		////////////////////// M U L T I P L A Y E R ///////////////////////////////////
		else if (type == Type.Multiplayer)
		{
			ulong earth = (ulong)world.totalPopulation;
			ulong infected = (ulong)disease.GetCurrentTotalInfected();
			ulong dead = (ulong)disease.GetCurrentTotalKilled();
			
			MPDisease opponent = (World.instance.diseases[0] == disease ? World.instance.diseases[1] : World.instance.diseases[0]) as MPDisease;
			
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, earth - infected - dead },
				{ Demographic.Infected, infected },
				{ Demographic.Dead, dead },
				{ Demographic.Shared, (ulong)(disease.GetCurrentTotalUncontrolledInfected() + opponent.GetCurrentTotalUncontrolledInfected())}
			};
			
			Initialise(sum, type, earth);
			return;
		}
		////////////////////// N E C R O A ///////////////////////////////////
		else if (type == Type.Necroa)
		{
			ulong earth = (ulong)world.totalPopulation;
			ulong infected = (ulong)disease.GetCurrentTotalInfected();
			// Zombies are also subtracted from healthy here, so the four groups add up to earth.
			ulong zombie = (ulong)disease.GetCurrentTotalZombie();
			ulong dead = (ulong)disease.GetCurrentTotalKilled();
			
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, earth - infected - zombie - dead },
				{ Demographic.Infected, infected },
				{ Demographic.Zombie, zombie },
				{ Demographic.Dead, dead }
			};
		}
		////////////////////// S I M I A N ///////////////////////////////////
		else if (type == Type.Simian)
		{
			// This counts apes, not people: wild apes are what is left after intelligent and dead
			// apes.
			ulong earth = (ulong)world.apeTotalPopulation;
			ulong infected = (ulong)disease.GetCurrentTotalInfectedApes();
			ulong dead = (ulong)disease.GetCurrentTotalDeadApes();
			
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.ApeWild, earth - infected - dead },
				{ Demographic.ApeIntelligent, infected },
				{ Demographic.ApeDead, dead }
			};
		}
		
		Initialise(sum, type);
	}
	
	// Convert from a Country object
	public Population(Country country, Population.Type type)
	{
		Dictionary<Demographic, ulong> sum = null;
		
		////////////////////// G E N E R A L ///////////////////////////////////
		if (type == Type.Standard)
		{
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, (ulong)country.healthyPopulation },
				{ Demographic.Infected, (ulong)country.totalInfected },
				{ Demographic.Dead, (ulong)country.deadPopulation }
			};
		}
		////////////////////// M U L T I P L A Y E R ///////////////////////////////////
		else if (type == Type.Multiplayer)
		{
			Disease disease = CInterfaceManager.instance.localPlayerDisease;
			
			LocalDisease ld = disease.GetLocalDisease(country);
			LocalDisease opponentLd = (World.instance.diseases[0] == disease ? World.instance.diseases[1] : World.instance.diseases[0]).GetLocalDisease(country);
			
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, (ulong)(country as MPCountry).myUninfected },
				{ Demographic.Infected, (ulong)ld.infectedPopulation },
				{ Demographic.Zombie, (ulong)country.totalZombie },
				{ Demographic.Dead, (ulong)country.deadPopulation },
				{ Demographic.Shared, (ulong)(ld.uncontrolledInfected + opponentLd.uncontrolledInfected)}
			};
			
			// Total is the country's original population, not the sum of the groups.
			Initialise(sum, type, (ulong)country.originalPopulation);
			return;
		}
		////////////////////// N E C R O A ///////////////////////////////////
		else if (type == Type.Necroa)
		{
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, (ulong)country.healthyPopulation },
				{ Demographic.Infected, (ulong)country.totalInfected },
				{ Demographic.Zombie, (ulong)country.totalZombie },
				{ Demographic.Dead, (ulong)country.deadPopulation }
			};
		}
		////////////////////// S I M I A N ///////////////////////////////////
		else if (type == Type.Simian)
		{
			Disease disease = CInterfaceManager.instance.localPlayerDisease;
			LocalDisease ld = disease.GetLocalDisease(country);
			
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.ApeWild, (ulong)ld.apeHealthyPopulation },
				{ Demographic.ApeIntelligent, (ulong)ld.apeInfectedPopulation },
				{ Demographic.ApeDead, (ulong)ld.apeDeadPopulation }
			};
		}
		
		Initialise(sum, type);
	}
	
	// Convert from a GameStats object - written for end game stats
	public Population(GameStats stats, Type type)
	{
		Dictionary<Demographic, ulong> sum = null;
		
		////////////////////// G E N E R A L ///////////////////////////////////
		if (type == Type.Standard)
		{
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, stats.totalHealthy },
				{ Demographic.Infected, stats.totalInfected },
				{ Demographic.Dead, stats.totalDead }
			};
		}
		////////////////////// N E C R O A ///////////////////////////////////
		else if (type == Type.Necroa)
		{
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, stats.totalHealthy },
				{ Demographic.Infected, stats.totalInfected },
				{ Demographic.Zombie, stats.totalZombie },
				{ Demographic.Dead, stats.totalDead }
			};
		}
		////////////////////// S I M I A N ///////////////////////////////////
		else if (type == Type.Simian)
		{
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.ApeWild, stats.apeTotalHealthy },
				{ Demographic.ApeIntelligent, stats.apeTotalInfected },
				{ Demographic.ApeDead, stats.apeTotalDead }
			};
		}
		////////////////////// M U L T I P L A Y E R ///////////////////////////////////
		else if (type == Type.Multiplayer)
		{
			// Throws if stats is not an MPGameStats.
			MPGameStats mpStats = (MPGameStats)stats;
			
			sum = new Dictionary<Demographic, ulong>() {
				{ Demographic.Healthy, mpStats.totalHealthy },
				{ Demographic.Infected, mpStats.totalSingleInfected },
				{ Demographic.Dead, mpStats.totalDead },
				{ Demographic.Shared, mpStats.totalShared}
			};
			
			// Total is the current world population, not the sum of the groups.
			Initialise(sum, type, (ulong)World.instance.totalPopulation);
			return;
		}
		
		Initialise(sum, type);
	}
	
	public Type	Type_				{ get; set; }
	public ulong	Total				{ get; private set; }
	public Dictionary<Demographic, ulong>	Totals		{ get; private set; }
	public Dictionary<Demographic, float>	Percentages	{ get; private set; }
	
	public Dictionary<Demographic, float> Fudged		{ get; private set; }
	public Dictionary<Demographic, string> Abbreviated		{ get; private set; }
	
	private void Initialise(Dictionary<Demographic, ulong> population, Type type, ulong totalPopulation = 0)
	{
		Type_ = type;
		Totals = population;
		
		// A totalPopulation of 0 means the groups are summed. For example, Healthy 90, Infected 8
		// and Dead 2 give a Total of 100.
		if (totalPopulation > 0)
		{ Total = totalPopulation; }
		else
		{
			Total = 0;
			foreach (ulong value in Totals.Values)
			{ Total += value; }
		}
		
		// Percentages must exist before Fudged and Abbreviated, since both read it.
		ComputePercentages();
		// 0.01 is a fraction, so every nonzero group shows at least 1%.
		Fudged = FudgedPercentages(0.01f);
		Abbreviated = AbbreviatedPercentages(1);
	}
	
	private void ComputePercentages()
	{
		// Values are fractions of Total from 0 to 1, not 0 to 100. A Total of 0 gives 0 for every
		// group instead of dividing by zero.
		Percentages = new Dictionary<Demographic, float>();
		
		foreach(KeyValuePair<Demographic, ulong> each in Totals)
		{
			if (Total > 0)
			{ Percentages[each.Key] = (float)each.Value / (float)Total; }
			else
			{ Percentages[each.Key] = 0.0f; }
		}
	}

	// Lifts the percentage of any category below the minimum level
	// The lifting effect is counterbalanced by an equal fall in the categories above the minimum
	public Dictionary<Demographic, float> FudgedPercentages(float minimum)
	{
		// With minimum 0.01, the values 0.995, 0.004 and 0.001 become 0.98, 0.01 and 0.01. The
		// 0.015 lift is taken from the one larger group.
		Dictionary<Demographic, float> sum = new Dictionary<Demographic, float>();
		
		float liftTotal = 0.0f;
		int numAboveMinimum = 0;
		
		// compute the difference
		foreach (Demographic type in Totals.Keys)
		{
			float value = Percentages[type];
			
			// Groups at exactly 0 stay at 0, so an empty group is never shown as present.
			if (0.0f < value && value < minimum)
			{
				liftTotal += minimum - value; // accrue the rise
				sum[type] = minimum; // lift below minimum
			}
			else // no change
			{ 
				numAboveMinimum++;
				sum[type] = value;
			}
		}
		
		// reduce the other percentages equally
		foreach (Demographic type in Totals.Keys)
		{
			// Only groups strictly above minimum pay for the lift. Groups at zero or at minimum
			// are left as they are.
			if (sum[type] > minimum)
			{	
				sum[type] -= liftTotal / (float)numAboveMinimum;
			}
		}
		
		return sum;
	}
	
	// Format the population percentages for UI display with the given amount of decimal places
	// Which sometimes will be all 0s when the population of that type is at a very small percentage but not 0
	// E.g. healthy population in early game turn 0, or intelligent apes when none caught it
	public Dictionary<Demographic, string> AbbreviatedPercentages(int decimalPlaces)
	{
		Dictionary<Demographic, string> sum = new Dictionary<Demographic, string>();
		
		// smallestDisplay is a fraction. One decimal place gives 0.001, the smallest step that
		// still shows as 0.1.
		float smallestDisplay = Mathf.Pow(10.0f, (-decimalPlaces) ) / 100.0f;
		// Double braces escape, so one decimal place yields "{0}{1:F1}": the symbol, then the
		// number with no % sign.
		string format = string.Format("{{0}}{{1:F{0}}}", decimalPlaces);
		
		foreach (Demographic type in Totals.Keys)
		{	
			ulong value = Totals[type];
			float percentage = Percentages[type];
			
			string symbol;
			// A group just short of the whole would round to 100.0, so it is shown as "> 99.9". A
			// group holding all of Total keeps a plain 100.0.
			if (Total > value && percentage > 1.0f - smallestDisplay)
			{ 	symbol = "> "; 
				percentage = 1.0f - smallestDisplay;
			}
			else if (0 < value && percentage < smallestDisplay)
			{ 	symbol = "< "; 
				// A nonzero group that would round to 0.0 is shown as "< 0.1". A group of exactly
				// 0 shows 0.0.
				percentage = smallestDisplay;
			}
			else
			{ symbol = string.Empty; }
			
			// Multiplied by 100 because Percentages holds fractions.
			sum[type] = string.Format(format, symbol, percentage * 100.0f);
		}
		
		return sum;
	}
}
