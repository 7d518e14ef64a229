/*
 * Builds the screens that follow a level, drives them through their managers, and checks what they
 * show, save, log and queue. Screen makes the persistent managers and the achievement and Dupin
 * pop-ups. Score or StoryEnd then adds the screen's manager and steps the engine once so its start
 * logic runs. Each test seeds PlayerStatsManager before that step, because the managers read
 * progress, counters and fish counts as they start. Pop-ups open one after another: the first won
 * achievement, the rest in achievementsWon as each is closed with CheckFromCloseButton, and
 * finally the Dupin report.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class AfterLevelTests : Host
{
    private AchievementsWinner achievements;
    private DupinWinner dupin;

    /// <summary>
    /// Returns an inactive object, with an Animator when asked, so a test can tell from activeSelf
    /// whether a manager opened it.
    /// </summary>
    private static GameObject Hidden(string name, bool animated = false)
    {
        var go = new GameObject(name);
        if (animated)
            go.AddComponent<Animator>();
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// The managers and the pop-ups that the screens after a level hold.
    /// </summary>
    private void Screen(int chapter, int level)
    {
        FirstStart();
        // Chapter and level are set before any manager is made, so every manager sees them when
        // the engine first steps.
        PlayerStatsManager.Instance.CurrentChapter = chapter;
        PlayerStatsManager.Instance.CurrentLevelOfChapter = level;
        MakeSoundManager();
        MenuMusic();
        Make<GameSceneManager>("GameSceneManager");
        Make<AnalyticsManager>("AnalyticsManager");
        Make<LevelAnalytics>("LevelAnalytics");
        achievements = Make<AchievementsWinner>("AchievementsWinner", a =>
        {
            a.achievementPopOut = Hidden("AchievementPopOut", true);
            a.achievementBackground = Hidden("AchievementBackground");
            // Ten achievement slots and nine Dupin slots are indexed directly by achievement and
            // report number, for example achievementImages[9] for the last achievement and
            // dupinImages[8] for chapter 4's report.
            a.achievementImages = Objects("Achievement", 10);
            a.textAchievementTitle = new GameObject("Title").AddComponent<Text>();
            a.textAchievementDescription = new GameObject("Description").AddComponent<Text>();
            a.achievementWinSound = Sound("AchievementWin");
        });
        dupin = Make<DupinWinner>("DupinWinner", d =>
        {
            d.dupinPopOut = Hidden("DupinPopOut", true);
            d.dupinBackground = Hidden("DupinBackground");
            d.dupinImages = Objects("Dupin", 9);
            d.textDupinTitle = new GameObject("DupinTitle").AddComponent<Text>();
            d.dupinWinSound = Sound("DupinWin");
        });
    }

    private ScoreLevelManager Score(string collected, int phrase = 0)
    {
        // The phrase index and collected word must be in place before Engine.Step runs the
        // manager's start. The tests pass a chapter's full word for a win, and a word with gaps or
        // a wrong word for a loss.
        PlayerStatsManager.Instance.IndexOfCurrentPhrase = phrase;
        PlayerStatsManager.Instance.WordPickedUpByPlayer = collected;
        ScoreLevelManager score = Make<ScoreLevelManager>("ScoreLevelManager", s =>
        {
            s.chapterTitleText = new GameObject("ChapterTitle").AddComponent<Text>();
            s.chapterNumberText = new GameObject("ChapterNumber").AddComponent<Text>();
            s.phraseText = new GameObject("Phrase").AddComponent<Text>();
            s.normalLevelContainer = Hidden("Normal");
            s.chapterImages = Objects("Chapter", 5);
            s.winContainer = Hidden("Win");
            s.loseContainer = Hidden("Lose");
            s.fishesOn = Objects("FishOn", 3);
            s.fishesOff = Objects("FishOff", 3);
            s.buttonRavenSound = Sound("Raven");
            s.buttonMenuSound = Sound("Menu");
        });
        Engine.Step();
        return score;
    }

    [Fact]
    public void WinShowsThePhraseAddsProgressAndQueuesRewards()
    {
        Screen(1, 2);
        // Progress 2 at level 2 means this level is won for the first time, so the saved
        // progressChapter1 becomes 3. Two fish of three light two fishesOn slots and leave one
        // fishesOff slot lit.
        PlayerStatsManager.Instance.playerStats.progressChapter1 = 2;
        PlayerStatsManager.Instance.playerStats.laudanoCounter = 15;
        PlayerStatsManager.Instance.fishesInLevel[1].fishesInLevel[2] = 2;
        ScoreLevelManager score = Score("FOG");

        Assert.True(score.winContainer.activeSelf);
        Assert.False(score.loseContainer.activeSelf);
        Assert.Equal("The raven looked for the FOG in the dark.", score.phraseText.text);
        Assert.Equal("London", score.chapterTitleText.text);
        // At level 2 the chapter number reads "III", and chapterImages[1] is the one shown for
        // chapter 1.
        Assert.Equal("III", score.chapterNumberText.text);
        Assert.True(score.chapterImages[1].activeSelf && !score.chapterImages[0].activeSelf);
        Assert.Equal(3, Load<_PlayerStats>("/PlayerStats.json").progressChapter1);
        Assert.Equal(new[] { true, true, false }, score.fishesOn.Select(f => f.activeSelf));
        Assert.Equal(new[] { false, false, true }, score.fishesOff.Select(f => f.activeSelf));

        // TD_1 shows first, then the laudano achievement, then report 2.
        Assert.True(achievements.achievementImages[0].activeSelf);
        Assert.Equal("Rider", achievements.textAchievementTitle.text);
        Assert.Contains("Analytics AchievementWin: Name=A_Lomos", log.ToString());
        // The first achievement is shown at once, so achievementsWon only holds those still
        // waiting, and dupinWinnerList holds the report shown after them.
        Assert.Equal(new[] { AchievementsEnum.LAUDANO_SMELLERS }, achievements.achievementsWon);
        Assert.Equal(new[] { 2 }, achievements.dupinWinnerList);

        // Each close waits just over a second for the next pop-up. The first close brings in
        // achievement 3 and saves it. The second close finds no achievement left, hides the
        // achievement pop-out and opens the Dupin pop-up with report 2, saved as won.
        achievements.CheckFromCloseButton();
        Engine.Run(1.05f);
        Assert.True(achievements.achievementImages[3].activeSelf);
        Assert.True(Load<_PlayerStats>("/PlayerStats.json").achievemenents[3]);
        achievements.CheckFromCloseButton();
        Engine.Run(1.05f);
        Assert.False(achievements.achievementPopOut.activeSelf);
        Assert.True(dupin.dupinPopOut.activeSelf);
        Assert.True(dupin.dupinImages[2].activeSelf);
        Assert.Equal("London nights", dupin.textDupinTitle.text);
        Assert.True(Load<_PlayerStats>("/PlayerStats.json").dupinReports[2]);
        dupin.HideDupinPanel();
        Engine.Run(1.05f);
        Assert.False(dupin.dupinPopOut.activeSelf);

        // After a win, the menu button moves CurrentLevelOfChapter from 2 to 3 and loads
        // PlayChapter.
        score.LoadMainMenuWithSound();
        Engine.Step();
        Assert.Equal(3, PlayerStatsManager.Instance.CurrentLevelOfChapter);
        Assert.Equal("PlayChapter", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LossShowsTheCollectedSlotsAndFreesThePhrase()
    {
        Screen(0, 3);
        PlayerStatsManager.Instance.playerStats.progressChapter0 = 3;
        var phrases = Load<_PhrasesByChapters[]>("/PhrasesByChapters.json");
        // Phrase 5 is saved as locked so the loss can be seen to unlock only the current phrase,
        // index 10, and leave 5 alone.
        phrases[0].lockedPhrasesInChapters[5] = true;
        DataManager.Instance.SaveJSON("/PhrasesByChapters.json", StringSerializationAPI.Serialize(phrases.GetType(), phrases));
        ScoreLevelManager score = Score("C_ _ _ K", 10);

        Assert.False(score.winContainer.activeSelf);
        Assert.True(score.loseContainer.activeSelf);
        Assert.Equal("The raven looked for the C_ _ _ K in the dark.", score.phraseText.text);
        Assert.False(Load<_PhrasesByChapters[]>("/PhrasesByChapters.json")[0].lockedPhrasesInChapters[10]);
        Assert.True(Load<_PhrasesByChapters[]>("/PhrasesByChapters.json")[0].lockedPhrasesInChapters[5]);
        // A loss leaves progress at 3 and opens no pop-up.
        Assert.Equal(3, PlayerStatsManager.Instance.playerStats.progressChapter0);
        Assert.False(achievements.achievementPopOut.activeSelf);
        Assert.False(dupin.dupinPopOut.activeSelf);

        score.LoadMainMenuWithSound();
        // After a loss, the menu button does not advance the level. No step runs between the two
        // calls, so the scene after the step is the Dupin one.
        Assert.Equal(3, PlayerStatsManager.Instance.CurrentLevelOfChapter);
        score.LoadDupinWithSound();
        Engine.Step();
        Assert.Equal("Dupin", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ReplayedLevelAddsNoProgressAndChapterEndSendsLevelCompleteOnce()
    {
        Screen(4, 4);
        // Achievement 0 is marked won so no achievement pop-up opens. Progress stays at 3 and
        // level_complete is logged for chapter 4.
        PlayerStatsManager.Instance.playerStats.achievemenents[0] = true;
        PlayerStatsManager.Instance.playerStats.progressChapter4 = 3;
        Score("CASTLE");
        Assert.Equal(3, PlayerStatsManager.Instance.playerStats.progressChapter4);
        Assert.Contains("Analytics level_complete: current_chapter=4", log.ToString());

        Engine.Reset();
        Screen(4, 4);
        PlayerStatsManager.Instance.playerStats.achievemenents[0] = true;
        Score("CASTLE");
        // This counts the level_complete lines in the log as it stands after Engine.Reset, so one
        // line means this run sent the event once.
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Analytics level_complete"));

        Engine.Reset();
        Screen(1, 0);
        // Replaying level 0 with progress already 4 changes neither progress nor unlockedChapters.
        PlayerStatsManager.Instance.playerStats.progressChapter1 = 4;
        PlayerStatsManager.Instance.playerStats.unlockedChapters = 1;
        Score("FOG");
        Assert.Equal(4, PlayerStatsManager.Instance.playerStats.progressChapter1);
        Assert.Equal(1, PlayerStatsManager.Instance.playerStats.unlockedChapters);
    }

    [Theory]
    [InlineData(1, 2, 2)]
    [InlineData(2, 1, 4)]
    [InlineData(2, 3, 5)]
    [InlineData(3, 1, 6)]
    [InlineData(4, 2, 8)]
    public void WinningTheReportsLevelQueuesItsReport(int chapter, int level, int report)
    {
        Screen(chapter, level);
        PlayerStatsManager.Instance.playerStats.achievemenents[0] = true;
        // The word is the localized "Word_<chapter>_0" string, so for (2, 3, 5) it is Word_2_0 and
        // report 5 must be queued. Achievement 0 is preset as won so the Dupin pop-up shows at
        // once.
        Score(I2.Loc.ScriptLocalization.Get("Word_" + chapter + "_0"));
        Assert.Equal(new[] { report }, achievements.dupinWinnerList);
        Assert.True(dupin.dupinImages[report].activeSelf);
    }

    [Fact]
    public void CounterAchievementsAreQueuedOnceReached()
    {
        Screen(0, 1);
        _PlayerStats stats = PlayerStatsManager.Instance.playerStats;
        // Achievement 3 is already won, so laudano 35 adds nothing. Achievement 4 is shown and
        // saved first, and the fish and ink achievements wait in that order, even after a lost
        // level.
        stats.achievemenents[3] = true;
        stats.laudanoCounter = 35;
        stats.fishesCounter = 50;
        stats.inkCounter = 14;
        Score("WRONG");
        Assert.True(stats.achievemenents[4]);
        Assert.Equal(new[] { AchievementsEnum.FISHY_ONE, AchievementsEnum.FISHY_TEN, AchievementsEnum.INKFOLKS_ONE }, achievements.achievementsWon);
    }

    [Fact]
    public void DialoguesPlayLineByLineThenLoadTheStoryEnd()
    {
        Screen(0, 4);
        GameObject whiteFade = new GameObject("WhiteFadeOut");
        // The fade's Animator starts disabled so enabling it marks the start of the fade-out.
        whiteFade.AddComponent<Animator>().enabled = false;
        DialoguesManager dialogues = Make<DialoguesManager>("Dialogues", d =>
        {
            // A thirty-second clip keeps the gramophone source playing through the checks.
            d.gameObject.AddComponent<AudioSource>().clip = AudioClip.Create("Gramophone", 44100 * 30, 1, 44100, false);
            d.dialogueText = Hidden("DialogueText", true).AddComponent<Text>();
            d.poeExclamation = Hidden("PoeExclamation");
            d.speakerStandBy = new GameObject("StandBy");
            d.speakerTalking = Hidden("Talking");
            d.buttonRaven = Hidden("ButtonRaven");
        });
        Engine.Step();
        // LevelPassed is logged on the first step. Poe's exclamation appears between 2.9 and 3.1
        // s, and the first line appears about a second later with the talking speaker shown.
        Assert.Contains("Analytics LevelPassed: CurrentLevel=0", log.ToString());
        Engine.Run(2.9f);
        Assert.False(dialogues.poeExclamation.activeSelf);
        Engine.Run(0.2f);
        Assert.True(dialogues.poeExclamation.activeSelf);
        Assert.False(dialogues.dialogueText.gameObject.activeSelf);
        Engine.Run(1f);
        Assert.Equal("Line 1 of the tale of Paris.", dialogues.dialogueText.text);
        Assert.True(dialogues.GetComponent<AudioSource>().isPlaying);
        Assert.True(dialogues.speakerTalking.activeSelf);
        Assert.False(dialogues.buttonRaven.activeSelf);
        Engine.Run(0.8f);
        // The raven button appears 0.8 s after a line starts. Each ChangeToNextDialogue hides it
        // again until the next line is shown.
        Assert.True(dialogues.buttonRaven.activeSelf);

        for (int line = 2; line <= 5; line++)
        {
            dialogues.ChangeToNextDialogue();
            Assert.False(dialogues.buttonRaven.activeSelf);
            Engine.Run(0.8f);
            Assert.Equal("Line " + line + " of the tale of Paris.", dialogues.dialogueText.text);
        }
        // After the fifth line, the next call starts the white fade, and StoryEnd loads between
        // 0.9 and 1.1 s later.
        dialogues.ChangeToNextDialogue();
        Assert.True(whiteFade.GetComponent<Animator>().enabled);
        Engine.Run(0.9f);
        Assert.NotEqual("StoryEnd", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("StoryEnd", SceneManager.GetActiveScene().name);
    }

    private StoryEndManager StoryEnd()
    {
        StoryEndManager story = Make<StoryEndManager>("StoryEnd", s =>
        {
            s.chapterTitleText = new GameObject("Title").AddComponent<Text>();
            s.storyNextText = new GameObject("Next").AddComponent<Text>();
            s.fishesOn = Objects("FishOn", 3);
            s.fishesOff = Objects("FishOff", 3);
            s.chapterImages = Objects("Chapter", 5);
            s.buttonRavenSound = Sound("Raven");
            s.buttonMenuSound = Sound("Menu");
        });
        // One step runs the story-end manager's start, which advances the level and hands out the
        // chapter's rewards.
        Engine.Step();
        return story;
    }

    [Fact]
    public void StoryEndAdvancesUnlocksTheNextChapterAndQueuesRewards()
    {
        Screen(1, 4);
        // Achievement 1 is preset as won, so nothing is queued. One fish lights one slot, level 4
        // becomes 5, unlockedChapters is saved as 2, and report 3 shows.
        PlayerStatsManager.Instance.playerStats.achievemenents[1] = true;
        PlayerStatsManager.Instance.playerStats.progressChapter1 = 4;
        PlayerStatsManager.Instance.fishesInLevel[1].fishesInLevel[4] = 1;
        StoryEndManager story = StoryEnd();

        Assert.Equal(new[] { true, false, false }, story.fishesOn.Select(f => f.activeSelf));
        Assert.Equal(5, PlayerStatsManager.Instance.CurrentLevelOfChapter);
        Assert.Equal(2, Load<_PlayerStats>("/PlayerStats.json").unlockedChapters);
        Assert.Equal("London", story.chapterTitleText.text);
        Assert.Equal("The journey goes on beyond London.", story.storyNextText.text);
        Assert.Empty(achievements.achievementsWon);
        Assert.True(dupin.dupinImages[3].activeSelf);

        story.LoadDupinWithSound();
        Engine.Step();
        Assert.Equal("Dupin", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData(1, AchievementsEnum.TD_2, 3)]
    [InlineData(3, AchievementsEnum.TD_3, 7)]
    [InlineData(0, -1, 1)]
    public void StoryEndRewardsByChapter(int chapter, int achievement, int report)
    {
        Screen(chapter, 4);
        PlayerStatsManager.Instance.playerStats.progressChapter0 = 4;
        StoryEndManager story = StoryEnd();
        // An achievement of -1 stands for none. Math.Max keeps the index at 0, and the false
        // result then comes from the image or pop-out check.
        Assert.Equal(achievement >= 0, achievements.achievementImages[System.Math.Max(achievement, 0)].activeSelf && achievements.achievementPopOut.activeSelf);
        Assert.Equal(new[] { report }, achievements.dupinWinnerList);
        story.LoadMainMenuWithSound();
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void TheEndWinsTheLastAchievementThenAsksForARating()
    {
        Screen(4, 5);
        // Reaching the end wins and saves achievement 9, starts the menu music, and logs
        // LevelPassed for level 4. No rating prompt appears within a second.
        Make<ThanksForPlaying>("Thanks", t => t.buttonSound = Sound("Button"));
        Engine.Step();
        Assert.True(MenusMusicManager.Instance.menusMusicAudioSource.isPlaying);
        Assert.True(achievements.achievementImages[9].activeSelf);
        Assert.True(Load<_PlayerStats>("/PlayerStats.json").achievemenents[9]);
        Assert.Contains("Analytics LevelPassed: CurrentLevel=4", log.ToString());
        Engine.Run(1f);
        Assert.DoesNotContain("RateBox", log.ToString());

        Engine.Reset();
        Screen(4, 5);
        // With achievement 9 already held, the RateBox prompt is logged between 0.5 and 0.6 s.
        PlayerStatsManager.Instance.playerStats.achievemenents[9] = true;
        ThanksForPlaying thanks = Make<ThanksForPlaying>("Thanks");
        Engine.Run(0.5f);
        Assert.DoesNotContain("RateBox", log.ToString());
        Engine.Run(0.1f);
        Assert.Contains("RateBox: Do you like the game? | Would you rate it now? | Rate | Later | ", log.ToString());
        thanks.LoadMainMenu();
        Engine.Step();
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
    }
}
