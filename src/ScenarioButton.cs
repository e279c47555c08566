/*
 * Shows one scenario in a list. SetScenario reads the scenario's publish data and information from
 * ScenarioCreatorAPI. It fills the name and visibility labels, toggles the publish tick and the
 * not-mine badge, and shows either a custom icon texture or an atlas sprite. A click reports the
 * filename through the callback given to SetCallback. CheckMyScenario and ForceUpdate refresh
 * parts of the display and rely on SetScenario having set filename.
 */
using UnityEngine;

public class ScenarioButton : MonoBehaviour {

	public UILabel fileNameLabel;
	public UILabel publishStatusLabel;
	public GameObject publishTickObject;
	public GameObject notMyScenarioObject;
	public UISprite sprite;
	public UITexture texture;

	internal string filename;
	internal ScenarioInformation info;

	public delegate void FilenameEvent(string file);
	public FilenameEvent onFilenameChange;

	bool wasMyScenario = false;

	public void SetScenario(string fname)
	{
		filename = fname;

		PublishData pub = ScenarioCreatorAPI.Instance.LocalLoadPublish (filename);
		bool isPublished = false;
		
		// Without publish data the scenario counts as the user's own and unpublished, with
		// visibility None.
		bool isMyScenario = true;
		string visString = VisibilityStatus.None.ToString ();
		if (pub != null) {
			isPublished = !string.IsNullOrEmpty (pub.publishId);
			visString = pub.visibility.ToString ();
			isMyScenario = ScenarioCreatorAPI.Instance.IsMyPublishedFile (filename);
		}
		info = ScenarioCreatorAPI.Instance.GetScenarioInformation (filename);

		fileNameLabel.text = filename;
		publishStatusLabel.text = CLocalisationManager.GetText ("UI_Published_"+visString, false, string.Empty);
		notMyScenarioObject.SetActive (!isMyScenario);
		// The tick needs a publish id, ownership and hasPublished equal to 0.
		publishTickObject.SetActive (isPublished && isMyScenario && pub.hasPublished == 0);
		
		// SetImage is passed as the image callback; the branch below uses whatever customScenIcon
		// holds at this point.
		ScenarioCreatorAPI.Instance.GetLocalImageFromFile (fname, info.scenIcon, SetImage);

		if (info.customScenIcon != null)
		{
			sprite.gameObject.SetActive (false);
			texture.gameObject.SetActive (true);
			texture.mainTexture = info.customScenIcon;
		}
		else
		{
			texture.gameObject.SetActive (false);
			sprite.gameObject.SetActive (true);
			sprite.spriteName = info.scenIcon;
		}

		this.name = "Scenario Button";
	}

	/// <summary>
	/// Can only switch to the not-mine state; it never restores the tick or hides the badge.
	/// </summary>
	public void CheckMyScenario()
	{
		bool isMyScenario = ScenarioCreatorAPI.Instance.IsMyPublishedFile (filename);
		
		if (!isMyScenario)
		{
			notMyScenarioObject.SetActive (true);
			publishTickObject.SetActive (false);
		}
	}

	/// <summary>
	/// Leaves the labels untouched when no publish data exists and, unlike SetScenario, ignores
	/// ownership when setting the tick.
	/// </summary>
	public void ForceUpdate()
	{
		PublishData pub = ScenarioCreatorAPI.Instance.LocalLoadPublish (filename);

		if (pub == null)
			return;

		bool isPublished = !string.IsNullOrEmpty (pub.publishId);
		string visString = pub == null ? VisibilityStatus.None.ToString () : pub.visibility.ToString ();

		publishStatusLabel.text = CLocalisationManager.GetText ("UI_Published_" + visString, false, string.Empty);
		publishTickObject.SetActive (isPublished && pub.hasPublished == 0);
	}

	public void SetCallback (FilenameEvent fileEvent)
	{
		onFilenameChange = fileEvent;
	}

	void OnClick()
	{
		if (onFilenameChange != null)
			onFilenameChange (filename);
	}

	/// <summary>
	/// A null texture is stored and assigned as well, but the sprite and texture objects then stay
	/// shown or hidden as they were.
	/// </summary>
	void SetImage(string filenamne, Texture2D tex)
	{
		info.customScenIcon = tex;
		texture.mainTexture = tex;
		// An icon loaded from the scenario's folder takes the place of the atlas sprite.
		if (tex != null)
		{
			sprite.gameObject.SetActive (false);
			texture.gameObject.SetActive (true);
		}
	}

}
