/*
 * Exercises the options, help, contact and privacy overlays, the menu commands and analytics
 * events through Session commands. Checks cover both widgets and side effects. Printed catches
 * side effects the program writes to the console, such as GA lines and OpenURL, by redirecting
 * Console.Out while the commands run. Tests that send over the network first start
 * WebServerStandIn, whose Requests list holds what arrived, and dispose it through using.
 * Persisted options are checked in a second Isolated.Run block that starts a session on the same
 * home folder.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Jobs 24 to 27: options, help and contact, menu actions, analytics.</summary>
public class OptionsAndMenuTests
{
	/// <summary>What the program printed (logs, opened URLs) while the commands ran.</summary>
	static string Printed(Session session, params string[] commands)
	{
		// The previous writer is kept and put back in finally, so a failing command does not leave
		// later output going into this writer.
		TextWriter console = Console.Out;
		StringWriter printed = new StringWriter();
		Console.SetOut(printed);
		try { session.Do(commands); }
		finally { Console.SetOut(console); }
		return printed.ToString();
	}

	static void SendContactForm(Session session)
	{
		session.Do("menu OpenOverlay Contact_Overlay", "set Contact_Overlay/emailInput Me@Example.com",
			"click Contact_Overlay/reportCatagoryList/containerTable/00_01 - Element - Bug", "set Contact_Overlay/textInput It broke", "click Contact_Overlay/sendButton");
	}

	[Fact]
	public void OptionsAreAppliedKeptAndSeenAgainAfterARestart()
	{
		Isolated.Run(() =>
		{
			Session session = new Session().AcceptTerms();
			// Language, resolution, fullscreen, audio and upload are all changed, then applied
			// with one press.
			session.Do("menu OpenOverlay Options_Overlay", "click Options_Overlay/languageList/containerTable/00_02 - Element - German",
				"click Options_Overlay/resolutionList/containerTable/01_03 - Element - 1024x768", "click Options_Overlay/fullscreenToggle/on",
				"click Options_Overlay/audioToggle/off", "click Options_Overlay/allowElvotixUploadToggle/off", "click Options_Overlay/apply");
			Assert.False(session.Shown("Options_Overlay"));
			// Applying closes the overlay and asks for confirmation; the content label shows the
			// tag ui_confirm_changes as it stands.
			Assert.Equal("label \"ui_confirm_changes\"", session.Widget("Confirmation_Modal/Text_Content"));
			session.Do("click Confirmation_Modal/Button_Action_A");
		});
		Isolated.Run(() =>
		{
			// Starting again on the same home folder must restore the kept options before any
			// overlay is opened.
			Session session = new Session(sameHome: true);
			Assert.Equal("German", CLocalisationManager.ActiveLanguage);
			Assert.Equal((1024, 768, true), (Screen.width, Screen.height, Screen.fullScreen));
			// Audio off is stored as a sound volume of zero.
			Assert.Equal(0f, NGUITools.soundVolume);
			Assert.False(OptionsManager.instance.AllowElvotixScenarioUpload);
			session.Do("menu OpenOverlay Options_Overlay");
			// The language list shows German by its own name, Deutsch.
			Assert.Equal("label \"Deutsch\"", session.Widget("Options_Overlay/languageList/titleLabel"));
			Assert.Equal("label \"1024x768\"", session.Widget("Options_Overlay/resolutionList/titleLabel"));
			Assert.Equal("toggle on", session.Widget("Options_Overlay/fullscreenToggle/on"));
			Assert.Equal("toggle on", session.Widget("Options_Overlay/audioToggle/off"));
			Assert.Equal("toggle on", session.Widget("Options_Overlay/allowElvotixUploadToggle/off"));
		});
	}

	[Fact]
	public void DecliningAVideoChangePutsTheScreenBackAndKeepsNothing() => Isolated.Run(() =>
	{
		Session session = new Session().AcceptTerms();
		// The new resolution is applied before the answer, so the width is already 800 here.
		session.Do("menu OpenOverlay Options_Overlay", "click Options_Overlay/resolutionList/containerTable/01_02 - Element - 800x600", "click Options_Overlay/apply");
		Assert.Equal(800, Screen.width);
		// Declining puts back 1280x720 and writes no screen_width preference, read here with -1 as
		// the value for a missing key.
		session.Do("click Confirmation_Modal/Button_Action_B");
		Assert.Equal((1280, 720), (Screen.width, Screen.height));
		Assert.Equal(-1, PlayerPrefs.GetInt("screen_width", -1));
	});

	[Fact]
	public void TheHelpTabOpensHelpWhoseLinksOpenOnlyWhenConfirmed() => Isolated.Run(() =>
	{
		Session session = new Session().AcceptTerms();
		// Opening the help tab writes a GA screen line.
		Assert.Contains("GA: screen PC Help clicked under Scenario Creator", Printed(session, "click Taskbar/helpTab"));
		Assert.True(session.Shown("Help_Overlay"));

		// A link opens only after Button_Action_A; declining writes no OpenURL line.
		Assert.DoesNotContain("OpenURL", Printed(session, "click Help_Overlay/steamWorkshopButton", "click Confirmation_Modal/Button_Action_B"));
		Assert.Contains("OpenURL: http://steamcommunity.com/workshop/browse/", Printed(session, "click Help_Overlay/steamWorkshopButton", "click Confirmation_Modal/Button_Action_A"));
		session.Do("click Help_Overlay/closeButton");
		Assert.False(session.Shown("Help_Overlay"));
	});

	[Fact]
	public void ContactFormIsSentToTheSupportUrlAndThePrivacyOverlayLeadsBack() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session session = new Session().AcceptTerms();
		SendContactForm(session);

		// Exactly one request must reach the server, and it must go to gamesupport.php.
		WebServerStandIn.Request sent = Assert.Single(server.Requests);
		Assert.Equal("gamesupport.php", sent.Path);
		// No other control on the form is touched, and news arrives as 0.
		Assert.Equal(("Me@Example.com", "Bug", "It broke", "0"), (sent.Fields["email"], sent.Fields["cat"], sent.Fields["desc"], sent.Fields["news"]));
		Assert.True(session.Shown("Confirmation_Modal"));
		// After sending, the email input is emptied.
		Assert.Equal("input \"\"", session.Widget("Contact_Overlay/emailInput"));

		// The privacy overlay replaces the contact overlay, and its back button shows the contact
		// overlay again.
		session.Do("click Confirmation_Modal/Button_Action_A", "click Contact_Overlay/privacyButton");
		Assert.True(session.Shown("Privacy_Overlay"));
		Assert.False(session.Shown("Contact_Overlay"));
		session.Do("click Privacy_Overlay/backButton");
		Assert.False(session.Shown("Privacy_Overlay"));
		Assert.True(session.Shown("Contact_Overlay"));
	});

	[Fact]
	public void ContactConfirmationShowsItsTextsOnceLocalisedAndLeavesTheNoButtonToLaterPrompts() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session session = new Session().AcceptTerms();
		// A language whose table holds the confirmation's texts.
		File.WriteAllText(Path.Combine(session.home, "thanks.txt"), "\"FE_Bug_Report_Title\" = \"Thank You\";\n\"FE_Bug_Report_Text\" = \"Report Sent\";\n");
		CLocalisationManager.AddLanguage("Thanks", "Thanks", Path.GetRelativePath(Path.Combine(Resources.Root, "Data", "Languages"), Path.Combine(session.home, "thanks")));
		CLocalisationManager.ActiveLanguage = "Thanks";
		SendContactForm(session);

		Assert.Equal("label \"Thank You\"", session.Widget("Confirmation_Modal/Text_Header"));
		Assert.Equal("label \"Report Sent\"", session.Widget("Confirmation_Modal/Text_Content"));
		// The thank-you confirmation hides its Button_Action_B.
		Assert.Equal("Confirmation_Modal/Button_Action_B (hidden)", session.Do("show Confirmation_Modal/Button_Action_B").Trim());
		// The next prompt, raised by CloseApplication, must show Button_Action_B enabled again, so
		// the hidden state does not carry over.
		session.Do("click Confirmation_Modal/Button_Action_A", "menu CallFunction CloseApplication");
		Assert.Equal("button enabled", session.Widget("Confirmation_Modal/Button_Action_B"));
	});

	[Fact]
	public void MenuNewBackToStartAndQuitAskFirstOnceAScenarioIsOpen() => Isolated.Run(() =>
	{
		Session session = new Session().AcceptTerms();
		// With no scenario open, New goes straight to New_Overlay without asking.
		session.Do("menu CallFunction NewScenario");
		Assert.False(session.Shown("Confirmation_Modal"));
		Assert.True(session.Shown("New_Overlay"));
		session.Do("click New_Overlay/createScenarioButton");

		// Once a scenario exists, New asks first: B keeps it on the metadata panel, and A goes to
		// the title screen with New_Overlay open.
		session.Do("menu CallFunction NewScenario", "click Confirmation_Modal/Button_Action_B");
		Assert.True(session.Shown("Meta_Data_Panel"));
		session.Do("menu CallFunction NewScenario", "click Confirmation_Modal/Button_Action_A");
		Assert.True(session.Shown("Title_Screen"));
		Assert.True(session.Shown("New_Overlay"));

		// Going back to start clears scenarioCreated and hides the sidebar but keeps the taskbar.
		session.Do("click New_Overlay/createScenarioButton", "menu CallFunction BackToStartMenu", "click Confirmation_Modal/Button_Action_A");
		Assert.True(session.Shown("Title_Screen"));
		Assert.False(session.Shown("Sidebar"));
		Assert.True(session.Shown("Taskbar"));
		Assert.False(ScenarioCreatorAPI.Instance.scenarioCreated);

		// Quit sets Application.quitRequested only after Button_Action_A.
		session.Do("menu CallFunction CloseApplication", "click Confirmation_Modal/Button_Action_B");
		Assert.False(Application.quitRequested);
		session.Do("menu CallFunction CloseApplication", "click Confirmation_Modal/Button_Action_A");
		Assert.True(Application.quitRequested);
	});

	[Fact]
	public void MenuOpensAUrlWhenConfirmedAndTheMainGameOnlyWhenItIsThere() => Isolated.Run(() =>
	{
		Session session = new Session().AcceptTerms();
		Assert.DoesNotContain("OpenURL", Printed(session, "menu CallFunction OpenURL http://example.com/guide", "click Confirmation_Modal/Button_Action_B"));
		Assert.Contains("OpenURL: http://example.com/guide", Printed(session, "menu CallFunction OpenURL http://example.com/guide", "click Confirmation_Modal/Button_Action_A"));
		// Without the main game's binary present, OpenMainGame writes Binary Not found.
		Assert.Contains("Binary Not found", Printed(session, "menu CallFunction OpenMainGame"));
	});

	[Fact]
	public void AnalyticsEventsAreSentForANewScenarioASaveAndAPublish() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session session = new Session().AcceptTerms();
		// Choosing the disease lab on the new overlay and creating the scenario writes two GA
		// lines.
		string created = Printed(session, "click Title_Screen/createScenarioButton", "click New_Overlay/diseaseToggle", "click New_Overlay/createScenarioButton");
		Assert.Contains("GA: screen PC Disease lab selected under scenario selection screen", created);
		Assert.Contains("GA: screen PC Scenario Created", created);
		Assert.Contains("GA: screen PC Saved Scenario", Printed(session, "menu CallFunction SaveScenario"));

		// Saves as Mine, returns to the title screen and picks that scenario for publishing.
		// Setting its visibility to friends only is the step that writes the publish lines,
		// including the one for a scenario with only the disease lab.
		session.Do("set Save_Overlay/m_filenameInput Mine", "click Save_Overlay/m_saveButton", "click Error_Modal/Button_Action_A", "menu CallFunction BackToStartMenu", "click Confirmation_Modal/Button_Action_A",
			"click Title_Screen/publishScenarioButton", "click Publish_Overlay/m_scenarioListContainer/Scenario Button", "click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton", "click Publish_Overlay/m_settingsTab/TabVisibility");
		string published = Printed(session, "click Publish_Overlay/changeVisibilityModal/friendsOnlyVisibilityToggle");
		Assert.Contains("GA: screen PC Scenario published", published);
		Assert.Contains("GA: screen PC Disease lab only published scenario", published);
	});
}
