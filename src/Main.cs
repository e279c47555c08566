/*
 * Sets English as the localisation language on Awake, then waits up to about two seconds for Steam
 * to initialise, and shows the Steam error overlay if it fails or the app is not subscribed.
 */
using UnityEngine;
using System.Collections;
using Steamworks;

public class Main : MonoBehaviour
{
	const uint appID = 0; // placeholder: store application id

	void Awake()
	{
		CLocalisationManager.Initialise();
		CLocalisationManager.ActiveLanguage = "English";
		StartCoroutine(CheckSteam());
	}

	IEnumerator CheckSteam()
	{
		yield return new WaitForEndOfFrame();
		float timeout = 0;
		while (!SteamManager.Initialized && timeout < 2f)
		{
			yield return null;
			timeout += Time.deltaTime;
		}
		if (!SteamManager.Initialized || !SteamApps.BIsSubscribedApp(new AppId_t(appID)))
		{
			CUIManager.instance.ShowOverlay("Steam_Error_Modal", -1f);
		}
	}
}
