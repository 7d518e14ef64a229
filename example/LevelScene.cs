/*
 * Builds in code the GameObjects of a level scene, with the hierarchy, tags, fields and colliders
 * that the game's scripts read. BuildPersistentManagers stands for what earlier scenes leave
 * behind. Build then calls BuildFlight for the parts every level shares, and adds the items, the
 * Red Death and the generators that take the item and building prefabs. Prefab objects stay
 * inactive, so none of their scripts run until a pool or generator copies them. Live objects go
 * through Make, which fills a component's fields before its object turns active.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;

/// <summary>
/// Builds the objects of a normal level scene (LevelParis) as the editor's scene would hold them:
/// named, tagged and wired as the scripts look them up. Prefabs are blank placeholders: inactive
/// objects with the components and colliders that the scripts use, and no art.
/// </summary>
public static class LevelScene
{
    /// <summary>
    /// The managers that the earlier scenes leave alive, with the save files made first.
    /// </summary>
    public static void BuildPersistentManagers()
    {
        // One Engine.Step runs the pending Start calls, so whatever DefaultDataGenerator does
        // there is done before PlayerStatsManager.Instance is read and before the music manager
        // exists.
        Make<DefaultDataGenerator>("DefaultDataGenerator");
        Engine.Step();
        PlayerStatsManager stats = PlayerStatsManager.Instance;
        // The menu music clip is 60 s of mono at 44100 Hz, which is 2,646,000 samples. The
        // buttons' AudioSource gets no clip here.
        Make<MenusMusicManager>("MenusMusicManager", m =>
        {
            m.menusMusicAudioSource = m.gameObject.AddComponent<AudioSource>();
            m.menusMusicAudioSource.clip = Clip("MenuMusic", 60f);
            m.menusButtonsAudioSource = m.gameObject.AddComponent<AudioSource>();
        });
    }

    public static void Build()
    {
        // BuildFlight has to come first. The next line reads
        // GameManager.Instance.textWordToComplete, the WordToComplete panel that BuildFlight gives
        // the GameManager, and the WordManager is handed that panel's Text.
        BuildFlight();
        Text wordText = GameManager.Instance.textWordToComplete.GetComponent<Text>();
        Make<WordManager>("WordManager", w => w.textWordToComplete = wordText);

        // The items, their effects and the end wall.
        GameObject letter = Item("Letter", "Letter", false);
        // The letter is built without a child, so its tag, body and trigger sit on the root, and
        // LetterSettings goes on the root too. Its TextMesh lives on an active child named Text.
        LetterSettings letterSettings = letter.AddComponent<LetterSettings>();
        letterSettings.textMesh = Inactive("Text", "Untagged", letter.transform, true).AddComponent<TextMesh>();
        letterSettings.itemSound = Sound("Letter");
        GameObject laudano = Item("Laudano", "Laudano", true);
        // With a child, GetChild(0) is the LaudanoItem holder that carries the tag, body and
        // collider. The settings go there, and parentGO is set to the root above it. Ink, fish and
        // mine follow the same pattern.
        laudano.transform.GetChild(0).gameObject.AddComponent<LaudanoSettings>().parentGO = laudano;
        GameObject ink = Item("Ink", "InkBottle", true);
        ink.transform.GetChild(0).gameObject.AddComponent<InkSettings>().parentGO = ink;
        GameObject fish = Item("Fish", "Fish", true);
        fish.transform.GetChild(0).gameObject.AddComponent<FishSettings>().parentGO = fish;
        fish.transform.GetChild(0).gameObject.AddComponent<FishPositioner>();
        GameObject mine = Item("Mine", "Mine", true);
        MineSettings mineSettings = mine.transform.GetChild(0).gameObject.AddComponent<MineSettings>();
        mineSettings.parentGO = mine;
        mineSettings.itemSound = Sound("MineMove");
        mineSettings.collisionSound = Sound("MineBlast");
        // The end wall keeps its untagged 1 by 40 trigger on the root and is only handed to the
        // pool manager as a prefab.
        GameObject wall = Inactive("EndLevelWall", "Untagged");
        Box(wall, 1f, 40f, true);
        wall.AddComponent<EndLevelWall>().victorySound = Sound("Victory");
        GameObject deathPoe = Effect("DeathPoe");
        deathPoe.AddComponent<PoeDeath>();

        Make<ItemsPoolManager>("ItemsPoolManager", p =>
        {
            // The three pickup and explosion effects are made here, and each gets an AutoOffItem
            // beside its Animator. The rest of the pool's prefabs are the ones built above.
            p.pickupLetterPrefab = Effect("PickupLetter");
            p.pickupLetterPrefab.AddComponent<AutoOffItem>();
            p.pickupItemPrefab = Effect("PickupItem");
            p.pickupItemPrefab.AddComponent<AutoOffItem>();
            p.mineExplosionPrefab = Effect("MineExplosion");
            p.mineExplosionPrefab.AddComponent<AutoOffItem>();
            p.levelEndWallPrefab = wall;
            p.deathPoePrefab = deathPoe;
            p.laudanoPrebab = laudano;
            p.minePrefab = mine;
            p.fishPrefab = fish;
            p.letterPrefab = letter;
            p.inkPrefab = ink;
        });

        // The Red Death, hidden until it appears.
        Make<RedDeadController>("RedDeadController", r =>
        {
            // Gravity 0 keeps the controller's body from falling when Physics2D steps.
            r.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0f;
            // RedDead starts inactive with a 1 by 3 trigger. Its idle child is active and its
            // scream child is not, so turning RedDead on shows the idle pose alone.
            r.redDead = Inactive("RedDead", "RedDead", r.transform);
            Box(r.redDead, 1f, 3f, true);
            r.redDeadIddle = Inactive("RedDeadIddle", "Untagged", r.redDead.transform, true);
            r.redDeadScream = Inactive("RedDeadScream", "Untagged", r.redDead.transform);
            r.redDeadFxSound = Sound("RedDead", 5f);
            r.screamFxSound1 = Sound("Scream1");
            r.screamFxSound2 = Sound("Scream2");
            r.redDeadAppearSound = Sound("RedDeadAppear");
        });

        Make<LevelItemsGenerator>("LevelItemsGenerator", g =>
        {
            g.letterPrefab = letter;
            g.laudanoPrefab = laudano;
            g.inkPrefab = ink;
            g.fishPrefab = fish;
            g.minePrefab = mine;
            g.cellsDistance = new float[] { 8, 12, 16 };
        });

        Make<LevelBuildingsGenerator>("LevelBuildingsGenerator", b =>
        {
            b.currentLevel = LevelBuildingsGenerator.Level.Paris;
            b.numberOfBuildingsByType = 3;
            b.poolSizeByBuilding = 8;
            float[] widths = { 2.15f, 4.45f, 3.3f };
            // Each pass makes one low, one medium and one high building of the same width. For i =
            // 1 these are LowBuilding1, MediumBuilding1 and HighBuilding1, all 4.45 wide and 1.5,
            // 2.5 and 3.5 high. Each list therefore ends with three prefabs, the count set in
            // numberOfBuildingsByType.
            for (int i = 0; i < widths.Length; i++)
            {
                b.lowBuildingsPrefabs.Add(Building("LowBuilding" + i, widths[i], 1.5f));
                b.mediumBuildingsPrefabs.Add(Building("MediumBuilding" + i, widths[i], 2.5f));
                b.highBuildingsPrefabs.Add(Building("HighBuilding" + i, widths[i], 3.5f));
            }
            b.trapPrefabs = new GameObject[3];
            for (int i = 0; i < 3; i++)
            {
                b.trapPrefabs[i] = Inactive("Trap" + i, "Building");
                // Spans the roof from just left of the building, so the Cleaner reaches it first.
                Box(b.trapPrefabs[i], 3f, 0.8f, false);
                // A trap has no child, so parentGO is the trap itself. Its 3 by 0.8 box is solid,
                // not a trigger, and with no offset it is centred on the object, unlike a
                // building's box.
                b.trapPrefabs[i].AddComponent<BuildingTrapSettings>().parentGO = b.trapPrefabs[i];
            }
            b.toxicItemPrefab = ToxicBubble();
        });

    }

    /// <summary>
    /// What every level scene holds, boss levels too: the scene's managers, the camera, Poe, the
    /// countdown and music, the pause and the fades.
    /// </summary>
    public static void BuildFlight()
    {
        var mixer = new AudioMixer();
        Make<SoundManager>("SoundManager", s =>
        {
            s.mainAudioMixer = mixer;
            // Both snapshots point at the one mixer that the SoundManager also holds.
            s.normalVolumeSnapshot = new AudioMixerSnapshot { name = "Normal", audioMixer = mixer };
            s.mutedVolumeSnapshot = new AudioMixerSnapshot { name = "Muted", audioMixer = mixer };
        });
        Make<GameSceneManager>("GameSceneManager");
        Make<PoolManager>("PoolManager");

        // The camera, with the Cleaner trigger behind it.
        GameObject camera = Inactive("Main Camera", "MainCamera");
        // The camera stays inactive until its Cleaner child is in place, so the camera's scripts
        // first run with that child already under it.
        camera.AddComponent<Camera>();
        camera.AddComponent<Rigidbody2D>().gravityScale = 0f;
        camera.AddComponent<CameraController>();
        GameObject cleaner = Inactive("Cleaner", "Cleaner", camera.transform);
        cleaner.SetActive(true);
        // The Cleaner sits 12 units left of the camera, with a trigger 1 wide and 40 high. It is
        // set active here but stays inactive in the hierarchy until the camera turns on.
        cleaner.transform.localPosition = new Vector3(-12f, 0f, 0f);
        Box(cleaner, 1f, 40f, true);
        camera.SetActive(true);

        // Poe, with his animators and effect objects.
        GameObject poe = Inactive("Poe", "Player");
        // Poe starts at (-4, 1) with a Rigidbody2D under default gravity and a solid 0.8 box,
        // tagged Player. He is only activated once every child and every PoeController field is
        // set.
        poe.transform.position = new Vector3(-4f, 1f, 0f);
        poe.AddComponent<Rigidbody2D>();
        Box(poe, 0.8f, 0.8f, false);
        poe.AddComponent<AudioSource>();
        PoeController controller = poe.AddComponent<PoeController>();
        // The two animator children are active, while the dizzy head, laudano, canvas and smoke
        // children start inactive.
        controller.poeAnimator = Inactive("PoeAnimation", "Untagged", poe.transform, true).AddComponent<Animator>();
        controller.poeContentAnimator = Inactive("PoeContent", "Untagged", poe.transform, true).AddComponent<Animator>();
        controller.dizzyHead = Inactive("DizzyHead", "Untagged", poe.transform);
        controller.greenLaudano = Inactive("GreenLaudano", "Untagged", poe.transform);
        controller.dizzyCanvas = Inactive("DizzyCanvas", "Untagged", poe.transform);
        controller.featherSmoke = Inactive("FeatherSmoke", "Untagged", poe.transform);
        controller.deathPoeSound = Sound("PoeDeath");
        // poeUpSound takes a bare AudioClip of 0.3 s, or 13,230 samples, not a Sound.
        controller.poeUpSound = Clip("PoeUp", 0.3f);
        poe.SetActive(true);

        // The panel is made inactive and is not activated in this method. The GameManager gets the
        // object, and Build later reads its Text.
        GameObject wordPanel = Inactive("WordToComplete", "Untagged");
        Text wordText = wordPanel.AddComponent<Text>();
        Make<GameplayMusicPlayer>("GameplayMusicPlayer", g => g.bossesSounds = new[] { Sound("LevelMusic", 90f) });
        Make<GameManager>("GameManager", g =>
        {
            g.textWordToComplete = wordPanel;
            // The countdown Text sits on an active root object of its own, and its sound lasts 3
            // s.
            g.startCountdownText = Inactive("Countdown", "Untagged", null, true).AddComponent<Text>();
            g.countdownSound = Sound("Countdown", 3f);
        });

        Make<PauseManager>("Pause");
        // The two fade objects are active roots whose Animators start disabled.
        Inactive("BlackFadeOut", "Untagged", null, true).AddComponent<Animator>().enabled = false;
        Inactive("WhiteFadeOut", "Untagged", null, true).AddComponent<Animator>().enabled = false;
    }

    /// <summary>
    /// The component is added while its object is inactive. In Unity, a component's Awake and
    /// OnEnable wait for activation, so the values that setup writes are in place when they run,
    /// and Start comes on a later Engine.Step. A null setup just adds the component and activates
    /// it.
    /// </summary>
    public static T Make<T>(string name, Action<T> setup = null) where T : Component
    {
        GameObject go = Inactive(name, "Untagged");
        T component = go.AddComponent<T>();
        setup?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    public static GameObject Inactive(string name, string tag, Transform parent = null, bool active = false)
    {
        // The tag is set first, and the object stays inactive unless active is true. SetParent
        // with worldPositionStays false keeps the new object's zero local position, so a child
        // sits at its parent's origin.
        var go = new GameObject(name) { tag = tag };
        go.SetActive(active);
        if (parent != null)
            go.transform.SetParent(parent, false);
        return go;
    }

    public static BoxCollider2D Box(GameObject go, float width, float height, bool trigger)
    {
        // The box keeps its default zero offset, so it is centred on the object.
        BoxCollider2D box = go.AddComponent<BoxCollider2D>();
        box.size = new Vector2(width, height);
        box.isTrigger = trigger;
        return box;
    }

    public static AudioClip Clip(string name, float seconds)
    {
        // This makes a mono clip at 44100 Hz with no data written into it, and the sample count is
        // truncated. For example, 1 s gives 44100 samples and 90 s gives 3,969,000.
        return AudioClip.Create(name, (int)(44100 * seconds), 1, 44100, false);
    }

    public static Sound Sound(string name, float seconds = 1f)
    {
        // Only the clip is set on the Sound, and seconds defaults to 1, which gives 44100 samples.
        return new Sound { clip = Clip(name, seconds) };
    }

    /// <summary>
    /// An item whose child holds its tag, collider and body, as parentGO expects.
    /// </summary>
    public static GameObject Item(string name, string tag, bool withChild)
    {
        // With a child, the root is untagged and an active child named name plus "Item" carries
        // the tag; without one, the root carries it. Either way that holder gets a Rigidbody2D
        // with gravity 0 and a 0.8 by 0.8 trigger, and the returned root stays inactive.
        GameObject root = Inactive(name, withChild ? "Untagged" : tag);
        GameObject holder = withChild ? Inactive(name + "Item", tag, root.transform, true) : root;
        holder.AddComponent<Rigidbody2D>().gravityScale = 0f;
        Box(holder, 0.8f, 0.8f, true);
        return root;
    }

    public static GameObject Effect(string name)
    {
        GameObject effect = Inactive(name, "Untagged");
        effect.AddComponent<Animator>();
        return effect;
    }

    private static GameObject Building(string name, float width, float height)
    {
        GameObject building = Inactive(name, "Building");
        // An offset of half the size puts the box's lower left corner at the object's origin. For
        // example, a 4.45 by 2.5 box spans x from 0 to 4.45 and y from 0 to 2.5. The same width
        // and height are kept on BuildingSettings.
        Box(building, width, height, false).offset = new Vector2(width / 2f, height / 2f);
        BuildingSettings settings = building.AddComponent<BuildingSettings>();
        settings.width = width;
        settings.height = height;
        return building;
    }

    private static GameObject ToxicBubble()
    {
        // The bubble root is inactive. Under it, an active Positioner holds the
        // ToxicBubblePositioner, an inactive Smoke child, and an active BubbleCollider tagged
        // ToxicBubble with a 0.8 trigger and an Animator that starts disabled.
        GameObject bubble = Inactive("ToxicBubble", "Untagged");
        GameObject positioner = Inactive("Positioner", "Untagged", bubble.transform, true);
        ToxicBubblePositioner toxic = positioner.AddComponent<ToxicBubblePositioner>();
        toxic.smoke = Inactive("Smoke", "Untagged", positioner.transform);
        GameObject collider = Inactive("BubbleCollider", "ToxicBubble", positioner.transform, true);
        Box(collider, 0.8f, 0.8f, true);
        toxic.colliderAnimator = collider.AddComponent<Animator>();
        toxic.colliderAnimator.enabled = false;
        return bubble;
    }
}
