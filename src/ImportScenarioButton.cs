/*
 * Shows one Steam Workshop item as a button, taking its title from the UGC details; the preview
 * texture is set separately.
 */
using UnityEngine;

public class ImportScenarioButton : MonoBehaviour
{
	public UILabel nameLabel;
	public UITexture texture;

	internal string filename;
	internal Steamworks.SteamUGCDetails_t metaDetails;

	public void SetButton(Steamworks.SteamUGCDetails_t details)
	{
		metaDetails = details;
		nameLabel.text = metaDetails.m_rgchTitle;
	}

	public void SetTexture(Texture2D tex)
	{
		texture.mainTexture = tex;
	}
}
