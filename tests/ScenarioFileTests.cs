using Xunit;

public class ScenarioFileTests
{
	[Fact]
	public void ScenarioInformationWrittenByTheExporterLoadsBackEqual()
	{
		ScenarioInformation written = new ScenarioInformation
		{
			scenTitle = "Outbreak",
			scenDescription = "Two lines\nwith \"quotes\"",
			scenStartDate = 637134336000000000,
			scenScoreMultiplier = 1.5f,
			scenPlagueType = "VIRUS,",
		};

		string text = ScenarioDataExporter.StartExport(null, null, written);
		ScenarioInformation read = DataImporter.ImportScenarioInformation(text);

		Assert.Equal(written.scenTitle, read.scenTitle);
		Assert.Equal(written.scenDescription, read.scenDescription);
		Assert.Equal(written.scenStartDate, read.scenStartDate);
		Assert.Equal(written.scenScoreMultiplier, read.scenScoreMultiplier);
		Assert.Equal(new[] { Disease.EDiseaseType.VIRUS }, read.GetDiseaseTypes());
	}
}
