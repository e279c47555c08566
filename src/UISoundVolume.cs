/*
 * Keeps the slider and the global sound volume in step: Awake loads the stored volume into the
 * slider, then each slider change writes it back.
 */
using UnityEngine;

/// <summary>
/// Saves slider value to NGUITools.soundVolume setting.
/// </summary>

[RequireComponent(typeof(UISlider))]
[AddComponentMenu("NGUI/Interaction/Sound Volume")]
public class UISoundVolume : MonoBehaviour
{
	UISlider mSlider;

	void Awake ()
	{
		mSlider = GetComponent<UISlider>();
		// Set before the handler is registered, so this initial load does not go through OnChange.
		mSlider.value = NGUITools.soundVolume;
		EventDelegate.Add(mSlider.onChange, OnChange);
	}

	void OnChange () { NGUITools.soundVolume = UIProgressBar.current.value; }
}
