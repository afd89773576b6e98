/*
 * Checks the sensitive-word table from the language system: matching ignores case, signs such as +
 * are caught only with the default second argument, and Filter replaces a banned word with **.
 */
using Xunit;

public class WordFilterTests : GameTest
{
    [Fact]
    public void BannedWordsAndSignsAreCaught()
    {
        SensitiveTable table = Singleton<LanguageSystem>.Instance.Sensitive;
        Assert.False(table.HasSensitivesString("Ironblade"));
        Assert.True(table.HasSensitivesString("big Bastard"));
        Assert.True(table.HasSensitivesString("a+b"));
        Assert.False(table.HasSensitivesString("a+b", false));
        // Line breaks alone are caught by neither setting.
        Assert.False(table.HasSensitivesString("line one\nline two"));
        Assert.False(table.HasSensitivesString("line one\nline two", false));
        Assert.Equal("you ** here", table.Filter("you bitch here"));
        // GetSensitiveString returns only the banned word found, not the whole input.
        Assert.Equal("shit", table.GetSensitiveString("no shit"));
    }
}
