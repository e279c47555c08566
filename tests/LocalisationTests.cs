using System.Collections.Generic;
using System.IO;
using Xunit;

public class LocalisationTests
{
	[Fact]
	public void LanguageListAndGetTextFallBackToTheTag() => Isolated.Run(() =>
	{
		new Session();

		Assert.Equal(14, CLocalisationManager.GetLanguages().Length);
		Assert.Equal("de", CLocalisationManager.GetLanguageCode("German"));
		Assert.Equal("ui_yes", CLocalisationManager.GetText("UI_Yes"));
		Assert.Equal("UI_Yes", CLocalisationManager.GetText("UI_Yes", false, "Klingon"));
		Assert.Equal("", CLocalisationManager.GetText(null));
	});

	[Fact]
	public void CustomLanguageFileImportsAndExportsTheSamePairs() => Isolated.Run(() =>
	{
		Session session = new Session();
		string file = Path.Combine(session.home, "de.txt"), copy = Path.Combine(session.home, "copy.txt");
		File.WriteAllText(file, "# a comment\n\"UI_Title\" = \"Ein \\\"Titel\\\"\\nzwei\";\n\"UI_Yes\" = \"Ja\";\n");

		Assert.True(CLocalisationManager.ImportCustomLanguageFile("German", copy, file));
		Dictionary<string, string> pairs = CLocalisationManager.GetImportedLanguagePairs("German");
		Assert.Equal("Ja", pairs["ui_yes"]);
		Assert.Equal("Ein \"Titel\"\nzwei", pairs["ui_title"]);

		string exported = Path.Combine(session.home, "exported.txt");
		CLocalisationManager.ExportLanguageFile(CLocalisationManager.LanguagePairsToData("German", pairs, null), exported);
		Assert.True(CLocalisationManager.ImportCustomLanguageFile("French", copy, exported));
		Assert.Equal(pairs, CLocalisationManager.GetImportedLanguagePairs("French"));
		Assert.False(CLocalisationManager.ImportCustomLanguageFile("French", copy, Path.Combine(session.home, "missing.txt")));
	});
}
