/*
 * Checks start-up behaviour: the ownership gate, the terms overlay, and the title screen's
 * buttons, each through a fresh Session. While a modal or overlay is on top, clicks and menu calls
 * are refused, and the console reports them as "blocked by" followed by the blocking screen's
 * name. Terms acceptance persists in the home folder, so the last test chains three Isolated runs
 * over one home.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void NotOwnedShowsTheSteamErrorWhoseOnlyButtonQuits() => Isolated.Run(() =>
	{
		// With owned set to false, the Steam subscription check fails, so the error modal opens at
		// start.
		Session session = new Session(owned: false);

		Assert.True(session.Shown("Steam_Error_Modal"));
		// A widget click and a menu function call are both refused while the modal is up.
		Assert.Contains("blocked by Steam_Error_Modal", session.Do("click Title_Screen/createScenarioButton"));
		Assert.Contains("blocked by Steam_Error_Modal", session.Do("menu CallFunction BackToStartMenu"));
		Assert.False(session.Shown("Confirmation_Modal"));
		// Application.quitRequested records a quit request; it stays false until the quit button
		// is pressed.
		Assert.False(Application.quitRequested);
		session.Do("click Steam_Error_Modal/quitButton");
		Assert.True(Application.quitRequested);
	});

	[Fact]
	public void TitleScreenShowsBothVersionsAndOpensNewLoadAndPublish() => Isolated.Run(() =>
	{
		Session session = new Session().AcceptTerms();

		Assert.True(session.Shown("Title_Screen"));
		Assert.Equal("label \"ui_meta_game_version_number: 1.16.7\"", session.Widget("Title_Screen/gameVersionNumber"));
		Assert.Equal("label \"ui_meta_sc_version_number: 1.1.10\"", session.Widget("Title_Screen/creatorVersionNumber"));
		// Each button is paired with the overlay it should open; HideAllOverlays clears the screen
		// between pairs, so each check sees only its own overlay.
		foreach (string[] pair in new[] { new[] { "createScenarioButton", "New_Overlay" }, new[] { "loadScenarioButton", "Load_Overlay" }, new[] { "publishScenarioButton", "Publish_Overlay" } })
		{
			session.Do("click Title_Screen/" + pair[0]);
			Assert.True(session.Shown(pair[1]), pair[1]);
			CUIManager.instance.HideAllOverlays();
		}
	});

	[Fact]
	public void BackKeyClosesTheOverlayOnTop() => Isolated.Run(() =>
	{
		Session session = new Session().AcceptTerms();
		session.Do("click Title_Screen/loadScenarioButton");
		Assert.True(session.Shown("Load_Overlay"));

		session.Do("key Escape");
		Assert.False(session.Shown("Load_Overlay"));
	});

	[Fact]
	public void TermsAreShownUntilAcceptedAndQuitWithoutAccepting()
	{
		Isolated.Run(() =>
		{
			Session session = new Session();
			Assert.True(session.Shown("Terms_Overlay"));
			Assert.Contains("blocked by Terms_Overlay", session.Do("click Title_Screen/createScenarioButton"));
			// Toggling twice leaves the checkbox off, so accept does nothing and the overlay stays
			// shown.
			session.Do("click Terms_Overlay/acceptToggle", "click Terms_Overlay/acceptToggle", "click Terms_Overlay/acceptButton");
			Assert.True(session.Shown("Terms_Overlay"));
			session.Do("click Terms_Overlay/quitButton");
			Assert.True(Application.quitRequested);
		});
		Isolated.Run(() =>
		{
			// Quitting without accepting stored nothing, so after the restart the terms are shown
			// again.
			Session session = new Session(sameHome: true);
			Assert.True(session.Shown("Terms_Overlay"));
			session.AcceptTerms();
			Assert.False(session.Shown("Terms_Overlay"));
		});
		Isolated.Run(() =>
		{
			// Accepted in the run before, the terms are no longer shown.
			Session session = new Session(sameHome: true);
			Assert.False(session.Shown("Terms_Overlay"));
		});
	}
}
