/*
 * Checks the size of the language list, a name-to-code lookup, and GetText: UI_Yes gives ui_yes by
 * default, stays UI_Yes for an unknown language, and null gives an empty string.
 */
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
}
