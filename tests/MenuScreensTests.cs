/*
 * Checks the achievements, Dupin report, background animation and laudano screens against player
 * stats prepared by FirstStart. Each test builds a screen with Make and wires in plain GameObjects
 * and Text labels as its UI fields. Engine.Step then lets the screen read
 * PlayerStatsManager.Instance. The asserts read back icon visibility, label text, animator flags,
 * log lines and timed deactivation driven by Engine.Run.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuScreensTests : Host
{
    /// <summary>
    /// Builds a bare Text on a new GameObject so a screen field has a label to write into; the
    /// label name only helps tell them apart.
    /// </summary>
    private static Text Label(string name)
    {
        return new GameObject(name).AddComponent<Text>();
    }

    [Fact]
    public void AchievementsScreenShowsHeldIconsAndCounters()
    {
        // FirstStart must run before the stats are edited, so the edits below overwrite the
        // defaults instead of being replaced by them.
        FirstStart();
        _PlayerStats stats = PlayerStatsManager.Instance.playerStats;
        stats.achievemenents[2] = true;
        stats.laudanoCounter = 20;
        stats.fishesCounter = 7;
        stats.inkCounter = 5;
        // Ten plain objects each for the held and locked icons, so the icon at index 2 is the only
        // one expected to flip.
        AchievementsManager screen = Make<AchievementsManager>("Achievements", a =>
        {
            a.achievementsIcons = Objects("Icon", 10);
            a.lockedAchievementsIcons = Objects("Locked", 10);
            a.textLaudanoCounter = Label("L1");
            a.textLaudanoCounter2 = Label("L2");
            a.textFishCounter = Label("F1");
            a.textFishCounter2 = Label("F2");
            a.textInkCounter = Label("I1");
            a.textInkCounter2 = Label("I2");
        });
        // The screen fills its icons and labels on its first step, so nothing is checked before
        // this.
        Engine.Step();
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i == 2), screen.achievementsIcons.Select(i => i.activeSelf));
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i != 2), screen.lockedAchievementsIcons.Select(i => i.activeSelf));
        // Each counter has a short goal and a long goal, and the first label of a pair never goes
        // past its goal: laudano 20 shows 15/15 and 20/35, fish 7 shows 7/15 and 7/50, and ink 5
        // shows 5/5 and 5/15.
        Assert.Equal(new[] { "15/15", "20/35", "7/15", "7/50", "5/5", "5/15" },
            new[] { screen.textLaudanoCounter, screen.textLaudanoCounter2, screen.textFishCounter, screen.textFishCounter2, screen.textInkCounter, screen.textInkCounter2 }.Select(t => t.text));
    }

    [Fact]
    public void DupinScreenOpensUnlockedReportsAndSendsTheFeatherEventOnce()
    {
        FirstStart();
        MakeSoundManager();
        MenusMusicManager music = MenuMusic();
        Engine.Step();
        // The music starts again below when the Dupin screen starts, which is only visible if it
        // is stopped first.
        music.StopMusic();
        PlayerStatsManager.Instance.playerStats.dupinReports[8] = true;
        GameObject[] buttons = Objects("Button", 9);
        foreach (GameObject button in buttons)
            button.AddComponent<Button>();
        DupinManager screen = Make<DupinManager>("Dupin", d =>
        {
            // Each unlocked icon sits under its button's transform, so one index ties an icon to
            // the button it belongs to.
            d.dupinIcons = buttons.Select(b => Objects("Icon", 1, b.transform)[0]).ToArray();
            d.lockedDupinIcons = Objects("Locked", 9);
            d.panelDupin = new GameObject("Panel");
            d.panelDupin.AddComponent<Animator>();
            d.panelDupin.SetActive(false);
            d.dupinImages = Objects("Image", 9);
            d.textTitleDupinReport = Label("Title");
            d.textDupinReport = Label("Text");
        });
        Assert.False(music.menusMusicAudioSource.isPlaying);
        Engine.Step();
        Assert.True(music.menusMusicAudioSource.isPlaying);
        // Report 0 is unlocked by FirstStart and report 8 by this test, so only these two show and
        // only their buttons are enabled.
        Assert.Equal(Enumerable.Range(0, 9).Select(i => i == 0 || i == 8), screen.dupinIcons.Select(i => i.activeSelf));
        Assert.Equal(Enumerable.Range(0, 9).Select(i => i != 0 && i != 8), screen.lockedDupinIcons.Select(i => i.activeSelf));
        Assert.Equal(Enumerable.Range(0, 9).Select(i => i == 0 || i == 8), buttons.Select(b => b.GetComponent<Button>().enabled));

        screen.ShowDupinReportPanel(8);
        // The second open of the same report must not send the analytics event again, which the
        // single-log assert below checks.
        screen.ShowDupinReportPanel(8);
        Assert.True(screen.panelDupin.activeSelf);
        Assert.Equal("The feather", screen.textTitleDupinReport.text);
        Assert.Equal("A report on the feather.", screen.textDupinReport.text);
        Assert.Equal(Enumerable.Range(0, 9).Select(i => i == 8), screen.dupinImages.Select(i => i.activeSelf));
        Assert.Single(log.ToString().Split('\n'), l => l.StartsWith("Analytics DupinFeather: Readed=True"));

        screen.HideDupinPanel();
        // Hiding only sets the Out flag at first; the panel is switched off about a second later.
        Assert.True(screen.panelDupin.GetComponent<Animator>().GetBool("Out"));
        Engine.Run(1.05f);
        Assert.False(screen.panelDupin.activeSelf);
    }

    [Fact]
    public void BackgroundItemsAppearWhileTheGameIsActiveAndTurnThemselvesOff()
    {
        // GameManager is disabled so that IsGameActive stays at whatever the test sets it to.
        GameManager game = Make<GameManager>("GameManager", g => g.enabled = false);
        RandomAnimationsManager random = Make<RandomAnimationsManager>("Random", r =>
        {
            r.animationItems = Objects("Item", 3);
            foreach (GameObject item in r.animationItems)
            {
                item.AddComponent<Animator>();
                item.AddComponent<AutoOffItem>();
                item.SetActive(false);
            }
        });
        // While the game is not active, seven seconds pass without any item appearing.
        Engine.Run(7f);
        Assert.DoesNotContain(random.animationItems, i => i.activeSelf);

        game.IsGameActive = true;
        int shown = 0;
        // Counts only the frames where the items go from all hidden to at least one shown, so an
        // item that stays visible for many frames counts once.
        for (int frame = 0; frame < 1000; frame++)
        {
            bool before = random.animationItems.Any(i => i.activeSelf);
            Engine.Step();
            if (!before && random.animationItems.Any(i => i.activeSelf))
                shown++;
        }
        // Over 1000 frames the random spawner is expected to show an item between 3 and 10 times.
        Assert.InRange(shown, 3, 10);

        // Each reuse runs its animation length again before it goes off.
        GameObject item = new GameObject("Effect");
        item.AddComponent<Animator>();
        item.AddComponent<AutoOffItem>();
        // A fresh AutoOffItem turns itself off once its animation length, about a second, has run.
        Engine.Run(1.05f);
        Assert.False(item.activeSelf);
        item.SetActive(true);
        Engine.Run(0.9f);
        Assert.True(item.activeSelf);
        Engine.Run(0.2f);
        Assert.False(item.activeSelf);
    }

    [Fact]
    public void LaudanoControllerColoursAcceptedLettersForElevenSeconds()
    {
        FirstStart();
        // GameManager is disabled so its IsLaudanoActive flag is changed only by the laudano
        // controller.
        GameManager game = Make<GameManager>("GameManager", g => g.enabled = false);
        WordManager word = Make<WordManager>("WordManager", w => w.textWordToComplete = Label("Word"));
        TextMesh[] letters = new[] { "T", "Z" }.Select(t =>
        {
            // Letters are found by the Letter tag, so both meshes must carry it to be recoloured.
            var letter = new GameObject("Letter") { tag = "Letter" };
            TextMesh mesh = letter.AddComponent<TextMesh>();
            mesh.text = t;
            return mesh;
        }).ToArray();
        LaudanoController laudano = Make<LaudanoController>("Laudano");
        Engine.Step();

        laudano.ActivateLaudano();
        // A second activation during the effect must not stack or extend it, which the 11-second
        // timing below checks.
        laudano.ActivateLaudano();
        Assert.True(game.IsLaudanoActive);
        // T is accepted and turns green, while Z stays white; the word label reveals the accepted
        // T and keeps one blank for each other letter.
        Assert.Equal(Color.green, letters[0].color);
        Assert.Equal(Color.white, letters[1].color);
        Assert.Equal("T_ _ _ _ ", word.textWordToComplete.text);
        // The effect lasts eleven seconds: still active at 10.9, off by 11.1, with letter colours
        // set back to white.
        Engine.Run(10.9f);
        Assert.True(game.IsLaudanoActive);
        Engine.Run(0.2f);
        Assert.False(game.IsLaudanoActive);
        Assert.Equal(Color.white, letters[0].color);
    }
}
