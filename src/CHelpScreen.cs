/*
 * Help overlay with two link buttons and two closing buttons. Each link button asks for
 * confirmation before opening an external page, and the cancel and close buttons hide
 * "Help_Overlay". Start registers every handler once.
 */
using UnityEngine;

//------------------------------------------------------------------------------
//
//  CHelpScreen.cs
//		Help overlay with links to the workshop and the community forum
//
//------------------------------------------------------------------------------

public class CHelpScreen : COverlayWithActions
{
	public UIButton cancelButton;
	public UIButton closeButton;
	public UIButton steamWorkshopButton;
	public UIButton elvotixButton;

	public override void Initialise()
	{
		base.Initialise();
	}

	void Start()
	{
		EventDelegate.Add(cancelButton.onClick, CloseOverlay);
		EventDelegate.Add(closeButton.onClick, CloseOverlay);
		EventDelegate.Add(steamWorkshopButton.onClick, ClickSteamWorkshop);
		EventDelegate.Add(elvotixButton.onClick, ClickElvotix);
	}

	void ClickSteamWorkshop()
	{
		// The modal passes the user's answer to OpenSteamworkshop as a bool.
		ConfirmationModal.Instance.ForceShow("UI_Open_New_Window_Title", "UI_Open_New_Window", OpenSteamworkshop);
	}

	void ClickElvotix()
	{
		ConfirmationModal.Instance.ForceShow("UI_Open_New_Window_Title", "UI_Open_New_Window", OpenElvotix);
	}

	void OpenSteamworkshop(bool isAccepted)
	{
		// On a decline the method returns without opening anything; OpenElvotix follows the same
		// rule.
		if (!isAccepted)
		{
			return;
		}
		Application.OpenURL("http://steamcommunity.com/workshop/browse/?appid=STEAM_APP_ID");
	}
	
	void OpenElvotix(bool isAccepted)
	{
		if (!isAccepted)
		{
			return;
		}
		Application.OpenURL("http://forum.studio.example/forumdisplay.php?fid=9");
	}

	void CloseOverlay()
	{
		CUIManager.instance.HideOverlay("Help_Overlay");
	}
}
