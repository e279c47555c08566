using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Xunit;

/// <summary>The data formats: each reader takes back what its exporter writes, and copes with text that is not so.</summary>
public class ImporterTests
{
	[Fact]
	public void DiseaseWrittenByTheExporterLoadsBackEqual()
	{
		Disease disease = DataImporter.ImportDisease(IGame.GameType.Classic, CUtils.LoadData("Disease/bacteria"), true);
		disease.globalLethality = 2.5f;
		Technology tech = disease.GetTechnology("cough");
		tech.description = "Line one\nline \"two\"";
		tech.cantDevolve = true;
		tech.techHexType = Technology.EHexType.VAMP_WHITE;
		tech.techRequirementAnd = "air_1,water_1";

		string text = DiseaseExporter.StartExport(disease);
		Disease read = DataImporter.ImportDisease(IGame.GameType.Classic, text, true);

		Assert.Equal(text, DiseaseExporter.StartExport(read));
		Assert.Equal(2.5f, read.globalLethality);
		Assert.Equal(tech.description, read.GetTechnology("cough").description);
		Assert.True(read.GetTechnology("cough").cantDevolve);
		Assert.Equal(new[] { "air_1", "water_1" }, read.GetTechnology("cough").requiredTechAND);
		Assert.Equal(disease.technologies.Select(t => t.id), read.technologies.Select(t => t.id));
	}

	[Fact]
	public void UnknownKeysBadValuesAndMissingSectionsLeaveTheDefaults()
	{
		Disease empty = DataImporter.ImportDisease(IGame.GameType.Classic, "", true);
		Assert.Empty(empty.technologies);
		Assert.Equal(0f, empty.mutation);

		Disease disease = DataImporter.ImportDisease(IGame.GameType.Classic, "global:\n no_such_key:5\n mutation:lots\n hot:1.5\n\ndisease_tech:\n t1:\n  cost:3\n  bogus:1\n", true);
		Assert.Equal(0f, disease.mutation);
		Assert.Equal(1.5f, disease.hot);
		Assert.Equal(3, disease.GetTechnology("t1").cost);

		Assert.Empty(DataImporter.ImportGovernmentActions("", GovernmentAction.EActionDiseaseType.ALL));
		Assert.Empty(DataImporter.ImportAbilities("AA:\n unknown_ability:\n  aa_cost:1\n"));
		Assert.Throws<System.FormatException>(() => DataImporter.UnserializeData(new PublishData(), "other:\n visibility:Public\n", "publish"));
	}

	[Fact]
	public void WorldWrittenByTheExportersLoadsBackEqualInTheGivenOrder()
	{
		World world = new SPWorld();
		DataImporter.ImportWorld(world, CUtils.LoadData("World/countries"), CUtils.LoadData("World/routes"), "japan\nbrazil");
		Assert.Equal(new[] { "japan", "brazil", "bolivia", "egypt", "france", "germany" }, world.countries.Select(c => c.id));
		Country japan = world.countries[0];
		Assert.True(japan.airport);
		Assert.Null(japan.airRoutes.Single().destination);

		japan.name = "Nippon \"East\"";
		List<TravelRoute> air = world.countries.SelectMany(c => c.airRoutes).ToList();
		List<TravelRoute> sea = world.countries.SelectMany(c => c.seaRoutes).ToList();
		string countries = CountryExporter.StartExport(world.countries), routes = RouteExporter.StartExport(air, sea);
		World read = new SPWorld();
		DataImporter.ImportWorld(read, countries, routes, null);

		Assert.Equal(countries, CountryExporter.StartExport(read.countries));
		Assert.Equal(routes, RouteExporter.StartExport(read.countries.SelectMany(c => c.airRoutes).ToList(), read.countries.SelectMany(c => c.seaRoutes).ToList()));
	}

	[Fact]
	public void RoutesToUnknownCountriesAndSeaRoutesWithoutADestinationAreSkipped()
	{
		World world = new SPWorld();
		DataImporter.ImportWorld(world, "a:\n name:A\nb:\n name:B\n", "air_routes:\n a,b:0.5\n a,zz:1\n b,-:0.25\n \nocean_routes:\n a,-:1\n b,a:1\n", null);

		Assert.Equal(new[] { "b" }, world.countries[0].airRoutes.Select(r => r.destination.id));
		Assert.Empty(world.countries[0].seaRoutes);
		Assert.Equal(0.25f, world.countries[1].airRoutes.Single().frequency);
		Assert.Same(world.countries[0], world.countries[1].seaRoutes.Single().destination);
	}

	[Fact]
	public void ActionsAbilitiesAndPublishDataLoadBackEqual()
	{
		List<GovernmentAction> actions = DataImporter.ImportGovernmentActions(CUtils.LoadData("World/GovernmentActions/govactions_standard"), GovernmentAction.EActionDiseaseType.ALL);
		actions[0].newsFlag = false;
		actions[0].conditionPopulationDead = 5000000000L;
		string actionText = GovActionsExporter.StartExport(actions);
		Assert.Equal(actionText, GovActionsExporter.StartExport(DataImporter.ImportGovernmentActions(actionText, GovernmentAction.EActionDiseaseType.ALL)));

		IDictionary<EAbilityType, ActiveAbility> abilities = DataImporter.ImportAbilities(CUtils.LoadData("Game/aa"));
		Assert.Equal(8, abilities.Count);
		string abilityText = ActiveAbilityExporter.StartExport(abilities);
		Assert.Equal(abilityText, ActiveAbilityExporter.StartExport(DataImporter.ImportAbilities(abilityText)));

		PublishData publish = new PublishData { visibility = VisibilityStatus.FriendsOnly, publishId = "4294967297", hasPublished = 1, imageCounterText = "icon.png:2,", categoryTag = "Horror" };
		publish.AddImportData("French", "01/02/2024 10:11:12");
		publish.languageTags.Add("German");
		PublishData read = new PublishData();
		DataImporter.UnserializeData(read, PublishDataExporter.StartExport(publish), "publish");
		read.CreateLanguageData();
		Assert.Equal(PublishDataExporter.StartExport(publish).Replace("German", "French"), PublishDataExporter.StartExport(read));
	}

	[Fact]
	public void VariablesWrittenAsAHashLoadBackAndMergeIntoExistingEntries()
	{
		Dictionary<string, EventVariable> variables = new Dictionary<string, EventVariable>();
		DataImporter.UnserializeDataHash(variables, CUtils.LoadData("Game/variable_list"), "variables", false);
		Assert.Equal("globalCureResearch", DataImporter.ConvertParameterName(variables["cure_research"].variable));

		string text = DataExporter.SerializeDataHash(variables, "variables", "id", ":");
		Dictionary<string, EventVariable> read = new Dictionary<string, EventVariable>();
		DataImporter.UnserializeDataHash(read, text, "variables", false);
		Assert.Equal(text, DataExporter.SerializeDataHash(read, "variables", "id", ":"));

		EventVariable kept = read["cure_research"];
		DataImporter.UnserializeDataHash(read, "variables:\n cure_research:\n  complexity:Basic\n", "variables", false);
		Assert.Same(kept, read["cure_research"]);
		Assert.Equal("cure", kept.category);
		DataImporter.UnserializeDataHash(read, "variables:\n cure_research:\n  complexity:Basic\n", "variables", true);
		Assert.Null(read["cure_research"].category);
	}

	[Fact]
	public void SanitisedTextComesBackAsWritten()
	{
		foreach (string text in new[] { "a\nb", "say \"hi\"", @"C:\new\folder", "" })
			Assert.Equal(text, CUtils.DesanitiseString(CUtils.SanitiseString(text)));
		Assert.Equal("a\\nb", CUtils.SanitiseString("a\r\nb"));
		Assert.Equal("", CUtils.LoadData("No/such_resource"));
	}

	[Fact]
	public void EventsWithConditionsAndOutcomesLoadBackEqualAndStrippedDefaultsReadAsDefaults()
	{
		ParameterCondition condition = new ParameterCondition
		{
			combinationOperation = ParameterCondition.ECombinationOp.GREATER_THAN,
			target = EReflectionTarget.COUNTRY,
			fieldName = "medicalBudget",
			arguments = new BaseArgument[] { new LiteralVal { val = "3" }, new RandomVal { min = 1, max = 2, isFloat = true } },
		};
		GameEvent gameEvent = new GameEvent { name = "Outbreak", limit = 2, localCondition = new LocalCondition { parameterConditions = new[] { condition } } };
		gameEvent.typeCondition = new TypeCondition();
		gameEvent.typeCondition.types.Add(Disease.EDiseaseType.VIRUS);
		EventOutcome outcome = new EventOutcome { logicalOp = EventOutcome.ELogicalOp.IF, chance = 0.5f, popupTitle = new ParameterisedString("Title") };
		outcome.localEffect = new LocalEffect { parameterEffects = new[] { new ParameterEffect { op = ParameterEffect.EOperator.PLUS, fieldName = "medicalBudget", val = "1" } } };
		outcome.newsMessage = new ParameterisedString("News");
		gameEvent.eventOutcomes = new[] { outcome };

		string text = Xml(gameEvent);
		GameEventManager manager = new GameEventManager();
		manager.LoadEvents(text, GameEvent.EEventDiseaseType.CUSTOM, false);
		Assert.Equal(text, Xml(manager.events.Single()));
		Assert.Equal(text, Xml(gameEvent.Clone()));

		manager = new GameEventManager();
		manager.LoadEvents("<AllEvents><gameEvents><GameEvent><name>E</name><eventOutcomes><EventOutcome LogicalOp=\"ALWAYS\" /></eventOutcomes></GameEvent></gameEvents></AllEvents>", GameEvent.EEventDiseaseType.CUSTOM, false);
		Assert.Equal(1f, manager.events.Single().eventOutcomes.Single().chance);
		manager.LoadEvents((string)null, GameEvent.EEventDiseaseType.CUSTOM, false);
		Assert.Single(manager.events);
	}

	static string Xml(GameEvent gameEvent)
	{
		StringWriter writer = new StringWriter();
		new XmlSerializer(typeof(AllEvents)).Serialize(writer, new AllEvents { gameEvents = new[] { gameEvent } });
		return writer.ToString();
	}
}
