/*
 * Tests for publishing, republishing, changing visibility, unpublishing, deleting and importing
 * scenarios. Each test drives the UI through text commands on a Session and checks the item
 * folders under the session's home workshop directory, the scenario data path, the local publish
 * records and the requests the web server recorded. The helpers chain together: a new scenario
 * "First" with an uploaded icon is saved, the publish list is opened with it selected, and
 * Published then clicks publish. Item rereads item.json on every call, so each assertion sees the
 * file as it is at that moment.
 */
using System.IO;
using System.Linq;
using System.Text.Json;
using UnityEngine;
using Xunit;

public class WorkshopTests
{
	/// <summary>
	/// A new scenario with an uploaded icon, saved as "First", then the publish list opened from the
	/// title screen with it selected; <paramref name="first"/> runs on the title screen before.
	/// </summary>
	static Session SavedScenarioOnThePublishList(params string[] first)
	{
		Session s = new Session();
		// The icon file sits in the session's home, outside the scenario data path; the publish
		// test later compares the upload against the copy in the scenario folder.
		string icon = Path.Combine(s.home, "icon.png");
		File.WriteAllBytes(icon, new Texture2D(8, 8).EncodeToPNG());
		// The upload button reads the icon's path from standard input. The icon-upload test also
		// relies on this when it swaps in a path to a missing file.
		System.Console.SetIn(new StringReader(icon + "\n"));
		s.AcceptTerms();
		// These commands run on the title screen before "First" is created. For example, they can
		// save a second scenario or turn the upload option off.
		s.Do(first);
		s.Do(NewSaved("First", "click Meta_Data_Panel/ScenarioIconSelection/uploadButton"));
		// "Scenario Button" without a "#n" suffix clicks the first row of the list.
		s.Do("click Title_Screen/publishScenarioButton", "click Publish_Overlay/m_scenarioListContainer/Scenario Button");
		return s;
	}

	/// <summary>From the title screen, a new scenario, changed by the commands, saved under the name, and back to the title screen.</summary>
	static string[] NewSaved(string name, params string[] changes) => new[] { "click Title_Screen/createScenarioButton", "click New_Overlay/createScenarioButton" }
		.Concat(changes).Concat(new[] { "menu CallFunction SaveScenario", "set Save_Overlay/m_filenameInput " + name, "click Save_Overlay/m_saveButton",
			"click Error_Modal/Button_Action_A", "menu CallFunction BackToStartMenu", "click Confirmation_Modal/Button_Action_A" }).ToArray();

	/// <summary>
	/// This is also called with a file name, as in the check that no publish.txt lies in the data
	/// path root.
	/// </summary>
	static string Scenario(string name) => Path.Combine(ScenarioCreatorAPI.Instance.GetScenarioDataPath(), name);

	/// <summary>
	/// Each published item gets one subfolder here, named by its publish id.
	/// </summary>
	static string Items(Session s) => Path.Combine(s.home, ".scenario-creator", "workshop", "items");

	/// <summary>
	/// The file is parsed anew on every call, so a deleted item folder makes this throw.
	/// </summary>
	static JsonElement Item(Session s, string id) => JsonDocument.Parse(File.ReadAllText(Path.Combine(Items(s), id, "item.json"))).RootElement;

	/// <summary>
	/// A kept import copy is expected to give null here, while a published scenario gives a
	/// non-empty id.
	/// </summary>
	static string PublishId(string name) => ScenarioCreatorAPI.Instance.LocalLoadPublish(name).publishId;

	static Session Published()
	{
		Session s = SavedScenarioOnThePublishList();
		s.Do("click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton");
		return s;
	}

	/// <summary>
	/// A republish is expected to raise this to 2.
	/// </summary>
	static int Revision(Session s, string id) => Item(s, id).GetProperty("ContentRevision").GetInt32();

	/// <summary>
	/// The tests expect 0 for public and 2 for private.
	/// </summary>
	static int Visibility(Session s, string id) => Item(s, id).GetProperty("Visibility").GetInt32();

	// From the publish list back to the title screen, then the load list with "First" selected.
	static readonly string[] LoadList = { "key Escape", "click Title_Screen/loadScenarioButton", "click Load_Overlay/m_scenarioListContainer/Scenario Button" };

	[Fact]
	public void PublishingASavedScenarioCreatesTheItemAndUploadsItToTheServer() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		// The server is started before the session, so every request made during the publish is
		// recorded.
		Session s = SavedScenarioOnThePublishList();

		// The Horror category chosen here is checked later among the item's tags.
		s.Do("click Publish_Overlay/m_categoryDropDown/containerTable/00_04 - Element - Horror", "click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton");

		string id = PublishId("First");
		// Exactly one item folder exists, and it is named by the scenario's publish id.
		Assert.Equal(new[] { id }, Directory.GetDirectories(Items(s)).Select(Path.GetFileName));
		JsonElement item = Item(s, id);
		// The title is still the untranslated key, because the scenario's title was never changed.
		Assert.Equal("ui_untitled_scenario", item.GetProperty("Title").GetString());
		Assert.Contains("Horror", item.GetProperty("Tags").EnumerateArray().Select(t => t.GetString()));
		Assert.Contains("EventStats:No Events", item.GetProperty("Metadata").GetString());
		Assert.True(File.Exists(Path.Combine(Items(s), id, "content", "scenario.txt")));
		Assert.True(File.Exists(Path.Combine(Items(s), id, "preview.png")));
		Assert.False(s.Shown("Status_Modal"));
		// A publish makes three requests in order: one without a "type" query, whose body holds
		// the id, then the data upload, then the icon upload.
		Assert.Equal(new[] { "", "data", "icon" }, server.Requests.Select(r => r.Query["type"] ?? ""));
		Assert.Contains(id, server.Requests[0].Text);
		// Only the first byte of the data upload is checked.
		Assert.Equal((byte)'P', server.Requests[1].Files["data"][0]);
		Assert.Equal(File.ReadAllBytes(Path.Combine(Scenario("First"), "icon.png")), server.Requests[2].Files["data"]);
	});

	[Fact]
	public void TheSecondRowOfThePublishAndLoadListsIsPickedByItsNumber() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		// "Older" is saved before "First". The check below shows that the second row of both lists
		// is "Older".
		Session s = SavedScenarioOnThePublishList(NewSaved("Older"));

		s.Do("click Publish_Overlay/m_scenarioListContainer/Scenario Button#2", "click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton");
		// Only the scenario in the picked row becomes published.
		Assert.Equal(new[] { true, false }, new[] { "Older", "First" }.Select(name => ScenarioCreatorAPI.Instance.IsLocalFilePublished(name)));
		s.Do("key Escape", "click Title_Screen/loadScenarioButton", "click Load_Overlay/m_scenarioListContainer/Scenario Button#2", "click Load_Overlay/m_loadButton");
		// The load list puts its rows in the same order as the publish list, so "#2" loads "Older"
		// there as well.
		Assert.Equal("Older", ScenarioCreatorAPI.Instance.currentlyEditingScenarioFileName);
	});

	[Fact]
	public void RepublishingWithAChangeNoteUpdatesTheSameItem() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session s = Published();
		string id = PublishId("First");

		// A republish first asks for a change note in the comment modal, and confirming it sends
		// the update.
		s.Do("click Publish_Overlay/m_scenarioDetailsContainer/m_republishButton", "set Comment_Modal/m_input Fixed the start date", "click Comment_Modal/Button_Action_A");

		// The republish keeps the same id and item folder rather than creating a new item.
		Assert.Equal(id, PublishId("First"));
		Assert.Single(Directory.GetDirectories(Items(s)));
		Assert.Equal(2, Revision(s, id));
		Assert.False(s.Shown("Status_Modal"));
	});

	[Fact]
	public void VisibilityChangesToPrivateAndBackToPublic() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session s = Published();
		string id = PublishId("First");
		// The visibility tab is opened once, and both toggles below are clicked inside it.
		s.Do("click Publish_Overlay/m_settingsTab/TabVisibility");

		s.Do("click Publish_Overlay/changeVisibilityModal/privateVisibilityToggle");
		Assert.Equal(2, Visibility(s, id));
		Assert.Equal(VisibilityStatus.Private, ScenarioCreatorAPI.Instance.LocalLoadPublish("First").visibility);
		Assert.False(s.Shown("Status_Modal"));
		// This is the three publish requests plus one request for the visibility change.
		Assert.Equal(4, server.Requests.Count);

		s.Do("click Publish_Overlay/changeVisibilityModal/publicVisibilityToggle");
		Assert.Equal(0, Visibility(s, id));
		Assert.Equal(VisibilityStatus.Public, ScenarioCreatorAPI.Instance.LocalLoadPublish("First").visibility);

		// The item deleted elsewhere, the change fails on one's own file: the retry is offered without the progress over it.
		Directory.Delete(Path.Combine(Items(s), id), true);
		// Button_Action_B turns down the retry that the failed change offers.
		s.Do("click Publish_Overlay/changeVisibilityModal/privateVisibilityToggle", "click Confirmation_Modal/Button_Action_B");
		Assert.False(s.Shown("Confirmation_Modal"));
		Assert.False(s.Shown("Status_Modal"));
	});

	[Fact]
	public void UnpublishingMakesTheItemPrivateClearsThePublishIdAndUnlocksTheList() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session s = Published();
		string id = PublishId("First");

		// Opening the unpublish tab unpublishes the item with no further confirmation click.
		s.Do("click Publish_Overlay/m_settingsTab/TabUnpublish");

		Assert.Equal(2, Visibility(s, id));
		// Only the text between the first "[" and the next "]" of user.json is searched, which is
		// the first list in that file.
		Assert.DoesNotContain(id, File.ReadAllText(Path.Combine(s.home, ".scenario-creator", "workshop", "user.json")).Split('[')[1].Split(']')[0]);
		Assert.False(ScenarioCreatorAPI.Instance.IsLocalFilePublished("First"));
		Assert.Contains(id, server.Requests.Last().Text);
		Assert.False(s.Shown("Status_Modal"));
		// The list row is clickable again once the scenario is unpublished.
		Assert.Equal("button enabled", s.Widget("Publish_Overlay/m_scenarioListContainer/Scenario Button"));
	});

	[Fact]
	public void PublishAfterAnUnpublishPublishesThatScenarioAsANewItem() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session s = Published();
		string first = PublishId("First");

		s.Do("click Publish_Overlay/m_settingsTab/TabUnpublish", "click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton");

		// The old item stays and a second one is created. The ids are sorted as strings, so the
		// expected order needs the first id to sort before the new one.
		Assert.Equal(new[] { first, PublishId("First") }, Directory.GetDirectories(Items(s)).Select(Path.GetFileName).Order());
		Assert.False(File.Exists(Scenario("publish.txt")));
		Assert.False(s.Shown("Status_Modal"));
	});

	[Fact]
	public void PublishIsOfferedOnlyOnceAScenarioIsPicked() => Isolated.Run(() =>
	{
		Session s = SavedScenarioOnThePublishList();
		// Reopening the publish list from the title screen leaves no row selected.
		s.Do("key Escape", "click Title_Screen/publishScenarioButton");

		// Do returns text starting with "not shown" when the widget is absent, so neither publish
		// button is offered.
		Assert.StartsWith("not shown", s.Do("click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton"));
		Assert.StartsWith("not shown", s.Do("click Publish_Overlay/m_scenarioDetailsContainer/m_republishButton"));
		s.Do("click Publish_Overlay/m_scenarioListContainer/Scenario Button");
		Assert.Equal("button enabled", s.Widget("Publish_Overlay/m_scenarioDetailsContainer/m_publishButton"));
	});

	[Fact]
	public void DeletingAPublishedScenarioDeletesItsItemAndItsFolder()
	{
		Isolated.Run(() =>
		{
			using WebServerStandIn server = WebServerStandIn.Start();
			Session s = Published();
			// Deleting happens here from the load list, while the second run below deletes from
			// the publish list.
			s.Do(LoadList);

			s.Do("click Load_Overlay/m_settingsTab/TabDelete", "click Confirmation_Modal/Button_Action_A");

			Assert.Empty(Directory.GetDirectories(Items(s)));
			Assert.False(Directory.Exists(Scenario("First")));
			Assert.False(s.Shown("Status_Modal"));
		});
		// The item was deleted elsewhere: its unsubscribe fails, and the delete still goes through.
		Isolated.Run(() =>
		{
			using WebServerStandIn server = WebServerStandIn.Start();
			Session s = Published();
			// Removing the item folder makes the item's unsubscribe fail during the delete.
			Directory.Delete(Path.Combine(Items(s), PublishId("First")), true);

			s.Do("click Publish_Overlay/m_settingsTab/TabDelete", "click Confirmation_Modal/Button_Action_A");

			Assert.False(Directory.Exists(Scenario("First")));
			Assert.False(s.Shown("Status_Modal"));
			// With the scenario gone, the details panel no longer offers publish.
			Assert.StartsWith("not shown", s.Do("click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton"));
		});
	}

	[Fact]
	public void SavingAPublishedScenarioFromTheMenuRepublishesIt() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session s = Published();
		string id = PublishId("First");
		s.Do(LoadList);
		s.Do("click Load_Overlay/m_loadButton");
		// An icon upload whose file is not there is refused, and the republish still goes ahead.
		System.Console.SetIn(new StringReader(Path.Combine(s.home, "missing.png") + "\n"));
		s.Do("click Meta_Data_Panel/ScenarioIconSelection/uploadButton", "click Error_Modal/Button_Action_A");

		// Saving a published scenario asks for a change note, as the republish button does.
		s.Do("menu CallFunction SaveScenario", "set Comment_Modal/m_input Balanced the cure", "click Comment_Modal/Button_Action_A");

		Assert.Equal(2, Revision(s, id));
		Assert.False(s.Shown("Status_Modal"));
		// The outcome reached the handlers the save subscribed, which unsubscribed themselves.
		Assert.Null(ScenarioCreatorAPI.Instance.onScenarioUpdated);
		Assert.Null(ScenarioCreatorAPI.Instance.onScenarioPublishFailed);
	});

	[Fact]
	public void ImportingOnesPublishedScenarioSavesItUnderItsTitleThenKeepsBothOrOverwrites() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		Session s = Published();
		string id = PublishId("First");
		string import = "click Import_Overlay/downloadScenarioButton";
		// The import overlay lists one's own published scenario as its first custom row.
		s.Do("key Escape", "menu OpenOverlay Import_Overlay", "click Import_Overlay/scenariosTable/CustomScenario_0");

		// Each copy is the published scenario; an overwrite stays linked to its item, a kept copy is unpublished.
		void AssertImported(string name, bool linked = true)
		{
			Assert.Equal(linked ? id : null, PublishId(name));
			if (linked) Assert.Equal(VisibilityStatus.Public, ScenarioCreatorAPI.Instance.LocalLoadPublish(name).visibility);
			Assert.Equal(File.ReadAllText(Path.Combine(Scenario("First"), "scenario.txt")), File.ReadAllText(Path.Combine(Scenario(name), "scenario.txt")));
			Assert.True(File.Exists(Path.Combine(Scenario(name), "icon.png")));
		}

		// The first import has no clash, so it is saved under the scenario's title.
		s.Do(import, "click Loading_Modal_Overlay/acceptButton");
		AssertImported("ui_untitled_scenario");

		// The second import clashes with that copy, and buttonC keeps both by adding "_1" to the
		// new one's name.
		s.Do(import, "click Loading_Modal_Overlay/acceptButton", "click Append_Overwrite_Modal/buttonC");
		AssertImported("ui_untitled_scenario_1", linked: false);

		// With the first copy's icon removed, the overwrite below must restore it.
		File.Delete(Path.Combine(Scenario("ui_untitled_scenario"), "icon.png"));
		s.Do(import, "click Loading_Modal_Overlay/acceptButton", "click Append_Overwrite_Modal/Button_Action_B");
		AssertImported("ui_untitled_scenario");
		// Overwriting reuses the existing folder, so no "_2" copy is made.
		Assert.False(Directory.Exists(Scenario("ui_untitled_scenario_2")));
	});

	[Fact]
	public void WithTheUploadOptionOffPublishingPostsNothing() => Isolated.Run(() =>
	{
		using WebServerStandIn server = WebServerStandIn.Start();
		// The upload option is turned off before "First" is created and published.
		Session s = SavedScenarioOnThePublishList("menu OpenOverlay Options_Overlay", "click Options_Overlay/allowElvotixUploadToggle/off", "key Escape");

		s.Do("click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton");

		// The scenario still gets a local publish id even though nothing is uploaded.
		Assert.False(string.IsNullOrEmpty(PublishId("First")));
		Assert.False(s.Shown("Status_Modal"));
		Assert.Empty(server.Requests);
	});

	[Fact]
	public void AFailedPublishOffersARetryInsteadOfLeavingTheListLocked()
	{
		// The workshop cannot be written, so the item is not created.
		Isolated.Run(() =>
		{
			Session s = SavedScenarioOnThePublishList();
			// A file now occupies the workshop directory's path, so nothing can be created under
			// it and the item is never made.
			File.WriteAllText(Path.Combine(s.home, ".scenario-creator", "workshop"), "");

			s.Do("click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton");

			Assert.True(s.Shown("Confirmation_Modal"));
			s.Do("click Confirmation_Modal/Button_Action_B");
			Assert.False(s.Shown("Status_Modal"));
		});
		// A title longer than the workshop takes: the update's title is refused.
		Isolated.Run(() =>
		{
			using WebServerStandIn server = WebServerStandIn.Start();
			Session s = SavedScenarioOnThePublishList();
			string scenario = Path.Combine(Scenario("First"), "scenario.txt");
			// The title line in scenario.txt is replaced by 200 x's before publishing.
			File.WriteAllText(scenario, File.ReadAllText(scenario).Replace("scen_title:ui_untitled_scenario", "scen_title:" + new string('x', 200)));

			s.Do("click Publish_Overlay/m_scenarioDetailsContainer/m_publishButton");

			Assert.True(s.Shown("Confirmation_Modal"));
			s.Do("click Confirmation_Modal/Button_Action_B");
			Assert.False(s.Shown("Status_Modal"));
		});
	}

	[Fact]
	public void ThePreviousImportPageListsOnesOwnScenariosAgain() => Isolated.Run(() =>
	{
		Session s = new Session();
		// Fifty-one items are created straight through the Steamworks API before the import
		// overlay opens.
		for (int i = 0; i < 51; i++)
			Steamworks.SteamUGC.CreateItem(Steamworks.SteamUtils.GetAppID(), Steamworks.EWorkshopFileType.k_EWorkshopFileTypeFirst);
		s.AcceptTerms().Do("menu OpenOverlay Import_Overlay");
		string first = s.Widget("Import_Overlay/pageDetailsLabel");

		s.Do("click Import_Overlay/nextPageButton");
		// The second page holds only item 51, which implies pages of 50 items.
		Assert.Equal("label \"ui_page 51 - 51 ui_of 51 \"", s.Widget("Import_Overlay/pageDetailsLabel"));
		s.Do("click Import_Overlay/previousPageButton");

		// The first page's label was read before paging, and returning to that page must show it
		// unchanged.
		Assert.Equal("label \"ui_page 1 - 50 ui_of 51 \"", first);
		Assert.Equal(first, s.Widget("Import_Overlay/pageDetailsLabel"));
	});
}
