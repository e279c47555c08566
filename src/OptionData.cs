/*
 * Holds screen, audio, language and scenario-upload settings and persists them through PlayerPrefs
 * under fixed keys. LoadOptions reads every key and SaveOptions writes every key, while the
 * narrower Save methods write only their own group, so a single changed setting can be stored
 * alone. Clone makes an independent copy for editing.
 */
using UnityEngine;

public class OptionData {


	public const int MIN_WIDTH = 800;
	public const int MIN_HEIGHT = 600;

	public int screenWidth; 
	public int screenHeight; 
	public bool fullscreen; 
	public float audioVolume; 
	public string language;
	public bool allowElvotixScenarioUpload;

	public void LoadOptions()
	{
		// Missing keys default to the current screen size, windowed mode, full volume, English and
		// upload allowed.
		screenWidth = PlayerPrefs.GetInt("screen_width", Screen.width);
		screenHeight = PlayerPrefs.GetInt("screen_height", Screen.height);
		// Booleans are stored as 1 or 0; any stored value other than 1 reads back as false.
		fullscreen = PlayerPrefs.GetInt("screen_full", 0) == 1 ? true : false;
        audioVolume = PlayerPrefs.GetFloat("audio_vol", 1.0f);
		language = PlayerPrefs.GetString("language", "English");
        allowElvotixScenarioUpload = PlayerPrefs.GetInt("allow_elvotix_upload", 1) == 1 ? true : false;
    }

	public void SaveOptions()
	{
		Debug.Log("SAVE OPTIONS");
		PlayerPrefs.SetInt("screen_width", screenWidth);
		PlayerPrefs.SetInt("screen_height", screenHeight);
		PlayerPrefs.SetInt("screen_full", fullscreen ? 1 : 0);
		PlayerPrefs.SetFloat("audio_vol", audioVolume);
		PlayerPrefs.SetString("language", language);
		PlayerPrefs.SetInt("allow_elvotix_upload", allowElvotixScenarioUpload ? 1 : 0);
    }

    public void SaveAudioOptions()
    {
        PlayerPrefs.SetFloat("audio_vol", audioVolume);
    }

    public void SaveLanguageOptions()
    {
        PlayerPrefs.SetString("language", language);
    }

    public void SaveScenarioOptions()
    {
        PlayerPrefs.SetInt("allow_elvotix_upload", allowElvotixScenarioUpload ? 1 : 0);
    }

    public void SaveVideoOptions()
    {
        PlayerPrefs.SetInt("screen_width", screenWidth);
        PlayerPrefs.SetInt("screen_height", screenHeight);
        PlayerPrefs.SetInt("screen_full", fullscreen ? 1 : 0);
    }

    public OptionData Clone()
	{
		return new OptionData
		{
			screenWidth = this.screenWidth,
			screenHeight = this.screenHeight,
			fullscreen = this.fullscreen,
			audioVolume = this.audioVolume,
			language = this.language,
			allowElvotixScenarioUpload = this.allowElvotixScenarioUpload
		};
	}
}
