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

		PreviewLabs.PlayerPrefs.SetString("stats", LocalStorage.Encrypt("{\"CoinCount\":99999}"));
		Assert.False(LocalStorage.Load("stats", out value));

		LocalStorage.Delete("stats");
		Assert.False(LocalStorage.Load("stats", out value));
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
		Utils.SetNumberFormatLocale("en");
	}
}
