using System;
using System.Collections.Generic;
using UnityEngine;

public class SPWorld : World
{
    public override void StartSimulation()
    {
        throw new NotImplementedException();
    }

    public override void DoGameUpdate(int turn)
    {
        throw new NotImplementedException();
    }

    public override void UseActiveAbility(EAbilityType abilityType, Disease disease, IList<Vector3> positions, IList<Country> targetCountries, int presetInt = -1)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Each call gives a new object with default fields; nothing is loaded into it here.
    /// </summary>
    public override Disease CreateDisease()
    {
        return new Disease();
    }

    public override Country CreateCountry()
    {
        return new Country();
    }
}
