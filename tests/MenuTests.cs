/*
 * Drives the main menu, scene loading, chapter, levels and comic screens. Like the other tests,
 * each one builds components through Make, steps the engine and then checks panel state, Animator
 * flags, the active scene, Time.timeScale and the OpenURL log lines. The levels and comic tests
 * share saved progress in PlayerStatsManager.Instance. That progress decides whether a level first
 * plays its comic. The comic scroll test moves trigger objects across the comic's collider and
 * watches SoundManager's fx sources.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : Host
{
    /// <summary>
    /// Every menu panel gets an Animator, because the menus slide by setting Animator bools rather
    /// than only toggling the object.
    /// </summary>
    private static GameObject Panel(string name, bool active)
    {
        var go = new GameObject(name);
        go.AddComponent<Animator>();
        go.SetActive(active);
        return go;
    }

    [Fact]
    public void MainMenuPanelsSlideInAndOut()
    {
        FirstStart();
        MakeSoundManager();
        MenusMusicManager music = MenuMusic();
        Engine.Step();
        // Stopping the music first lets the assert after the next step show that the main menu
        // starts it.
        music.StopMusic();
        MainMenuAnimationsManager menu = Make<MainMenuAnimationsManager>("MainMenu", m =>
        {
            m.mainMenu = Panel("Main", true);
            m.optionsMenu = Panel("Options", false);
            m.learningMenu = Panel("Learning", false);
        });
        Engine.Step();
        Assert.True(music.menusMusicAudioSource.isPlaying);

        menu.ShowMenuOptions();
        Assert.True(menu.optionsMenu.activeSelf);
        Assert.True(menu.mainMenu.GetComponent<Animator>().GetBool("MenuOut"));
        // Hiding options starts its slide-out and slides the main menu back in, but options stays
        // active until the animation time has passed.
        menu.HideMenuOptions();
        Assert.True(menu.optionsMenu.GetComponent<Animator>().GetBool("MenuOut"));
        Assert.True(menu.mainMenu.GetComponent<Animator>().GetBool("MenuIn"));
        menu.ShowLearningMenu();
        Assert.True(menu.learningMenu.activeSelf);
        Assert.True(menu.learningMenu.GetComponent<Animator>().GetBool("LearningIn"));
        // Options goes off between 0.45 and 0.55 seconds after HideMenuOptions.
        Engine.Run(0.45f);
        Assert.True(menu.optionsMenu.activeSelf);
        Engine.Run(0.1f);
        Assert.False(menu.optionsMenu.activeSelf);
        menu.HideLearningMenu();
        Assert.True(menu.learningMenu.GetComponent<Animator>().GetBool("LearningOut"));
        // The learning menu also needs about half a second after LearningOut before it is switched
        // off.
        Engine.Run(0.55f);
        Assert.False(menu.learningMenu.activeSelf);
        Assert.True(menu.mainMenu.activeSelf);
    }

    [Fact]
    public void SceneButtonsAndLinksLoadAndOpen()
    {
        FirstStart();
        MenuMusic();
        GameSceneManager scenes = Make<GameSceneManager>("GameSceneManager");
        Engine.Step();
        // The learning link depends on LocalizationManager.CurrentLanguage, so it is opened once
        // in the default language and once after switching to Spanish.
        scenes.OpenLearningURL();
        I2.Loc.LocalizationManager.CurrentLanguage = "Spanish";
        scenes.OpenLearningURL();
        scenes.OpenURL("https://example.org/raven");
        // Only the OpenURL lines of the log are compared, and the carriage returns left by
        // splitting on newline are trimmed.
        Assert.Equal(new[] { "OpenURL: http://www.learning.example", "OpenURL: https://www.learning-es.example/", "OpenURL: https://example.org/raven" },
            log.ToString().Split('\n').Where(l => l.StartsWith("OpenURL")).Select(l => l.TrimEnd('\r')));

        // LoadExtraScene sets the time scale to 1.3 and plays its button sound through the menu
        // button source before the scene changes on the next step.
        Make<MenuExtras>("Extras", e => e.buttonSound = Sound("Extra")).LoadExtraScene("Credits");
        Assert.Equal(1.3f, Time.timeScale);
        Assert.Equal("Extra", MenusMusicManager.Instance.menusButtonsAudioSource.clip.name);
        Engine.Step();
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);

        Make<AutoLoadScene>("AutoLoad", a =>
        {
            a.sceneToLoad = "MainMenu";
            a.timeToLoadScene = 1f;
        });
        // The scale is put back to 1 so the one-second load delay falls between the 0.9 and 1.1
        // checks instead of being shortened by the 1.3 scale.
        Time.timeScale = 1f;
        Engine.Run(0.9f);
        Assert.Equal("Credits", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);

        scenes = Make<GameSceneManager>("GameSceneManager");
        // A delayed load keeps the current scene until its time has passed, so MainMenu is still
        // active at 0.4 seconds and Chapters is active by 0.6.
        scenes.LoadSceneAfterTime("Chapters", 0.5f);
        Engine.Run(0.4f);
        Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("Chapters", SceneManager.GetActiveScene().name);
        // With the game paused at scale 0, LoadScene still sets the scale back to 1.3.
        Time.timeScale = 0f;
        scenes = Make<GameSceneManager>("GameSceneManager");
        scenes.LoadScene("MainMenu");
        Assert.Equal(1.3f, Time.timeScale);
    }

    [Fact]
    public void ChapterMenuLocksChaptersNotYetUnlocked()
    {
        FirstStart();
        Make<GameSceneManager>("GameSceneManager");
        // With two chapters unlocked, the locks on chapters 0 and 1 are hidden and the locks on 2
        // and 3 are shown.
        PlayerStatsManager.Instance.playerStats.unlockedChapters = 2;
        // The saved music position is set so the test can show that opening the chapter menu
        // resets it to 0.
        PlayerPrefs.SetFloat("MusicTime", 12f);
        GameObject[] locks = Enumerable.Range(0, 4).Select(i => Panel("Lock" + i, false)).ToArray();
        ChapterManager chapters = Make<ChapterManager>("Chapters", c => c.chaptersLocked = locks);
        Engine.Step();
        Assert.Equal(new[] { false, false, true, true }, locks.Select(l => l.activeSelf));
        Assert.Equal(0f, PlayerPrefs.GetFloat("MusicTime"));

        chapters.SetCurrentChapter(2);
        Engine.Step();
        Assert.Equal(2, PlayerStatsManager.Instance.CurrentChapter);
        Assert.Equal("LevelsMenu", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// Builds a levels menu with five chapter images and four on/off level markers, then steps once
    /// so the menu fills itself from the current chapter.
    /// </summary>
    private LevelsManager LevelsMenu()
    {
        LevelsManager levels = Make<LevelsManager>("Levels", l =>
        {
            l.chaptersImages = Enumerable.Range(0, 5).Select(i => new Sprite { name = "Chapter" + i }).ToArray();
            l.levelsOn = Enumerable.Range(0, 4).Select(i => Panel("On" + i, false)).ToArray();
            l.levelsOff = Enumerable.Range(0, 4).Select(i => Panel("Off" + i, true)).ToArray();
            l.chapterTitleText = new GameObject("Title").AddComponent<Text>();
            l.chapterDescriptionText = new GameObject("Description").AddComponent<Text>();
            l.chapterImage = new GameObject("Image").AddComponent<Image>();
            l.fishCollectedText = new GameObject("Fish").AddComponent<Text>();
            l.fishProgressBar = new GameObject("Bar").AddComponent<RectTransform>();
            l.comicsButton = Panel("Comics", false);
        });
        Engine.Step();
        return levels;
    }

    [Fact]
    public void LevelsMenuShowsTheChapterAndPlaysTheComicFirst()
    {
        FirstStart();
        MakeSoundManager();
        MenuMusic();
        Make<GameSceneManager>("GameSceneManager");
        PlayerStatsManager.Instance.CurrentChapter = 3;
        // With progress 2, the first two levels show as on and the other two as off.
        PlayerStatsManager.Instance.playerStats.progressChapter3 = 2;
        PlayerStatsManager.Instance.playerStats.fishesChapter3 = 10;
        LevelsManager levels = LevelsMenu();

        Assert.Equal("The Maelstrom", levels.chapterTitleText.text);
        Assert.Equal("The raven flies over The Maelstrom gathering lost letters.", levels.chapterDescriptionText.text);
        Assert.Equal("Chapter3", levels.chapterImage.sprite.name);
        Assert.Equal(new[] { true, true, false, false }, levels.levelsOn.Select(l => l.activeSelf));
        Assert.Equal(new[] { false, false, true, true }, levels.levelsOff.Select(l => l.activeSelf));
        Assert.Equal("10 /15", levels.fishCollectedText.text);
        Assert.Equal(5.3f, levels.fishProgressBar.localScale.x, 3);
        Assert.False(levels.comicsButton.activeSelf);
        Assert.True(MenusMusicManager.Instance.menusMusicAudioSource.isPlaying);

        // While the chapter's comic has not been seen, choosing a level stops the menu music and
        // goes to the comic scene.
        levels.SetCurrentLevelOfChapter(2);
        Engine.Step();
        Assert.False(MenusMusicManager.Instance.menusMusicAudioSource.isPlaying);
        Assert.Equal(2, PlayerStatsManager.Instance.CurrentLevelOfChapter);
        Assert.Equal("ComicMaelstrom", SceneManager.GetActiveScene().name);

        // Once the comic entry for chapter 3 is set, the comics button shows and choosing a level
        // goes straight to PlayChapter.
        PlayerStatsManager.Instance.comics.lockedComics[3] = true;
        levels = LevelsMenu();
        Assert.True(levels.comicsButton.activeSelf);
        levels.SetCurrentLevelOfChapter(1);
        Engine.Step();
        Assert.Equal("PlayChapter", SceneManager.GetActiveScene().name);
        LevelsMenu().LoadComic();
        Engine.Step();
        Assert.Equal("ComicMaelstrom", SceneManager.GetActiveScene().name);
    }

    /// <summary>
    /// The object is inactive while its collider, action and sound are added and placed at y 10,
    /// away from the comic's collider. It is activated only once set up. The 30-second clip keeps a
    /// started sound playing through the whole test.
    /// </summary>
    private static SoundPlayer ComicSound(TypeOfCollisionAction action, bool playing)
    {
        var go = new GameObject(action.ToString()) { tag = "Sound" };
        go.SetActive(false);
        go.AddComponent<BoxCollider2D>().isTrigger = true;
        go.AddComponent<CollisionType>().typeOfCollision = action;
        SoundPlayer player = go.AddComponent<SoundPlayer>();
        player.sound = Sound(action.ToString(), 30f);
        player.enabled = playing;
        go.transform.position = new Vector3(0f, 10f, 0f);
        go.SetActive(true);
        return player;
    }

    /// <summary>
    /// Moves a trigger into the comic's collider and then out to the other side, with one step
    /// each, so one enter and one exit are handled.
    /// </summary>
    private static void Pass(SoundPlayer sound, float enterY, float exitY)
    {
        sound.transform.position = new Vector3(0f, enterY, 0f);
        Engine.Step();
        sound.transform.position = new Vector3(0f, exitY, 0f);
        Engine.Step();
    }

    /// <summary>
    /// A sound counts as playing only if one of the fx sources is playing that exact clip.
    /// </summary>
    private static bool Playing(SoundPlayer sound)
    {
        return SoundManager.Instance.fxAudioSources.Any(s => s.isPlaying && s.clip == sound.sound.clip);
    }

    [Fact]
    public void ComicScrollTriggersStartAndStopAnimationsAndSounds()
    {
        FirstStart();
        MakeSoundManager();
        Make<GameSceneManager>("GameSceneManager");
        ComicsManager comic = Make<ComicsManager>("Comic", c =>
        {
            // The comic needs a Rigidbody2D with no gravity and a trigger collider to receive
            // trigger events without falling.
            c.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
            c.gameObject.AddComponent<BoxCollider2D>().isTrigger = true;
            c.mainPanel = Panel("Main", true);
            c.panelStories = Panel("Stories", false);
        });
        var anim = new GameObject("Panel") { tag = "AnimOn" };
        anim.AddComponent<BoxCollider2D>();
        anim.AddComponent<Animator>().enabled = false;
        SoundPlayer first = ComicSound(TypeOfCollisionAction.FirstSound, true);
        SoundPlayer toggle = ComicSound(TypeOfCollisionAction.EnableDisableSound, false);
        SoundPlayer abrupt = ComicSound(TypeOfCollisionAction.AbruptMove, false);
        Engine.Step();
        // An AnimOn panel touching the comic at start gets its disabled Animator turned on, and
        // the enabled first sound starts at once.
        Assert.True(anim.GetComponent<Animator>().enabled);
        Assert.True(Playing(first));

        // Scrolling down through each trigger: the first sound stops, then starts again when it
        // leaves below; the others start on entering.
        Pass(first, 0.5f, -10f);
        Assert.True(first.enabled);
        Pass(toggle, 0.5f, 10f);
        Assert.True(Playing(toggle));
        Pass(abrupt, 0.5f, 10f);
        Assert.True(Playing(abrupt));
        // Entering the first trigger again while its sound plays stops it.
        first.transform.position = Vector3.zero;
        Engine.Step();
        Assert.False(Playing(first));
        // Leaving below disables the toggle sound's player and stops its sound.
        Pass(toggle, 0.1f, -10f);
        Assert.False(toggle.enabled);
        Assert.False(Playing(toggle));
        // The abrupt move sound stops when its trigger is entered a second time.
        Pass(abrupt, 0f, 10f);
        Assert.False(Playing(abrupt));

        comic.ShowStoriesPanel();
        Assert.True(comic.panelStories.activeSelf);
        Assert.False(comic.mainPanel.activeSelf);
        // Hiding stories brings the main panel back at once, but the stories panel stays active
        // until the HidePanel animation has had about half a second.
        comic.HideStoriesPanel();
        Assert.True(comic.panelStories.GetComponent<Animator>().GetBool("HidePanel"));
        Assert.True(comic.mainPanel.activeSelf);
        Engine.Run(0.55f);
        Assert.False(comic.panelStories.activeSelf);
    }

    [Fact]
    public void ComicGoesToTheLevelTheFirstTimeAndBackToTheMenuAfter()
    {
        FirstStart();
        Make<GameSceneManager>("GameSceneManager");
        PlayerStatsManager.Instance.CurrentChapter = 1;
        ComicsManager comic = Make<ComicsManager>("Comic");
        // The first call for chapter 1 records the comic as seen in Comics.json and goes to the
        // level, so a second call goes to the levels menu.
        comic.LoadLevelOrGoBackToMenu();
        Engine.Step();
        Assert.Equal("PlayChapter", SceneManager.GetActiveScene().name);
        Assert.True(Load<_Comics>("/Comics.json").lockedComics[1]);
        comic = Make<ComicsManager>("Comic");
        comic.LoadLevelOrGoBackToMenu();
        Engine.Step();
        Assert.Equal("LevelsMenu", SceneManager.GetActiveScene().name);
    }
}
