/*
 * Covers the screens between choosing a level and playing it: the phrase screen, the loading
 * router, the tutorial and the ending loader. PhraseScreen sets the current chapter and level and
 * starts a PhrasesManager with a GameSceneManager and LevelAnalytics beside it. The tests then
 * check the chosen phrase, the labels and the phrase use saved in PhrasesByChapters.json.
 * LoadingLevel picks the next scene from the chapter, the level and the tutorial flags, and
 * records a shown tutorial as completed.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class ScreensBeforeLevelTests : Host
{
    /// <summary>
    /// Chapter and level are set before the screen starts, because the phrase screen reads them on
    /// its first step to choose and show a phrase.
    /// </summary>
    private PhrasesManager PhraseScreen(int chapter, int level)
    {
        FirstStart();
        PlayerStatsManager.Instance.CurrentChapter = chapter;
        PlayerStatsManager.Instance.CurrentLevelOfChapter = level;
        Make<GameSceneManager>("GameSceneManager");
        Make<LevelAnalytics>("LevelAnalytics");
        PhrasesManager phrases = Make<PhrasesManager>("PhrasesManager", p =>
        {
            p.chapterTitleText = new GameObject("Title").AddComponent<Text>();
            p.chapterNumberText = new GameObject("Number").AddComponent<Text>();
            p.chapterWordText = new GameObject("Word").AddComponent<Text>();
            p.phraseText = new GameObject("Phrase").AddComponent<Text>();
            p.chapterImages = Enumerable.Range(0, 5).Select(i => new GameObject("Image" + i)).ToArray();
            p.normalLevelContainer = Inactive("Normal");
            p.finalBossContainer = Inactive("FinalBoss");
            p.buttonSound = Sound("Button");
        });
        Engine.Step();
        return phrases;
    }

    private static GameObject Inactive(string name)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        return go;
    }

    [Fact]
    public void FirstLevelShowsPhraseZeroAndStartsTheLevel()
    {
        PhrasesManager phrases = PhraseScreen(0, 0);

        Assert.Equal(0, PlayerStatsManager.Instance.IndexOfCurrentPhrase);
        Assert.Equal("TOWER", phrases.currentWord);
        Assert.Equal("Paris", phrases.chapterTitleText.text);
        // The number label shows the level as a Roman numeral: level index 0 shows I, and index 4
        // shows V.
        Assert.Equal("I", phrases.chapterNumberText.text);
        Assert.Equal("Find the hidden word", phrases.chapterWordText.text);
        Assert.Equal("The raven looked for the  ______  in the dark.", phrases.phraseText.text);
        Assert.True(phrases.normalLevelContainer.activeSelf);
        Assert.False(phrases.finalBossContainer.activeSelf);
        Assert.True(phrases.chapterImages[0].activeSelf);
        Assert.False(phrases.chapterImages[1].activeSelf);

        phrases.LoadLevelForCurrentChapter();
        // Starting twice must load once and log a single level_start event.
        phrases.LoadLevelForCurrentChapter();
        Engine.Step();
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Assert.Equal(1, log.ToString().Split('\n').Count(l => l.StartsWith("Analytics level_start: current_chapter=0")));
        Assert.Equal(1.3f, Time.timeScale);
    }

    [Fact]
    public void OtherLevelsPickAnUnusedPhraseAndResetWhenAllAreUsed()
    {
        // Level index 4 is the chapter's final level, so the boss container shows instead of the
        // normal one.
        PhrasesManager phrases = PhraseScreen(2, 4);
        int picked = PlayerStatsManager.Instance.IndexOfCurrentPhrase;
        Assert.InRange(picked, 1, 14);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Word_2_" + picked), phrases.currentWord);
        Assert.Equal("V", phrases.chapterNumberText.text);
        Assert.True(phrases.finalBossContainer.activeSelf);
        Assert.False(phrases.normalLevelContainer.activeSelf);
        bool[] used = Load<_PhrasesByChapters[]>("/PhrasesByChapters.json")[2].lockedPhrasesInChapters;
        // Of the chapter's fifteen phrases, only phrase 0 and the newly picked one are marked as
        // used.
        Assert.Equal(new[] { 0, picked }, Enumerable.Range(0, 15).Where(i => used[i]));

        // With every phrase used the chapter starts over from phrase 0.
        var all = Load<_PhrasesByChapters[]>("/PhrasesByChapters.json");
        // Every phrase in chapter 2 is marked used and saved before a second phrase screen starts,
        // so the screen has nothing unused left to pick.
        all[2].lockedPhrasesInChapters = Enumerable.Repeat(true, 15).ToArray();
        DataManager.Instance.SaveJSON("/PhrasesByChapters.json", StringSerializationAPI.Serialize(all.GetType(), all));
        new GameObject("DefaultDataGenerator").AddComponent<DefaultDataGenerator>();
        Make<PhrasesManager>("Again", p =>
        {
            p.chapterTitleText = phrases.chapterTitleText;
            p.chapterNumberText = phrases.chapterNumberText;
            p.chapterWordText = phrases.chapterWordText;
            p.phraseText = phrases.phraseText;
            p.chapterImages = phrases.chapterImages;
            p.normalLevelContainer = phrases.normalLevelContainer;
            p.finalBossContainer = phrases.finalBossContainer;
        });
        Engine.Step();
        Assert.Equal(0, PlayerStatsManager.Instance.IndexOfCurrentPhrase);
        // When all phrases are used, the chapter's marks are cleared and phrase 0 is used again.
        Assert.DoesNotContain(true, Load<_PhrasesByChapters[]>("/PhrasesByChapters.json")[2].lockedPhrasesInChapters);
    }

    /// <summary>
    /// Chapter 0 without tutorial 1 goes to Tutorial, and chapter 1 without tutorial 2 goes to
    /// Tutorial2. With the tutorials done a normal level loads its chapter's level scene, and level
    /// index 4 loads the chapter's boss scene.
    /// </summary>
    [Theory]
    [InlineData(0, 1, false, false, "Tutorial")]
    [InlineData(1, 2, true, false, "Tutorial2")]
    [InlineData(1, 2, true, true, "LevelLondon")]
    [InlineData(2, 0, true, true, "LevelSea")]
    [InlineData(3, 3, true, true, "LevelMaelstrom")]
    [InlineData(4, 1, true, true, "LevelCastle")]
    [InlineData(0, 4, true, true, "Orangutan")]
    [InlineData(1, 4, true, true, "Automata")]
    [InlineData(2, 4, true, true, "AnnabelLee")]
    [InlineData(3, 4, true, true, "Bestia")]
    [InlineData(4, 4, true, true, "Templario")]
    public void LoadingPicksTutorialLevelOrBoss(int chapter, int level, bool tutorial1Done, bool tutorial2Done, string scene)
    {
        FirstStart();
        PlayerStatsManager stats = PlayerStatsManager.Instance;
        if (tutorial1Done)
            stats.SetTutorial1Completed();
        if (tutorial2Done)
            stats.SetTutorial2Completed();
        stats.CurrentChapter = chapter;
        stats.CurrentLevelOfChapter = level;
        Make<LoadingLevel>("Loading");
        Engine.Step();
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
        // Showing a tutorial saves it as completed in PlayerStats.json: tutorial 1 for chapter 0
        // and tutorial 2 otherwise.
        if (scene.StartsWith("Tutorial"))
            Assert.True(chapter == 0 ? Load<_PlayerStats>("/PlayerStats.json").tutorial1Completed : Load<_PlayerStats>("/PlayerStats.json").tutorial2Completed);
    }

    [Fact]
    public void FirstChapterZeroGoesThroughTheTutorialBackToTheLevel()
    {
        FirstStart();
        Make<LoadingLevel>("Loading");
        Engine.Step();
        Assert.Equal("Tutorial", SceneManager.GetActiveScene().name);
        Make<GameSceneManager>("GameSceneManager");
        Make<TutorialManager>("Tutorial").LoadLevelForCurrentChapter();
        Engine.Step();
        // The tutorial returns to Loading, and because tutorial 1 is now completed, the next
        // loader goes on to the chapter 0 level.
        Assert.Equal("Loading", SceneManager.GetActiveScene().name);
        Make<LoadingLevel>("Loading");
        Engine.Step();
        Assert.Equal("LevelParis", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(4, "ComicTheEnd")]
    [InlineData(2, "Dialogues")]
    public void LoadingEndingsWaitsThenLoadsTheEnding(int chapter, string scene)
    {
        FirstStart();
        PlayerStatsManager.Instance.CurrentChapter = chapter;
        Make<LoadingEndings>("LoadingEndings");
        // The ending loads between 1.4 and 1.6 seconds after the loader starts: chapter 4 goes to
        // ComicTheEnd, and chapter 2 goes to Dialogues.
        Engine.Run(1.4f);
        Assert.NotEqual(scene, SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal(scene, SceneManager.GetActiveScene().name);
    }
}
