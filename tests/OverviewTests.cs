/*
 * Drives the scenario meta-data panel through console commands in isolated sessions and checks
 * what its widgets write into the scenario data and metadata values. Each test starts a new
 * scenario through Session and issues click and set commands against widget paths under the panel.
 * It then reads ScenarioCreatorAPI.Instance directly. The second test also reads the rejection
 * modal's private callback list by reflection to count how many warning prompts are queued.
 */
using System;
using System.Collections;
using System.Reflection;
using Xunit;

public class OverviewTests
{
	/// <summary>
	/// Prefix for every widget path on the panel; the trailing slash lets a widget name be appended
	/// directly.
	/// </summary>
	const string Panel = "Meta_Data_Panel/";

	[Fact]
	public void DateMultiplierDifficultyEmailsAndStartCountryEndInScenarioData() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario();
		// Each toggle is switched on ahead of the controls listed after it: the date before month,
		// year and day, the difficulty lock before brutal is turned off, and the start country
		// before Brazil and its infected count.
		s.Do("click " + Panel + "dateToggle/on", "click " + Panel + "monthsList/containerTable/00_03 - Element - March",
			"set " + Panel + "startYear 2030", "set " + Panel + "startDay 31", "set " + Panel + "scenarioMultiplier 150",
			"click " + Panel + "difficultyLockToggle/on", "click " + Panel + "brutal/off",
			"set " + Panel + "privateEmail Me@Example.com", "set " + Panel + "01AAAAA_Public_Email/publicEmail not an address",
			"click " + Panel + "startCountryToggle/on", "click " + Panel + "startCountryList/containerTable/Element - Brazil", "set " + Panel + "nexusInfected 10");

		ScenarioInformation data = ScenarioCreatorAPI.Instance.ScenarioData;
		// The chosen March 31, 2030 is stored as DateTime ticks.
		Assert.Equal(new DateTime(2030, 3, 31).Ticks, data.scenStartDate);
		// The entered 150 is held to 99, and the input widget is rewritten to show 99 rather than
		// what was typed.
		Assert.Equal(99f, data.scenScoreMultiplier);
		Assert.Equal("input \"99\"", s.Widget(Panel + "scenarioMultiplier"));
		// With the lock on and brutal switched off, the remaining levels are kept as one
		// comma-separated string in this order.
		Assert.Equal("casual,normal,mega-brutal", data.scenDifficulty);
		Assert.Equal("Me@Example.com", ScenarioCreatorAPI.Instance.GetMetaDataValue(MetaKeyType.PrivateEmail));
		// The private address keeps its letter case; the public value, not being an address, is
		// stored as an empty string.
		Assert.Equal("", ScenarioCreatorAPI.Instance.GetMetaDataValue(MetaKeyType.PublicEmail));
		Assert.Equal("brazil", data.scenNexus);
		// Ten was typed, yet 21200000 is stored, so the input is converted before it reaches
		// scenNexusPopInfected.
		Assert.Equal(21200000, data.scenNexusPopInfected);

		// Shown again, the panel keeps what was set and takes new input.
		s.Do("menu OpenScreen Country_Data_Panel", "menu OpenScreen Meta_Data_Panel", "set " + Panel + "scenarioMultiplier -5", "click " + Panel + "difficultyLockToggle/off");
		Assert.Equal(new DateTime(2030, 3, 31).Ticks, data.scenStartDate);
		Assert.Equal("brazil", data.scenNexus);
		Assert.Equal(21200000, data.scenNexusPopInfected);
		// The entered -5 ends as -0.99, so negative input is bounded differently from the 99
		// ceiling.
		Assert.Equal(-0.99f, data.scenScoreMultiplier);
		// Turning the lock off empties the difficulty string entirely.
		Assert.Equal("", data.scenDifficulty);
	});

	[Fact]
	public void ThePublicEmailWarningIsAskedOnceWhileTheFieldHasFocus() => Isolated.Run(() =>
	{
		Session s = Session.NewScenario();
		// The click gives the public email field focus, and the wait keeps that focus across later
		// updates, so a warning raised on each update would queue more than one callback.
		s.Do("click " + Panel + "01AAAAA_Public_Email/publicEmail", "wait 10");

		Assert.True(s.Shown("Rejection_Modal"));
		// m_callbacks is private, so it is read by reflection; a single entry means the warning
		// was queued once.
		ICollection asked = (ICollection)typeof(RejectionModal).GetField("m_callbacks", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(RejectionModal.Instance);
		Assert.Single(asked);

		// Button A dismisses the warning, after which a valid address is accepted and stored as
		// typed.
		s.Do("click Rejection_Modal/Button_Action_A", "set " + Panel + "01AAAAA_Public_Email/publicEmail me@example.com");
		Assert.False(s.Shown("Rejection_Modal"));
		Assert.Equal("me@example.com", ScenarioCreatorAPI.Instance.GetMetaDataValue(MetaKeyType.PublicEmail));
	});
}
