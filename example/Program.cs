using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The host's part: the engine would load the LevelParis scene and call its scripts. This builds
/// the scene's objects, runs the frames with the mouse pressed in a fixed rhythm so that Poe
/// flies, and prints what the level did.
/// </summary>
public static class Program
{
    private const float MaxSeconds = 90f;

    public static void Main()
    {
        LevelScene.BuildPersistentManagers();
        PlayerStatsManager.Instance.CurrentChapter = 0;
        PlayerStatsManager.Instance.CurrentLevelOfChapter = 0;
        PlayerStatsManager.Instance.IndexOfCurrentPhrase = 0;

        var loaded = new List<string>();
        SceneManager.sceneLoaded += (scene, mode) => loaded.Add(scene.name);
        SceneManager.LoadScene("LevelParis");
        Engine.Step();
        LevelScene.Build();
        WordManager wordManager = WordManager.Instance;
        LevelItemsGenerator generator = LevelItemsGenerator.Instance;

        float elapsed = 0f;
        while (loaded.Count == 1 && elapsed < MaxSeconds)
        {
            // From the end of the 3 s countdown (frame 152), in a cycle of 103 frames: released 13, held 26,
            // released 26, held 25, released 13, so that Poe rises and falls about his height.
            int phase = (((int)Math.Round(elapsed / Time.fixedDeltaTime) - 152) % 103 + 103) % 103;
            Input.SetMouseButton(0, (phase >= 13 && phase < 39) || (phase >= 65 && phase < 90));
            Engine.Step();
            elapsed += Time.fixedDeltaTime;
        }

        _PlayerStats stats = PlayerStatsManager.Instance.playerStats;
        Console.WriteLine();
        Console.WriteLine("Word:             " + wordManager.Word);
        Console.WriteLine("Slots shown:      " + wordManager.textWordToComplete.text);
        Console.WriteLine("Letters placed:   " + string.Join(" ", generator.levelLettersList));
        Console.WriteLine("Items placed:     " + string.Join(" ", generator.itemsList));
        Console.WriteLine("Picked up:        word \"" + PlayerStatsManager.Instance.WordPickedUpByPlayer + "\", laudano "
            + stats.laudanoCounter + ", ink " + stats.inkCounter + ", fish " + stats.fishesCounter);
        Console.WriteLine("Game time played: " + elapsed.ToString("F1") + " s");
        Console.WriteLine("Led to scene:     " + (loaded.Count > 1 ? loaded[1] : "(none: time is up)"));
    }
}
