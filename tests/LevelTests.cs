/*
 * Drives whole levels of the LevelParis scene frame by frame and checks Poe's flight, the building
 * and item generators, letter pickup into the word, the power-ups, the red death and the level's
 * end. Level builds the persistent managers, picks chapter and level, loads and builds the scene,
 * finds Poe and optionally runs the countdown. Tests then move objects by hand and advance time
 * with Engine.Step or Engine.Run. Touch and Letter let a test choose what Poe meets and which
 * letter it is, and the time windows in the asserts leave room for frame timing.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// A normal level of chapter 0 as the start builds it.
/// </summary>
public class LevelTests : Host
{
    /// <summary>
    /// Set by every Level call and read by the helpers and asserts that follow it.
    /// </summary>
    private GameObject poe;
    private Rigidbody2D body;
    private PoeController controller;

    private void Level(int chapter = 0, int level = 0, bool runCountdown = true, System.Action<PoeController> setup = null)
    {
        // Managers come first, since the chapter and level are written into PlayerStatsManager
        // before the scene is loaded and built.
        LevelScene.BuildPersistentManagers();
        PlayerStatsManager.Instance.CurrentChapter = chapter;
        PlayerStatsManager.Instance.CurrentLevelOfChapter = level;
        SceneManager.LoadScene("LevelParis");
        // One step lets the scene load take effect before Build fills it and Poe is looked up.
        Engine.Step();
        LevelScene.Build();
        poe = GameObject.Find("Poe");
        body = poe.GetComponent<Rigidbody2D>();
        controller = poe.GetComponent<PoeController>();
        // Setup runs before the countdown, so changed lengths or a disabled collider hold from the
        // start of play.
        setup?.Invoke(controller);
        if (runCountdown)
            Engine.Run(3.1f);
    }

    /// <summary>
    /// High above the buildings, so that a short test ends before Poe falls onto them.
    /// </summary>
    private static PoeController Aloft(PoeController poeController)
    {
        // x stays at Poe's starting -4, seen in the flight test; only the height changes.
        poeController.transform.position = new Vector3(-4f, 20f, 0f);
        return poeController;
    }

    private static GameObject[] Active(string tag)
    {
        // Unity returns only active objects here, so pooled objects that were hidden are left out.
        return GameObject.FindGameObjectsWithTag(tag);
    }

    /// <summary>
    /// Moves an item's collider onto Poe and runs one frame.
    /// </summary>
    private void Touch(GameObject item)
    {
        // Moving the item rather than Poe leaves his speed and path untouched; the step lets the
        // contact be handled.
        item.transform.position = poe.transform.position;
        Engine.Step();
    }

    [Fact]
    public void CountdownThenGameStartsWithMusicFromSavedTime()
    {
        // Saved before load, so the level's music should resume at 5 s rather than from the start.
        PlayerPrefs.SetFloat("MusicTime", 5f);
        Level(runCountdown: false);
        Engine.Step();
        Text countdown = GameManager.Instance.startCountdownText;
        Assert.Equal("3", countdown.text);
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "Countdown");
        Assert.Equal("LevelMusic", SoundManager.Instance.GetMusicAudioSource().clip.name);
        Assert.InRange(SoundManager.Instance.GetMusicAudioSource().time, 5f, 5.1f);
        // Timeline from load: at 0.5 s still 3, at 1.5 s 2, at 2.5 s 1 with play not yet active,
        // at 3.5 s play is active, the word shown and the countdown hidden.
        Engine.Run(0.5f);
        Assert.Equal("3", countdown.text);
        Engine.Run(1f);
        Assert.Equal("2", countdown.text);
        Engine.Run(1f);
        Assert.Equal("1", countdown.text);
        Assert.False(GameManager.Instance.IsGameActive);
        Assert.False(GameManager.Instance.textWordToComplete.activeSelf);
        Engine.Run(1f);
        Assert.True(GameManager.Instance.IsGameActive);
        Assert.True(GameManager.Instance.textWordToComplete.activeSelf);
        Assert.False(countdown.gameObject.activeSelf);
    }

    [Fact]
    public void PoeClimbsWhileHeldAndFallsWhenReleasedWithinSpeedLimits()
    {
        Level(runCountdown: false);
        // Before the countdown ends Poe hangs at his starting place.
        Engine.Run(2f);
        Assert.Equal(new Vector3(-4f, 1f, 0f), poe.transform.position);

        // 3.04 s in total, so the press comes after play has started.
        Engine.Run(1.04f);
        Input.SetMouseButton(0, true);
        Engine.Run(0.3f);
        Assert.True(body.velocity.y > 0f);
        Assert.True(controller.poeAnimator.GetBool("Up") && controller.poeContentAnimator.GetBool("Up"));
        Assert.True(controller.featherSmoke.activeSelf);
        Assert.Same(controller.poeUpSound, poe.GetComponent<AudioSource>().clip);
        Engine.Run(1f);
        // The limit holds before each physics step, which then adds one step of the up force.
        Assert.InRange(body.velocity.y, controller.maxVerticalSpeed, controller.maxVerticalSpeed + controller.playerUpForce * 0.02f + 0.001f);
        Assert.Equal(controller.playerSpeed, body.velocity.x);
        Assert.Equal(new Vector2(controller.playerSpeed, 0f), Camera.main.GetComponent<Rigidbody2D>().velocity);

        Input.SetMouseButton(0, false);
        Engine.Run(1.5f);
        // Falling, the floor holds before a physics step, which then adds one 0.02 s step of
        // gravity at 9.81.
        Assert.InRange(body.velocity.y, controller.minVerticalSpeed - 9.81f * 0.02f - 0.001f, controller.minVerticalSpeed);
        Assert.False(controller.poeAnimator.GetBool("Up"));
        Assert.False(controller.featherSmoke.activeSelf);

        // Ending the level stops the camera on the next step.
        GameManager.Instance.EndLevel();
        Engine.Step();
        Assert.Equal(Vector2.zero, Camera.main.GetComponent<Rigidbody2D>().velocity);
    }

    [Fact]
    public void BackgroundItemsMoveThemselves()
    {
        Level();
        // Poe is hidden so nothing he does touches the test objects.
        poe.SetActive(false);
        ParallaxMovement parallax = Make<ParallaxMovement>("Parallax");
        ItemRotation rotation = Make<ItemRotation>("Rotation");
        // Gravity off, so any change of height comes from the floating code.
        ItemFloating floating = Make<ItemFloating>("Floating", f => f.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f);
        floating.transform.position = new Vector3(3f, 2f, 0f);
        Engine.Run(0.5f);
        // Half a second in, the item is still at its set height.
        Assert.Equal(2f, floating.transform.position.y);
        Engine.Run(1f);

        // Made at the origin: after 1.5 s parallax ends near x -0.15 and rotation near 180
        // degrees, and the float has brought the item to about y 0 with x kept at 3.
        Assert.InRange(parallax.transform.position.x, -0.16f, -0.14f);
        Assert.InRange(rotation.transform.rotation.eulerAngles.z, 175f, 185f);
        Assert.InRange(floating.transform.position.y, -0.25f, 0.25f);
        Assert.Equal(3f, floating.transform.position.x);
    }

    [Fact]
    public void BuildingsStartWithSixLowOnesEdgeToEdgeThenRunsOfOtherTypes()
    {
        Level(runCountdown: false);
        LevelBuildingsGenerator generator = Object.FindObjectOfType<LevelBuildingsGenerator>();
        // Traps made certain, so every random run is known to carry one.
        generator.lowBuildingsTrapProbability = generator.mediumBuildingsTrapProbability = generator.highBuildingsTrapProbability = 100;
        poe.SetActive(false);
        Engine.Step();
        Transform holder = GameObject.Find("Buildings").transform;
        // Sorted left to right so the first six are the start and the next six the second type.
        var buildings = holder.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.position.x).ToList();
        Assert.Equal(12, buildings.Count);
        float x = generator.firstBuildingPositionX;
        for (int i = 0; i < 6; i++)
        {
            Assert.StartsWith("LowBuilding", buildings[i].name);
            // Edge to edge: each low building starts where the previous one ends, from
            // firstBuildingPositionX onward by its width.
            Assert.Equal(x, buildings[i].position.x, 3);
            Assert.Equal(-4.75f, buildings[i].position.y);
            x += buildings[i].GetComponent<BuildingSettings>().width;
        }
        // The first four letters of the seventh name tell Medium from High; all six after the low
        // ones share it.
        string second = buildings[6].name.Substring(0, 4);
        Assert.True(second == "Medi" || second == "High");
        Assert.All(buildings.Skip(6), b => Assert.StartsWith(second, b.name));

        // The first random run comes at once, then one run every 2.5 s, each of another type.
        Engine.Step();
        // Past the twelve fixed ones come the random runs, two to five buildings of one type other
        // than the second.
        var runs = holder.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.position.x).Skip(12).ToList();
        Assert.InRange(runs.Count, 2, 5);
        Assert.DoesNotContain(runs, b => b.name.StartsWith(second));
        Assert.All(runs, b => Assert.StartsWith(runs[0].name.Substring(0, 4), b.name));
        foreach (Transform building in runs)
        {
            BuildingSettings settings = building.GetComponent<BuildingSettings>();
            Transform trap = building.Cast<Transform>().Single();
            // The trap follows the building's width: 2.15 takes Trap0, 4.45 Trap1, any other
            // Trap2; it sits 1 unit in at roof height.
            string expected = settings.width == 2.15f ? "Trap0" : settings.width == 4.45f ? "Trap1" : "Trap2";
            Assert.StartsWith(expected, trap.name);
            Assert.Equal(new Vector3(1f, settings.height, 0f), trap.localPosition);
        }
        int count = holder.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        // 2.4 s adds nothing and 2.6 s does, so the next run comes near 2.5 s.
        Engine.Run(2.4f);
        Assert.Equal(count, holder.Cast<Transform>().Count(t => t.gameObject.activeSelf));
        Engine.Run(0.2f);
        Assert.True(holder.Cast<Transform>().Count(t => t.gameObject.activeSelf) > count);

        // Once the level's generation has ended, one more run comes and no other.
        GameManager.Instance.IsLevelGenerationEnded = true;
        // Time for the one last run after generation ends; five further seconds must add none.
        Engine.Run(2.6f);
        count = holder.Cast<Transform>().Count(t => t.gameObject.activeSelf);
        Engine.Run(5f);
        Assert.Equal(count, holder.Cast<Transform>().Count(t => t.gameObject.activeSelf));
    }

    [Fact]
    public void CleanerTakesTheTrapsOffAndBuildingsInPlayStayEdgeToEdge()
    {
        // Poe's collider is off so he flies through buildings and survives the 40 s run.
        Level(setup: c => c.GetComponent<Collider2D>().enabled = false);
        var buildings = GameObject.Find("Buildings").transform.Cast<Transform>().ToList();
        for (int i = 0; i < 160; i++)
        {
            Engine.Run(0.25f);
            var inPlay = buildings.Where(b => b.gameObject.activeSelf).OrderBy(b => b.position.x).ToList();
            // Every quarter second, each active neighbour pair is checked: the second's x equals
            // the first's x plus its width, to two decimals.
            Assert.All(inPlay.Zip(inPlay.Skip(1)), p => Assert.Equal(p.First.position.x + p.First.GetComponent<BuildingSettings>().width, p.Second.position.x, 2));
        }
        Assert.True(poe.activeSelf);
        // Every hidden building has lost its trap child.
        Assert.DoesNotContain(buildings, b => !b.gameObject.activeSelf && b.Cast<Transform>().Any(t => t.GetComponent<BuildingTrapSettings>() != null));
    }

    [Fact]
    public void ToxicBubblesSitOnBuildingsWithoutTraps()
    {
        Level(runCountdown: false);
        LevelBuildingsGenerator generator = Object.FindObjectOfType<LevelBuildingsGenerator>();
        // No traps and certain toxic items, so each random building carries exactly one bubble.
        generator.lowBuildingsTrapProbability = generator.mediumBuildingsTrapProbability = generator.highBuildingsTrapProbability = 0;
        generator.lowBuildingsToxicItemsProbability = generator.mediumBuildingsToxicItemsProbability = generator.highBuildingsToxicItemsProbability = 100;
        // 0.1 s is enough for the first random run, which the buildings test shows comes at once.
        Engine.Run(0.1f);
        var runs = GameObject.Find("Buildings").transform.Cast<Transform>().Where(t => t.gameObject.activeSelf).OrderBy(t => t.position.x).Skip(12).ToList();
        foreach (Transform building in runs)
        {
            BuildingSettings settings = building.GetComponent<BuildingSettings>();
            Transform bubble = building.Cast<Transform>().Single();
            Assert.StartsWith("ToxicBubble", bubble.name);
            // The bubble sits mid-roof: half the width across, at the building's height.
            Assert.Equal(new Vector3(settings.width * 0.5f, settings.height, 0f), bubble.localPosition);
        }
    }

    [Fact]
    public void LettersAndItemsArePlannedFromTheWordAndPlacedAhead()
    {
        Level(runCountdown: false);
        // One step after load the plan exists and the first letters and items are placed.
        Engine.Step();
        LevelItemsGenerator generator = LevelItemsGenerator.Instance;
        // Fifteen letters, each of the word's five at least twice.
        Assert.Equal(15, generator.levelLettersList.Count);
        foreach (char letter in "TOWER")
            Assert.True(generator.levelLettersList.Count(l => l == letter.ToString()) >= 2);
        // Sixteen places for fifteen letters; the last place also sets the end wall, as the
        // cleaner test shows. Gaps are 4, 6 or 8.
        Assert.Equal(16, generator.horizontalLettersPositions.Count);
        Assert.True(generator.horizontalLettersPositions.Zip(generator.horizontalLettersPositions.Skip(1), (a, b) => b - a).All(d => d == 4f || d == 6f || d == 8f));
        // Chapter 0 level 0 plans three fish, one ink and one laudano, sorted by name, and no
        // mine.
        Assert.Equal(new[] { LevelItemsGenerator.Item.Fish, LevelItemsGenerator.Item.Fish, LevelItemsGenerator.Item.Fish, LevelItemsGenerator.Item.Ink, LevelItemsGenerator.Item.Laudano },
            generator.itemsList.OrderBy(i => i.ToString()));
        Assert.True(generator.horizontalItemPositions.Last() <= generator.horizontalLettersPositions.Last());

        GameObject[] letters = Active("Letter");
        // Only the first four letter places are filled at start, each at one of three heights.
        Assert.Equal(4, letters.Length);
        Assert.All(letters, l => Assert.Contains(l.transform.position.y, new[] { 3.35f, 0.65f, -2.05f }));
        Assert.Equal(generator.horizontalLettersPositions.Take(4), letters.Select(l => l.transform.position.x).OrderBy(x => x));
        // Three item colliders sit two levels under the Items holder.
        Assert.Equal(3, Object.FindObjectsOfType<BoxCollider2D>().Count(c => c.gameObject.name.EndsWith("Item") && c.transform.parent.parent != null && c.transform.parent.parent.name == "Items"));
    }

    [Theory]
    [InlineData(1, 0, 1)]
    [InlineData(2, 1, 2)]
    [InlineData(2, 0, 0)]
    public void MinesStayOffTheFirstLevelOfEveryChapterButChapterOne(int chapter, int level, int mines)
    {
        // Chapter 1 gets a mine on its first level; chapter 2 has two on level 1 and none on level
        // 0.
        Level(chapter, level, false);
        Engine.Step();
        Assert.Equal(mines, LevelItemsGenerator.Instance.itemsList.Count(i => i == LevelItemsGenerator.Item.Mine));
    }

    [Fact]
    public void CleanerHidesWhatTheCameraPassedAndPlacesTheNext()
    {
        Level();
        GameObject letter = Active("Letter").OrderBy(l => l.transform.position.x).First();
        GameObject building = GameObject.Find("Buildings").transform.Cast<Transform>().OrderBy(t => t.position.x).First().gameObject;
        float nextLetterX = LevelItemsGenerator.Instance.horizontalLettersPositions[4];
        GameObject cleaner = GameObject.Find("Cleaner");
        // Moving the cleaner onto an object does what the camera passing it would.
        cleaner.transform.position = letter.transform.position;
        Engine.Step();
        Assert.False(letter.activeSelf);
        // Hiding the leftmost letter places the fifth one, at horizontalLettersPositions[4].
        Assert.Contains(Active("Letter"), l => l.transform.position.x == nextLetterX);
        cleaner.transform.position = building.transform.position;
        Engine.Step();
        Assert.False(building.activeSelf);

        // After the last letter the end wall comes, past the last letter's place.
        Assert.Null(GameObject.Find("EndLevelWall(Clone)"));
        // Calls go on until the flag flips; the wall then lands 2.5 past the sixteenth place.
        while (!GameManager.Instance.IsLevelGenerationEnded)
            LevelItemsGenerator.Instance.SpawnNextLetter();
        Assert.Equal(LevelItemsGenerator.Instance.horizontalLettersPositions[15] + 2.5f, GameObject.Find("EndLevelWall(Clone)").transform.position.x);
    }

    private GameObject Letter(string text)
    {
        // Rewrites the first active letter so the test decides which letter Poe meets.
        GameObject letter = Active("Letter").First();
        letter.GetComponent<LetterSettings>().textMesh.text = text;
        return letter;
    }

    [Fact]
    public void LettersTheWordNeedsFillItsLeftmostOpenSlot()
    {
        Level();
        Text word = WordManager.Instance.textWordToComplete;
        // Five open slots, each an underscore and a space.
        Assert.Equal("_ _ _ _ _ ", word.text);

        GameObject letter = Letter("W");
        Touch(letter);
        Assert.False(letter.activeSelf);
        // W fills the third slot, where it stands in TOWER.
        Assert.Equal("_ _ W_ _ ", word.text);
        Assert.Equal("_ _ W_ _ ", PlayerStatsManager.Instance.WordPickedUpByPlayer);
        Assert.Contains(Object.FindObjectsOfType<AutoOffItem>(), e => e.name.StartsWith("PickupLetter"));
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "Letter");

        // A letter outside the word changes nothing, nor does a second W once its slot is filled;
        // four letters stay active.
        Touch(Letter("Z"));
        Assert.Equal("_ _ W_ _ ", word.text);
        Touch(Letter("W"));
        Assert.Equal("_ _ W_ _ ", word.text);
        Assert.Equal(4, Active("Letter").Length);
    }

    [Fact]
    public void LetterInsideABuildingMovesUpToTheFirstSlot()
    {
        Level();
        GameObject letter = Active("Letter").First();
        GameObject building = GameObject.Find("Buildings").transform.Cast<Transform>().First(t => t.gameObject.activeSelf).gameObject;
        // Placed at the centre of the building's box.
        letter.transform.position = building.GetComponent<BoxCollider2D>().bounds.center;
        Engine.Step();
        // It moves to 3.35, the top letter height.
        Assert.Equal(3.35f, letter.transform.position.y);
    }

    [Fact]
    public void LaudanoColoursTheNeededLettersForItsLength()
    {
        // Laudano lasts 2 s here, with Poe flying aloft.
        Level(setup: c => Aloft(c).laudanoEffectLength = 2f);
        GameObject needed = Letter("T");
        GameObject other = Active("Letter").Skip(1).First();
        other.GetComponent<LetterSettings>().textMesh.text = "Z";
        // Placed on Poe so the next step picks it up.
        GameObject laudano = PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.laudanoPrebab, poe.transform.position);
        Engine.Step();

        Assert.True(GameManager.Instance.IsLaudanoActive);
        Assert.False(laudano.activeSelf);
        Assert.True(controller.greenLaudano.activeSelf);
        // Only letters the word still needs turn green; Z stays white.
        Assert.Equal(Color.green, needed.GetComponentInChildren<TextMesh>().color);
        Assert.Equal(Color.white, other.GetComponentInChildren<TextMesh>().color);
        Assert.Equal(1, PlayerStatsManager.Instance.playerStats.laudanoCounter);

        // A letter picked up meanwhile turns its copies white; new letters come coloured.
        GameObject copy = Active("Letter").Skip(2).First();
        copy.GetComponent<LetterSettings>().textMesh.text = "T";
        Touch(needed);
        Assert.Equal(Color.white, copy.GetComponentInChildren<TextMesh>().color);
        Assert.All(Active("Letter"), l => Assert.Equal(WordManager.Instance.GetLetterColor(l.GetComponentInChildren<TextMesh>().text), l.GetComponentInChildren<TextMesh>().color));
        // After the 2 s effect every letter is white again.
        Engine.Run(2.1f);
        Assert.False(GameManager.Instance.IsLaudanoActive);
        Assert.False(controller.greenLaudano.activeSelf);
        Assert.All(Active("Letter"), l => Assert.Equal(Color.white, l.GetComponentInChildren<TextMesh>().color));
    }

    [Fact]
    public void InkFallsNearPoeAndSpeedsHimAndTheCameraUp()
    {
        Level(setup: c => Aloft(c).inkEffectLength = 1f);
        // 3.5 ahead of and 2 above Poe; its child falls at a steady 1.5 per second.
        GameObject ink = PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.inkPrefab, poe.transform.position + new Vector3(3.5f, 2f, 0f));
        Engine.Run(0.04f);
        Assert.Equal(-1.5f, ink.transform.GetChild(0).GetComponent<Rigidbody2D>().velocity.y);

        Touch(ink.transform.GetChild(0).gameObject);
        Engine.Step();
        Assert.False(ink.activeSelf);
        // Speed goes from 4 to 4.6 for Poe, his body and the camera, then back to 4 after the 1 s
        // effect.
        Assert.Equal(4.6f, controller.playerSpeed, 3);
        Assert.Equal(4.6f, body.velocity.x, 3);
        Assert.Equal(4.6f, Camera.main.GetComponent<Rigidbody2D>().velocity.x, 3);
        Assert.Equal(1, PlayerStatsManager.Instance.playerStats.inkCounter);
        Engine.Run(1.1f);
        Assert.Equal(4f, controller.playerSpeed);
        Assert.Equal(4f, Camera.main.GetComponent<Rigidbody2D>().velocity.x);
    }

    [Fact]
    public void ToxicBubbleShowsNearPoeInvertsHisGravityAndGoesBehindHim()
    {
        Level(setup: c => Aloft(c).invertedGravityLength = 1f);
        // 4.5 ahead of and 5 above Poe; one step turns on its smoke and collider animation.
        GameObject bubble = PoolManager.Instance.GetObjectFromPool(Object.FindObjectOfType<LevelBuildingsGenerator>().toxicItemPrefab, poe.transform.position + new Vector3(4.5f, 5f, 0f));
        Engine.Step();
        ToxicBubblePositioner positioner = bubble.GetComponentInChildren<ToxicBubblePositioner>();
        Assert.True(positioner.smoke.activeSelf);
        Assert.True(positioner.colliderAnimator.enabled);

        Touch(GameObject.FindGameObjectWithTag("ToxicBubble"));
        // Touching it flips Poe's gravity to -1 and shows the dizzy head for the 1 s set;
        // afterwards gravity is 1 again.
        Assert.Equal(-1f, body.gravityScale);
        Assert.True(controller.dizzyHead.activeSelf);
        Assert.True(controller.IsInvertedSpeedActive);
        Engine.Run(1.1f);
        Assert.False(controller.IsInvertedSpeedActive);
        Assert.Equal(1f, body.gravityScale);

        // 3.5 behind Poe the bubble is hidden.
        bubble.transform.position = poe.transform.position - new Vector3(3.5f, 0f, 0f);
        Engine.Step();
        Assert.False(bubble.activeSelf);
    }

    [Fact]
    public void SpeedReducerSlowsPoeUntilHeLeavesIt()
    {
        Level();
        GameObject reducer = new GameObject("SpeedReducer") { tag = "SpeedReducer" };
        // A 1 by 1 trigger box; slowing holds only while Poe overlaps it.
        LevelScene.Box(reducer, 1f, 1f, true);
        Touch(reducer);
        // From 4 to 3.4 at once; the camera follows a step later.
        Assert.Equal(3.4f, controller.playerSpeed, 3);
        Assert.True(controller.poeAnimator.GetBool("LowSpeed"));
        Engine.Step();
        Assert.Equal(3.4f, Camera.main.GetComponent<Rigidbody2D>().velocity.x, 3);
        // Moved 20 up, out of Poe's way, which restores 4.
        reducer.transform.position += new Vector3(0f, 20f, 0f);
        Engine.Step();
        Assert.Equal(4f, controller.playerSpeed);
        Assert.False(controller.poeAnimator.GetBool("LowSpeed"));
    }

    [Fact]
    public void FishCountsForChapterTotalAndLevelAndPlacesTheNextItem()
    {
        Level();
        PlayerStatsManager stats = PlayerStatsManager.Instance;
        // Chapter total 15 and this level's record 2 before the pickups.
        stats.playerStats.fishesChapter0 = 15;
        stats.fishesInLevel[0].fishesInLevel[0] = 2;
        Touch(PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.fishPrefab, poe.transform.position).transform.GetChild(0).gameObject);
        // The pickup leaves the chapter total at 15, counts 1 in fishesCounter and saves the level
        // record as 3.
        Assert.Equal(15, stats.playerStats.fishesChapter0);
        Assert.Equal(1, stats.playerStats.fishesCounter);
        Assert.Equal(3, Load<_FishesInLevel[]>("/FishesInLevels.json")[0].fishesInLevel[0]);
        // Three items were placed at start, so the next goes to horizontalItemPositions[3].
        float nextItemX = LevelItemsGenerator.Instance.horizontalItemPositions[3];
        Assert.Contains(Object.FindObjectsOfType<BoxCollider2D>(), c => c.name.EndsWith("Item") && c.transform.parent.position.x == nextItemX);

        Touch(PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.fishPrefab, poe.transform.position).transform.GetChild(0).gameObject);
        // A second fish counts 2 but the record stays 3.
        Assert.Equal(3, stats.fishesInLevel[0].fishesInLevel[0]);
        Assert.Equal(2, stats.playerStats.fishesCounter);

        // A fish that lands on something else moves to a free height.
        GameObject fish = PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.fishPrefab, new Vector3(40f, 6.15f, 2f));
        GameObject other = new GameObject("Other");
        LevelScene.Box(other, 1f, 1f, true);
        other.transform.position = fish.transform.position;
        Engine.Step();
        // A box at the fish's spot moves its child from 6.15 into the range 3.5 to 5.5.
        Assert.InRange(fish.transform.GetChild(0).position.y, 3.5f, 5.5f);
    }

    [Fact]
    public void RedDeathAppearsBehindPoeAtTheSetShareOfLettersAndGoesWhenFar()
    {
        Level(setup: c => Aloft(c));
        RedDeadController redDeath = Object.FindObjectOfType<RedDeadController>();
        // With four letters placed at start, five more leave the red death away; the sixth call,
        // placing the tenth letter, brings it.
        for (int i = 0; i < 5; i++)
            LevelItemsGenerator.Instance.SpawnNextLetter();
        Assert.False(redDeath.IsRedDeadActive);
        LevelItemsGenerator.Instance.SpawnNextLetter();
        Assert.True(redDeath.IsRedDeadActive);
        Assert.True(redDeath.redDead.activeSelf);
        // It appears 2 behind Poe, makes him look back and plays its sound, then matches his
        // speed.
        Assert.Equal(poe.transform.position.x - 2f, redDeath.transform.position.x, 3);
        Assert.True(controller.poeAnimator.GetBool("Lookback"));
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "RedDeadAppear");
        Engine.Step();
        Assert.Equal(controller.playerSpeed, redDeath.GetComponent<Rigidbody2D>().velocity.x);

        // By 4.1 s later a scream has played.
        Engine.Run(4.1f);
        Assert.True(redDeath.redDeadScream.activeSelf || redDeath.redDeadIddle.activeSelf && SoundManager.Instance.fxAudioSources.Any(s => s.clip != null && s.clip.name.StartsWith("Scream")));
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.clip != null && s.clip.name.StartsWith("Scream"));

        // 4 behind Poe it leaves.
        redDeath.transform.position = poe.transform.position - new Vector3(4f, 0f, 0f);
        Engine.Step();
        Assert.False(redDeath.IsRedDeadActive);
        Assert.False(redDeath.redDead.activeSelf);
    }

    [Fact]
    public void RedDeathAppearsWhenPoeStaysSlowed()
    {
        Level(setup: c => Aloft(c));
        RedDeadController redDeath = Object.FindObjectOfType<RedDeadController>();
        GameObject reducer = new GameObject("SpeedReducer") { tag = "SpeedReducer" };
        // A 100 by 100 trigger keeps Poe slowed; the red death comes between 1.4 and 1.6 s.
        LevelScene.Box(reducer, 100f, 100f, true);
        reducer.transform.position = poe.transform.position;
        Engine.Run(1.4f);
        Assert.False(redDeath.IsRedDeadActive);
        Engine.Run(0.2f);
        Assert.True(redDeath.IsRedDeadActive);
    }

    [Fact]
    public void MineKillsPoeAndTheLevelLoadsAgain()
    {
        Level(1);
        // Reset so the time saved after death shows the music's progress, above 3 s.
        PlayerPrefs.SetFloat("MusicTime", 0f);
        // Set in memory only; the stats file later shows it was saved on death.
        PlayerStatsManager.Instance.playerStats.inkCounter = 2;
        var loaded = new System.Collections.Generic.List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        Vector3 place = poe.transform.position;
        Touch(PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.minePrefab, place).transform.GetChild(0).gameObject);

        Assert.False(poe.activeSelf);
        Assert.False(GameManager.Instance.IsGameActive);
        GameObject death = GameObject.Find("DeathPoe(Clone)");
        // The death body sits up to 0.2 right of where Poe was hit.
        Assert.InRange(death.transform.position.x, place.x, place.x + 0.2f);
        Assert.NotNull(GameObject.Find("MineExplosion(Clone)"));
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "PoeDeath");
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "MineBlast");

        // 1.05 s after death: fade on, music time and stats saved, sound muted, no Pause object
        // and no reload yet; 0.8 s more reloads LevelParis.
        Engine.Run(1.05f);
        Assert.Null(GameObject.Find("Pause"));
        Assert.True(GameObject.Find("BlackFadeOut").GetComponent<Animator>().enabled);
        Assert.True(PlayerPrefs.GetFloat("MusicTime") > 3f);
        Assert.Equal(2, Load<_PlayerStats>("/PlayerStats.json").inkCounter);
        Assert.Same(SoundManager.Instance.mutedVolumeSnapshot, SoundManager.Instance.mainAudioMixer.currentSnapshot);
        Assert.Empty(loaded);
        Engine.Run(0.8f);
        Assert.Equal(new[] { "LevelParis" }, loaded);
        // The reloaded scene is built by hand, and the word shown matches the saved one.
        LevelScene.Build();
        Engine.Step();
        Assert.Equal(WordManager.Instance.textWordToComplete.text, PlayerStatsManager.Instance.WordPickedUpByPlayer);
    }

    [Theory]
    [InlineData("RedDead", true)]
    [InlineData("BossTrap", true)]
    [InlineData("Building", false)]
    public void RedDeathTrapsAndBuildingsKillPoe(string tag, bool trigger)
    {
        Level();
        GameObject killer = new GameObject("Killer") { tag = tag };
        // RedDead and BossTrap kill as triggers, Building as a solid box.
        LevelScene.Box(killer, 1f, 1f, trigger);
        Touch(killer);
        Assert.False(poe.activeSelf);
        Assert.False(GameManager.Instance.IsGameActive);
    }

    [Fact]
    public void PauseStopsTimeAndSoundsAndResumeBringsThemBack()
    {
        Level();
        PauseManager pause = Object.FindObjectOfType<PauseManager>();
        poe.GetComponent<AudioSource>().clip = controller.poeUpSound;
        poe.GetComponent<AudioSource>().Play();
        // A scale other than 1 proves that resume restores the saved value.
        Time.timeScale = 1.3f;
        pause.PauseGame();
        Assert.Equal(0f, Time.timeScale);
        Assert.False(poe.GetComponent<AudioSource>().isPlaying);
        Assert.False(SoundManager.Instance.GetMusicAudioSource().isPlaying);
        Vector3 position = poe.transform.position;
        // With time stopped, a second of running leaves Poe in place.
        Engine.Run(1f);
        Assert.Equal(position, poe.transform.position);

        pause.ResumeGame();
        Assert.Equal(1.3f, Time.timeScale);
        Assert.True(SoundManager.Instance.GetMusicAudioSource().isPlaying);
        // GameManager.PauseGame stops time as well.
        GameManager.Instance.PauseGame();
        Assert.Equal(0f, Time.timeScale);
    }

    [Theory]
    [InlineData("TOWER", true)]
    [InlineData("TOW_ _ ", false)]
    public void EndWallEndsTheLevelAndLoadsTheScore(string collected, bool won)
    {
        Level(setup: c => Aloft(c));
        // The full word wins; one with open slots does not.
        PlayerStatsManager.Instance.WordPickedUpByPlayer = collected;
        GameObject wall = PoolManager.Instance.GetObjectFromPool(ItemsPoolManager.Instance.levelEndWallPrefab, poe.transform.position + new Vector3(3f, 0f, 0f));
        Engine.Step();
        Touch(wall);

        Assert.True(GameManager.Instance.IsLevelGenerationEnded);
        Assert.False(poe.GetComponent<Collider2D>().enabled);
        Assert.True(GameObject.Find("WhiteFadeOut").GetComponent<Animator>().enabled);
        AudioSource persistent = MenusMusicManager.Instance.menusButtonsAudioSource;
        // Victory plays on the menus buttons source only for the full word.
        Assert.Equal(won, persistent.isPlaying && persistent.clip.name == "Victory");
        // Play stays active 0.2 s after the touch and stops by 0.3 s; the camera then stops, and
        // the score scene replaces LevelParis between 1.5 and 1.7 s.
        Engine.Run(0.2f);
        Assert.True(GameManager.Instance.IsGameActive);
        Engine.Run(0.1f);
        Assert.False(GameManager.Instance.IsGameActive);
        Engine.Step();
        Assert.Equal(Vector2.zero, Camera.main.GetComponent<Rigidbody2D>().velocity);
        Engine.Run(1.2f);
        Assert.Equal("LevelParis", SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal("ScoreLevel", SceneManager.GetActiveScene().name);
    }
}
