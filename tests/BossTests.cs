/*
 * Plays each boss level in its scene and checks when the boss attacks, where its traps land, when
 * its fish come, and what the end wall does. Boss builds the scene and fills the controller's
 * public fields through reflection, by type and name. Play then steps the level frame by frame and
 * fills the shared lists waves and placed, and also records the wall's first appearance.
 * TrapsByWave groups the placed traps under the wave that produced them, and each boss test checks
 * its own pattern over those groups. AssertStart and AssertTimelineAndWall hold the checks that
 * every boss shares.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// A boss scene: what every level holds, the boss pools, the fish generator, the boss controller
/// with its prefabs, lanes and effects, the BossAnimator, the Wall and the end wall prefab.
/// </summary>
public class BossTests : Host
{
    private GameObject poe;
    private Animator bossAnimator;
    private GameObject bossFish;
    private Transform camera;
    /// <summary>
    /// One entry is added each time a trap appears or is placed again, with its time, world
    /// position, and the lane at its height that is nearest in x.
    /// </summary>
    private readonly List<(float time, GameObject trap, Vector3 position, Transform lane)> placed = new List<(float, GameObject, Vector3, Transform)>();
    private readonly List<float> waves = new List<float>();
    /// <summary>
    /// wallTime stays 0 until the end wall clone is first found. wallAhead is its lead in x over
    /// Poe at that moment.
    /// </summary>
    private float wallTime, wallAhead;

    private T Boss<T>(int chapter, Action<T> setup, bool withPoe = true) where T : MonoBehaviour
    {
        LevelScene.BuildPersistentManagers();
        PlayerStatsManager.Instance.CurrentChapter = chapter;
        PlayerStatsManager.Instance.CurrentLevelOfChapter = 4;
        // The scene loads after the managers exist and the chapter and level are set. The step
        // lets the load finish before BuildFlight adds the flight objects.
        SceneManager.LoadScene("Boss" + chapter);
        Engine.Step();
        LevelScene.BuildFlight();
        poe = GameObject.Find("Poe");
        poe.transform.position = new Vector3(-4f, 200f, 0f);
        if (!withPoe)
            UnityEngine.Object.Destroy(poe);
        camera = Camera.main.transform;
        // "Wall" and "Buildings" are plain objects that EndWallEndsTheBossLevel expects the level
        // end to remove.
        new GameObject("Wall");
        new GameObject("Buildings");
        bossAnimator = new GameObject("Boss") { tag = "BossAnimator" }.AddComponent<Animator>();

        GameObject wall = LevelScene.Inactive("EndLevelBoss", "Untagged");
        LevelScene.Box(wall, 1f, 40f, true);
        EndLevelBoss end = wall.AddComponent<EndLevelBoss>();
        end.bossHeartAnimator = new GameObject("Heart").AddComponent<Animator>();
        end.endLevelWin = Sound("BossWin");
        end.endLevelDeathSound = Sound("BossDeath");
        bossFish = LevelScene.Item("BossFish", "Fish", true);
        FishSettings fishSettings = bossFish.transform.GetChild(0).gameObject.AddComponent<FishSettings>();
        // The collider child carries FishSettings and points parentGO back to the root, which is
        // why the fish test hides fish through transform.parent.
        fishSettings.parentGO = bossFish;
        fishSettings.isFishBoss = true;
        fishSettings.itemSound = Sound("Fish");
        Make<ItemsPoolManagerForBosses>("ItemsPoolManagerForBosses", p =>
        {
            p.pickupObjectPrefab = LevelScene.Effect("BossPickup");
            p.pickupObjectPrefab.AddComponent<AutoOffItem>();
            p.levelEndWallPrefab = wall;
            p.deathPoePrefab = LevelScene.Effect("DeathPoe");
            p.deathPoePrefab.AddComponent<PoeDeath>();
            p.fishPrefab = bossFish;
        });
        // The generator is a child of the camera at local position (10, 4), so it moves with the
        // view.
        Make<FishGeneratorForBosses>("FishGenerator", f => f.fishPrefab = bossFish, camera).transform.localPosition = new Vector3(10f, 4f, 0f);
        T boss = Make<T>("BossController", b =>
        {
            // Fields are filled by type and name. Animator fields get the shared boss Animator,
            // Sound fields get a sound named after the field, and Sound[] fields get six numbered
            // sounds. Transform fields become lanes, GameObject fields with Prefab in the name
            // become traps (moving traps for Annabel), and any other GameObject becomes an
            // inactive object.
            foreach (var field in typeof(T).GetFields())
            {
                if (field.FieldType == typeof(Animator))
                    field.SetValue(b, bossAnimator);
                else if (field.FieldType == typeof(Sound))
                    field.SetValue(b, Sound(field.Name));
                else if (field.FieldType == typeof(Sound[]))
                    field.SetValue(b, Enumerable.Range(0, 6).Select(i => Sound(field.Name + i)).ToArray());
                else if (field.FieldType == typeof(Transform))
                    field.SetValue(b, Lane(field.Name));
                else if (field.FieldType == typeof(GameObject) && field.Name.Contains("Prefab"))
                    field.SetValue(b, Trap(field.Name, typeof(T) == typeof(AnnabelController)));
                else if (field.FieldType == typeof(GameObject))
                    field.SetValue(b, LevelScene.Inactive(field.Name, "Untagged"));
            }
            // setup runs last so a test's settings replace the ones filled in by reflection.
            setup(b);
        });
        return boss;
    }

    private Transform Lane(string name)
    {
        // A lane's height comes from its name: 3 for Top, -3 for Bottom, otherwise 0. Its x is 14
        // when the name ends in 2Position, otherwise 10. Both values are local to the camera, so a
        // Top name ending in 2Position sits at (14, 3).
        float y = name.Contains("Top") ? 3f : name.Contains("Bottom") ? -3f : 0f;
        float x = name.EndsWith("2Position") ? 14f : 10f;
        GameObject lane = LevelScene.Inactive(name, "Untagged", camera, true);
        lane.transform.localPosition = new Vector3(x, y, 0f);
        return lane.transform;
    }

    private static GameObject Trap(string name, bool moving)
    {
        // The BossTrap tag is what Play searches for. A moving trap gets a zero-gravity
        // Rigidbody2D and PuasAnnabel.
        GameObject trap = LevelScene.Inactive(name, "BossTrap");
        LevelScene.Box(trap, 1f, 1f, true);
        trap.AddComponent<BossItemSkill>();
        if (moving)
        {
            trap.AddComponent<Rigidbody2D>().gravityScale = 0f;
            trap.AddComponent<PuasAnnabel>();
        }
        return trap;
    }

    /// <summary>
    /// Runs the level frame by frame, noting each wave's start and each trap placed, with its
    /// offset from the nearest lane.
    /// </summary>
    private void Play(float seconds, Action eachFrame = null)
    {
        // Lanes are the camera's direct children whose names end in Position.
        var lanes = camera.Cast<Transform>().Where(t => t.name.EndsWith("Position")).ToList();
        var seen = new Dictionary<GameObject, Vector3>();
        for (int frame = 0; frame < seconds / Time.fixedDeltaTime; frame++)
        {
            Engine.Step();
            // A wave starts with its skill sound.
            if (SoundManager.Instance.fxAudioSources.Any(a => a.isPlaying && a.time <= Time.fixedDeltaTime && IsSkillSound(a.clip.name)))
                waves.Add(Time.time);
            foreach (GameObject trap in GameObject.FindGameObjectsWithTag("BossTrap"))
            {
                Vector3 position = trap.transform.position;
                // A trap counts as newly placed when it is unseen, has moved more than 1 in x, or
                // has changed height. A spike that moves a little each frame is therefore not
                // counted again.
                if (!seen.TryGetValue(trap, out Vector3 last) || Math.Abs(last.x - position.x) > 1f || last.y != position.y)
                {
                    // A lane is matched only at exactly the trap's height. First throws when no
                    // lane has that height.
                    Transform lane = lanes.Where(l => l.position.y == position.y).OrderBy(l => Math.Abs(l.position.x - position.x)).First();
                    placed.Add((Time.time, trap, position, lane));
                }
                seen[trap] = position;
            }
            GameObject wall = GameObject.Find("EndLevelBoss(Clone)");
            if (wall != null && wallTime == 0f)
            {
                wallTime = Time.time;
                wallAhead = wall.transform.position.x - poe.transform.position.x;
            }
            // Traps that have been switched off are forgotten, so their reuse from the pool counts
            // as a new placement.
            foreach (GameObject gone in seen.Keys.Where(t => !t.activeSelf).ToList())
                seen.Remove(gone);
            eachFrame?.Invoke();
        }
    }

    private static bool IsSkillSound(string name)
    {
        return name.StartsWith("phase") || name.EndsWith("SkillSound") || name.StartsWith("soundsScream");
    }

    /// <summary>
    /// A trap belongs to the last wave that started at least the boss's shortest spawn delay
    /// before it.
    /// </summary>
    private List<List<(float time, GameObject trap, Vector3 position, Transform lane)>> TrapsByWave(float delay)
    {
        // Each trap goes to the latest wave whose start is no later than its time minus delay plus
        // 0.05. With waves at 5 and 15 and a delay of 1.25, a trap at 6.3 gives 5.1 and belongs to
        // the wave at 5. Last throws for a trap placed earlier than that after the first wave.
        // Each group is sorted by x.
        return waves.Select(start => placed.Where(p => waves.Last(w => w <= p.time - delay + 0.05f) == start).OrderBy(p => p.position.x).ToList()).ToList();
    }

    private void AssertTimelineAndWall(GameObject redScreen, string skill = "PrimarySkill")
    {
        // Three to seven waves must fall between 2 and 34 s, with at least one before 11 s, one
        // between 11 and 24.5 s, and one after 24.5 s.
        Assert.InRange(waves.Count, 3, 7);
        Assert.All(waves, w => Assert.InRange(w, 2f, 34f));
        Assert.Contains(waves, w => w < 11f);
        Assert.Contains(waves, w => w > 11f && w < 24.5f);
        Assert.Contains(waves, w => w > 24.5f);
        Assert.False(redScreen.activeSelf);
        Assert.False(bossAnimator.GetBool(skill));
        // The end wall must appear between 33.9 and 34.2 s, 7.4 to 7.5 units ahead of Poe, with
        // the red screen and the skill flag both off.
        Assert.InRange(wallTime, 33.9f, 34.2f);
        Assert.InRange(wallAhead, 7.4f, 7.5f);
    }

    private void AssertStart()
    {
        Engine.Step();
        // startSound plays on the first step, and soundStandardAnimation starts between 1.9 and
        // 2.1 s after it.
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "startSound");
        Engine.Run(1.9f);
        Assert.DoesNotContain(SoundManager.Instance.fxAudioSources, s => s.clip != null && s.clip.name == "soundStandardAnimation");
        Engine.Run(0.2f);
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "soundStandardAnimation");
    }

    private static OrangutanController.MinMaxValues[] Counts(int min1, int max1, int min2, int max2, int min3, int max3)
    {
        // One min/max pair of trap counts for each of the three parts, in order.
        return new[]
        {
            new OrangutanController.MinMaxValues { minValue = min1, maxValue = max1 },
            new OrangutanController.MinMaxValues { minValue = min2, maxValue = max2 },
            new OrangutanController.MinMaxValues { minValue = min3, maxValue = max3 }
        };
    }

    [Fact]
    public void OrangutanFiresRowsOnOneLaneAndRepeatsThemOnTheOther()
    {
        OrangutanController boss = Boss<OrangutanController>(0, b =>
        {
            b.trapsByPartOfLevel = Counts(1, 2, 2, 3, 3, 3);
            // With repeats always on, every row is copied to a second lane.
            b.repeatProbabilityByPartOfLevel = new[] { 100, 100, 100 };
        });
        AssertStart();
        bool skillSeen = false;
        Play(33f, () => skillSeen |= boss.screenRedEffect.activeSelf && bossAnimator.GetBool("PrimarySkill"));
        Assert.True(skillSeen);
        AssertTimelineAndWall(boss.screenRedEffect);
        foreach (var wave in TrapsByWave(1.25f))
        {
            var lanes = wave.GroupBy(p => p.lane).ToList();
            Assert.Equal(2, lanes.Count);
            int count = lanes[0].Count();
            Assert.Equal(count, lanes[1].Count());
            Assert.InRange(count, 1, 3);
            float start = wave[0].position.x;
            // Rows are spaced distanceToSpwanNextBossSkill apart, and the copy carries on from the
            // row's end. With two traps and spacing d, the first lane holds 0 and d and the second
            // holds 2d and 3d, measured from the first trap. Rounding to two places absorbs float
            // error.
            Assert.Equal(Enumerable.Range(0, count).Select(i => boss.distanceToSpwanNextBossSkill * i), lanes[0].Select(p => (float)Math.Round(p.position.x - start, 2)));
            Assert.Equal(Enumerable.Range(count, count).Select(i => boss.distanceToSpwanNextBossSkill * i), lanes[1].Select(p => (float)Math.Round(p.position.x - start, 2)));
        }
    }

    [Fact]
    public void AutomataSecondSkillInvertsPoesGravity()
    {
        AutomataController boss = Boss<AutomataController>(1, b =>
        {
            b.trapsByPartOfLevel = new[] { new AutomataController.MinMaxValues { minValue = 2, maxValue = 2 }, new AutomataController.MinMaxValues { minValue = 1, maxValue = 1 }, new AutomataController.MinMaxValues { minValue = 3, maxValue = 3 } };
            // The second skill always fires, and it must invert Poe's gravity. Counts of 2, 1 and
            // 3 must produce waves of two and three traps, each on a single lane.
            b.secondSkillProbabilityByPartOfLevel = new[] { 100, 100, 100 };
        });
        AssertStart();
        bool inverted = false, secondSkill = false;
        Play(33f, () =>
        {
            inverted |= poe.GetComponent<PoeController>().IsInvertedSpeedActive;
            secondSkill |= bossAnimator.GetBool("SecondarySkill") && SoundManager.Instance.fxAudioSources.Any(s => s.isPlaying && s.clip.name == "secondSkillSound");
        });
        Assert.True(inverted);
        Assert.True(secondSkill);
        AssertTimelineAndWall(boss.screenRedEffect, "SecondarySkill");
        var byWave = TrapsByWave(1f);
        Assert.All(byWave, wave => Assert.Single(wave.GroupBy(p => p.lane)));
        Assert.Contains(byWave, wave => wave.Count == 2);
        Assert.Contains(byWave, wave => wave.Count == 3);
    }

    [Fact]
    public void AnnabelWarnsOnTheLanesThenHerSpikesMove()
    {
        AnnabelController boss = Boss<AnnabelController>(2, b =>
        {
            // The settings turn off repeats in part one and keep the second skill only for part
            // three. Every wave with traps must hold two spikes on different lanes.
            b.repeatProbabilityByPartOfLevel = new[] { 0, 100, 100 };
            b.secondSkillProbabilityByPartOfLevel = new[] { 0, 0, 100 };
        });
        AssertStart();
        var warned = new HashSet<GameObject>();
        bool inverted = false;
        Play(33f, () =>
        {
            foreach (GameObject warning in new[] { boss.puasTopScreenEfect, boss.puasMiddleScreenEfect, boss.puasBottomScreenEfect })
                if (warning.activeSelf)
                    warned.Add(warning);
            inverted |= poe.GetComponent<PoeController>().IsInvertedSpeedActive;
        });
        AssertTimelineAndWall(boss.screenRedEffect);
        Assert.NotEmpty(warned);
        Assert.True(inverted);
        foreach (var wave in TrapsByWave(1f).Where(w => w.Count > 0))
        {
            Assert.Equal(2, wave.Count);
            Assert.NotSame(wave[0].lane, wave[1].lane);
        }
        GameObject spike = placed.Last().trap;
        float x = spike.transform.position.x;
        Engine.Run(0.5f);
        // The last spike placed must move 1.9 to 2.1 units in half a second.
        Assert.InRange(spike.transform.position.x - x, 1.9f, 2.1f);
    }

    [Fact]
    public void BestiaPlacesEachWaveOnDistinctLanes()
    {
        BestiaController boss = Boss<BestiaController>(3, b =>
            b.trapsByPartOfLevel = new[] { new BestiaController.MinMaxValues { minValue = 6, maxValue = 6 }, new BestiaController.MinMaxValues { minValue = 4, maxValue = 5 }, new BestiaController.MinMaxValues { minValue = 2, maxValue = 3 } });
        AssertStart();
        Play(33f);
        AssertTimelineAndWall(boss.screenRedEffect);
        var byWave = TrapsByWave(2f);
        // The first part's six traps must fill six distinct lanes, and no wave may reuse a lane.
        Assert.Equal(6, byWave[0].Select(p => p.lane).Distinct().Count());
        Assert.All(byWave, wave => Assert.Equal(wave.Count, wave.Select(p => p.lane).Distinct().Count()));
        Assert.All(byWave, wave => Assert.InRange(wave.Count, 2, 6));
    }

    [Fact]
    public void TemplarioStrikesWithLightningAndSpikesOnTwoLanes()
    {
        TemplarioController boss = Boss<TemplarioController>(4, b =>
        {
            b.repeatProbabilityByPartOfLevel = new[] { 100, 100, 100 };
            b.secondSkillProbabilityByPartOfLevel = new[] { 0, 100, 100 };
            // The lightning collider gets the ToxicBubble tag, a box, and a place under the
            // camera, so it travels with the view.
            b.rayoCollider.tag = "ToxicBubble";
            LevelScene.Box(b.rayoCollider, 20f, 1000f, true);
            b.rayoCollider.transform.SetParent(camera, false);
        });
        AssertStart();
        bool lightning = false, warned = false, inverted = false;
        Play(33f, () =>
        {
            lightning |= boss.rayoCollider.activeSelf;
            warned |= boss.puasTopScreenEfect.activeSelf || boss.puasMiddleScreenEfect.activeSelf || boss.puasBottomScreenEfect.activeSelf;
            inverted |= poe.GetComponent<PoeController>().IsInvertedSpeedActive;
        });
        AssertTimelineAndWall(boss.screenRedEffect);
        Assert.True(lightning && warned && inverted);
        Assert.False(boss.rayoCollider.activeSelf);
        // Part one's two attacks place two spikes each; they may overlap, so the lanes are checked
        // for the later parts' attacks.
        Assert.Equal(4, placed.Count(p => p.time < 11f));
        // TrapsByWave returns one group per wave in the same order as waves, so index i pairs each
        // group with its start time.
        Assert.All(TrapsByWave(1.45f).Where((wave, i) => waves[i] > 11f), wave =>
        {
            Assert.Equal(2, wave.Count);
            Assert.NotSame(wave[0].lane, wave[1].lane);
        });
    }

    [Fact]
    public void BossWithoutPoeTurnsItselfOff()
    {
        BestiaController boss = Boss<BestiaController>(3, b => { }, false);
        Engine.Step();
        // With no Poe, one step is enough for the controller to disable itself.
        Assert.False(boss.enabled);
    }

    [Fact]
    public void BossFishComeInTheirWindowsAndCount()
    {
        Boss<BestiaController>(3, b => { });
        PlayerStatsManager.Instance.fishesInLevel[3].fishesInLevel[4] = 1;
        // One fish is already counted. Every visible fish is switched off each frame, so each
        // arrival shows up as a single rise, and exactly two must come within their time windows
        // over 31 s.
        GameManager.Instance.startGameCountdown = 1;
        Engine.Step();
        var fishTimes = new List<float>();
        bool wasActive = false;
        for (int frame = 0; frame < 31f / Time.fixedDeltaTime; frame++)
        {
            Engine.Step();
            bool active = GameObject.FindGameObjectsWithTag("Fish").Any();
            if (active && !wasActive)
                fishTimes.Add(Time.time);
            wasActive = active;
            foreach (GameObject fish in GameObject.FindGameObjectsWithTag("Fish"))
                fish.transform.parent.gameObject.SetActive(false);
        }
        Assert.Equal(2, fishTimes.Count);
        Assert.InRange(fishTimes[0], 3f, 9.1f);
        Assert.InRange(fishTimes[1], 12f, 22.1f);

        // A fish placed on Poe is collected in one step, which raises the level's count to 2 and
        // spawns the pickup effect.
        GameObject caught = PoolManager.Instance.GetObjectFromPool(bossFish, poe.transform.position);
        caught.transform.GetChild(0).position = poe.transform.position;
        Engine.Step();
        Assert.False(caught.activeSelf);
        Assert.Equal(2, PlayerStatsManager.Instance.fishesInLevel[3].fishesInLevel[4]);
        Assert.NotNull(GameObject.Find("BossPickup(Clone)"));
    }

    [Theory]
    [InlineData(1, "Dialogues")]
    [InlineData(4, "ComicTheEnd")]
    public void EndWallEndsTheBossLevel(int chapter, string next)
    {
        Boss<BestiaController>(chapter, b => { });
        Engine.Run(3.2f);
        // The wall is taken from the pool ahead of Poe, then moved onto Poe to trigger the level
        // end.
        GameObject wall = PoolManager.Instance.GetObjectFromPool(ItemsPoolManagerForBosses.Instance.levelEndWallPrefab, poe.transform.position + new Vector3(3f, 0f, 0f));
        Engine.Step();
        wall.transform.position = poe.transform.position;
        Engine.Step();

        // The hit switches off Poe's collider, removes Wall, sets the end flags, stops the music,
        // and plays the win and death sounds.
        Assert.False(poe.GetComponent<Collider2D>().enabled);
        Assert.Null(GameObject.Find("Wall"));
        Assert.True(wall.GetComponent<EndLevelBoss>().bossHeartAnimator.GetBool("HeartEnd"));
        Assert.True(bossAnimator.GetBool("EndLevel"));
        Assert.False(SoundManager.Instance.GetMusicAudioSource().isPlaying);
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "BossWin");
        Assert.Contains(SoundManager.Instance.fxAudioSources, s => s.isPlaying && s.clip.name == "BossDeath");
        // The fade starts within 0.3 s, Buildings is gone and the game stops. The next scene loads
        // between 2.7 and 2.9 s after the hit: Dialogues after chapter 1 and ComicTheEnd after
        // chapter 4.
        Engine.Run(0.3f);
        Assert.True(GameObject.Find("WhiteFadeOut").GetComponent<Animator>().enabled);
        Assert.Null(GameObject.Find("Buildings"));
        Assert.False(GameManager.Instance.IsGameActive);
        Engine.Run(2.4f);
        Assert.Equal("Boss" + chapter, SceneManager.GetActiveScene().name);
        Engine.Run(0.2f);
        Assert.Equal(next, SceneManager.GetActiveScene().name);
    }
}
