using System;
using UnityEngine;

/// <summary>
/// A disease-type toggle: reports its type and state to the one callback it holds whenever the
/// toggle changes.
/// </summary>
public class DiseaseUnlockHelper : MonoBehaviour
{
	public Disease.EDiseaseType buttonDiseaseType;
	public UIToggle toggle;

	private Action<Disease.EDiseaseType, bool> mCallback;

	/// <summary>
	/// Replaces any callback held before.
	/// </summary>
	public void AddCallback(Action<Disease.EDiseaseType, bool> callback)
	{
		mCallback = callback;
		EventDelegate.Add(Toggle.onChange, OnToggleChanged);
	}

	public void RemoveCallback()
	{
		mCallback = null;
		EventDelegate.Remove(Toggle.onChange, OnToggleChanged);
	}

	/// <summary>
	/// Sets the toggle, which calls the callback if one is held and the state changes.
	/// </summary>
	public void SetState(bool state)
	{
		Toggle.value = state;
	}

	private UIToggle Toggle
	{
		get
		{
			if (toggle == null)
			{
				toggle = GetComponent<UIToggle>();
			}
			return toggle;
		}
	}

	private void OnToggleChanged()
	{
		if (mCallback != null)
		{
			mCallback(buttonDiseaseType, Toggle.value);
		}
	}
}
