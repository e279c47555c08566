/*
 * Holds a timer value, a finish callback, a country view and an ability type, with virtual Update
 * and CleanUp hooks that subclasses can override.
 */
using UnityEngine;
using System;

public class TimedObject {
    public Action<TimedObject> OnTimerFinish;
    public float timer = 0;

    public CountryView countryView;

    public EAbilityType abiltyType;

    public void SetTime(float time, Action<TimedObject> finishCallback = null)
    {

    }

    protected virtual void Update() {
    }

    public virtual void CleanUp()
    {

    }
}
