/*
 * Checks groundwork that runs without the game's menus. A value saved to local storage loads back
 * unchanged but is held encoded in the underlying preferences, and it reads as missing once
 * replaced or deleted. The stats save locally even with no backend object. Numbers are grouped by
 * the chosen language's separator.
 */
using UnityEngine;
using Xunit;

public class FoundationTests : EngineTest
{
	[Fact]
	public void LocalStorageRoundTripsAndRejectsTamperedValues()
	{
		string value;
		Assert.False(LocalStorage.Load("stats", out value));

		LocalStorage.Save("stats", "{\"CoinCount\":12}\nline ~two");
		Assert.True(LocalStorage.Load("stats", out value));
		Assert.Equal("{\"CoinCount\":12}\nline ~two", value);
		Assert.NotEqual(value, PreviewLabs.PlayerPrefs.GetString("stats"));

		// Encrypt's output written straight into the preferences is refused by Load, so a value
		// edited by hand reads as missing.
		PreviewLabs.PlayerPrefs.SetString("stats", LocalStorage.Encrypt("{\"CoinCount\":99999}"));
		Assert.False(LocalStorage.Load("stats", out value));

		LocalStorage.Delete("stats");
		Assert.False(LocalStorage.Load("stats", out value));
	}

	// A scene without the "Network Monitor" object still saves the stats on this device.
	[Fact]
	public void StatsAreSavedLocallyWithoutTheBackend()
	{
		new GameObject("Statistics").AddComponent<Statistics>().Record(StatNames.TotalGamesPlayed, 3);
		Engine.Run(1.5f);

		string saved;
		Assert.True(LocalStorage.Load("stats", out saved));
		Assert.Contains("\"TotalGamesPlayed\":3", saved);
		Assert.Empty(Engine.Exceptions);
	}

	[Theory]
	[InlineData("en", 0, "0")]
	[InlineData("en", 1234567, "1,234,567")]
	[InlineData("de", 1234567, "1.234.567")]
	[InlineData("it", 1234567, "1,234,567")]
	public void NumbersAreFormattedForTheLanguage(string language, long number, string expected)
	{
		Utils.SetNumberFormatLocale(language);
		Assert.Equal(expected, Utils.FormatNumber(number));
		// Set back to English because the locale is shared by every test run after this one.
		Utils.SetNumberFormatLocale("en");
	}
}
