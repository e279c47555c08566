/*
 * Shows one toggle per disease type for a bound GameEvent and mirrors the event's
 * typeCondition.types collection. InitialiseToggles builds a two-way map from the container's
 * children. A toggle change then adds its type to the event or removes it. SetEvent loads the
 * bound object and the toggle states. CEventScreen hooks and unhooks the toggle handlers through
 * the public Trigger wrappers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CEventAdvancedSubscreen : CSimpleBindingScreen
{
	[SerializeField]
	private Transform plagueToggleContainer;

	private Dictionary<Disease.EDiseaseType, UIToggle> plagueToToggle;

	private Dictionary<UIToggle, Disease.EDiseaseType> toggleToPlague;

	private GameEvent event_;

	public override void Initialise()
	{
		// AddEventDelegates enumerates toggleToPlague, so the maps are built before the base
		// initialisation runs.
		InitialiseToggles();
		base.Initialise();
	}

	/// <summary>
	/// These public wrappers let CEventScreen add and remove this subscreen's protected handlers
	/// together with its own.
	/// </summary>
	public void TriggerAddEventDelegates()
	{
		AddEventDelegates();
	}

	public void TriggerRemoveEventDelegates()
	{
		RemoveEventDelegates();
	}

	protected override void AddEventDelegates()
	{
		base.AddEventDelegates();
		foreach (UIToggle key in toggleToPlague.Keys)
		{
			EventDelegate.Add(key.onChange, ToggleChanged);
		}
	}

	protected override void RemoveEventDelegates()
	{
		base.RemoveEventDelegates();
		foreach (UIToggle key in toggleToPlague.Keys)
		{
			EventDelegate.Remove(key.onChange, ToggleChanged);
		}
	}

	public void SetEvent(GameEvent event_)
	{
		this.event_ = event_;
		// Setting toggle values fires onChange, and ToggleChanged writes back into the event.
		// While the screen is active, both steps therefore run inside RunWithoutEvents.
		if (base.gameObject.activeInHierarchy)
		{
			RunWithoutEvents(delegate
			{
				SetObject(event_);
			});
			RunWithoutEvents(delegate
			{
				SetToggles();
			});
		}
		else
		{
			SetObject(event_);
			SetToggles();
		}
	}

	public void SetToggles()
	{
		foreach (KeyValuePair<UIToggle, Disease.EDiseaseType> item in toggleToPlague)
		{
			// The toggles are only clickable while the scenario has no current disease. Each
			// toggle is ticked when the event's type list already contains its type.
			item.Key.GetComponent<UIButton>().isEnabled = ScenarioCreatorAPI.Instance.CurrentDisease == null;
			item.Key.value = event_.typeCondition.types.Contains(item.Value);
		}
	}

	private void PlagueToggled(Disease.EDiseaseType type, bool active)
	{
		if (active)
		{
			event_.typeCondition.types.Add(type);
		}
		else
		{
			event_.typeCondition.types.Remove(type);
		}
	}

	private void ToggleChanged()
	{
		// UIToggle.current is the toggle whose onChange fired. Looking it up in the map throws if
		// that toggle was not registered by InitialiseToggles.
		PlagueToggled(toggleToPlague[UIToggle.current], UIToggle.current.value);
	}

	private void InitialiseToggles()
	{
		plagueToToggle = new Dictionary<Disease.EDiseaseType, UIToggle>();
		toggleToPlague = new Dictionary<UIToggle, Disease.EDiseaseType>();
		foreach (Transform item in plagueToggleContainer)
		{
			string name = item.name;
			// The child's name minus its first three characters, upper-cased, must match an enum
			// member name, e.g. "xx_foo" yields "FOO". Enum.Parse throws when nothing matches.
			string value = name.Substring(3).ToUpper();
			Disease.EDiseaseType eDiseaseType = (Disease.EDiseaseType)Enum.Parse(typeof(Disease.EDiseaseType), value);
			UIToggle uIToggle = null;
			// The first grandchild carrying a UIToggle is taken. Each child needs one, because a
			// null key cannot be stored in toggleToPlague.
			foreach (Transform item2 in item)
			{
				uIToggle = item2.GetComponent<UIToggle>();
				if (uIToggle != null)
				{
					break;
				}
			}
			// Indexer assignment means a repeated type or toggle overwrites the earlier entry
			// instead of throwing.
			plagueToToggle[eDiseaseType] = uIToggle;
			toggleToPlague[uIToggle] = eDiseaseType;
		}
	}
}
