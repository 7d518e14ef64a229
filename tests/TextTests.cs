/*
 * Checks localized text through ScriptLocalization.Get, reading every expected term name in
 * English and Spanish.
 */
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using Xunit;

public class TextTests : Host
{
    /// <summary>
    /// Yields 87 names: for chapters 0 to 4, four keys with the chapter appended (Chapter_title02)
    /// and five dialogue keys (Dialogue2_03), then ten achievement pairs, nine Dupin pairs and four
    /// rating keys.
    /// </summary>
    private static IEnumerable<string> Keys()
    {
        for (int c = 0; c < 5; c++)
        {
            foreach (string key in new[] { "Chapter_title0", "Chapter_description0", "Chapter_text_word0", "Story_text_next" })
                yield return key + c;
            for (int k = 0; k < 5; k++)
                yield return "Dialogue" + c + "_0" + k;
        }
        for (int n = 0; n < 10; n++)
        {
            yield return "Title_achievement" + n;
            yield return "Text_achievement" + n;
        }
        foreach (string name in new[] { "reddeath", "inmateria", "london", "fish", "smoke", "doctor", "bomb", "laudano", "feather" })
        {
            yield return "Dupin_Title_" + name;
            yield return "Dupin_Text_" + name;
        }
        foreach (string key in new[] { "Rate_game", "Rate_moment", "Rate", "Rate_later" })
            yield return key;
    }

    [Fact]
    public void EveryKeyHasTextInBothLanguages()
    {
        foreach (string language in new[] { "English", "Spanish" })
        {
            LocalizationManager.CurrentLanguage = language;
            foreach (string key in Keys())
                Assert.False(string.IsNullOrEmpty(ScriptLocalization.Get(key)), key + " in " + language);
            for (int c = 0; c < 5; c++)
            {
                for (int p = 0; p < 15; p++)
                {
                    string word = ScriptLocalization.Get("Word_" + c + "_" + p);
                    // Each puzzle word must be non-empty and made only of capitals A to Z, and its
                    // phrase must hold exactly one asterisk.
                    Assert.True(word != null && word.Length > 0 && word.All(ch => ch >= 'A' && ch <= 'Z'), "Word_" + c + "_" + p);
                    Assert.Equal(1, ScriptLocalization.Get("Phrase_" + c + "_" + p).Count(ch => ch == '*'));
                }
            }
        }
    }

    [Fact]
    public void WordFollowsTheCurrentLanguage()
    {
        // English is expected as the language at start.
        Assert.Equal("TOWER", ScriptLocalization.Get("Word_0_0"));
        LocalizationManager.CurrentLanguage = "Spanish";
        Assert.Equal("TORRE", ScriptLocalization.Get("Word_0_0"));
        // An unknown language name leaves Spanish in place, and an unknown term gives null.
        LocalizationManager.CurrentLanguage = "Klingon";
        Assert.Equal("Spanish", LocalizationManager.CurrentLanguage);
        Assert.Null(ScriptLocalization.Get("No_such_term"));
    }
}
