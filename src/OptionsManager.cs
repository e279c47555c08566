/*
 * Keeps the single current OptionData for the game, loaded in Awake and reached through the static
 * instance. The loaded settings are applied a frame later in CoInitialise. Each setter updates one
 * value and persists only its keys, while SetOptions stores a copy and saves all keys without
 * applying resolution or volume.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class OptionsManager : MonoBehaviour
{
	public static OptionsManager instance;
	private COptionsScreen optionsScreen;

	private OptionData currentOptions = new OptionData();

	private List<UIPlaySound> soundsList = new List<UIPlaySound>();

	void Awake()
	{
		instance = this;
		currentOptions.LoadOptions();

		StartCoroutine(CoInitialise());
	}

	IEnumerator CoInitialise()
	{
		yield return null;
		Application.targetFrameRate = 60;

		Screen.SetResolution(currentOptions.screenWidth, currentOptions.screenHeight, currentOptions.fullscreen);
		instance.SetUISoundVolume(currentOptions.audioVolume);
		CLocalisationManager.ActiveLanguage = currentOptions.language;
	}

	public OptionData CopyOptions()
	{
		return currentOptions.Clone();
	}

	public void SetOptions(OptionData data)
	{
		// Copying keeps later edits to the caller's object from changing the stored options.
		currentOptions = data.Clone();
		currentOptions.SaveOptions();
	}

	/// <summary>
	/// Returns true when the resolution or fullscreen setting differs, meaning the video settings
	/// have changed.
	/// </summary>
	public bool CompairVideoOptions(OptionData targetOptions)
	{
		return (targetOptions.screenWidth != currentOptions.screenWidth || targetOptions.screenHeight != currentOptions.screenHeight || targetOptions.fullscreen != currentOptions.fullscreen);
	}

	public bool AllowElvotixScenarioUpload { get { return currentOptions.allowElvotixScenarioUpload; } }

	public void SetAllowElvotixScenarioUpload(bool b)
	{
		currentOptions.allowElvotixScenarioUpload = b;
		currentOptions.SaveScenarioOptions();
	}

	public void SetUISoundVolume(float vol)
	{
		NGUITools.soundVolume = vol;
		currentOptions.audioVolume = vol;
		currentOptions.SaveAudioOptions();
	}

	public void SetLanguage(string lang)
	{
		currentOptions.language = lang;
		currentOptions.SaveLanguageOptions();
	}
}
