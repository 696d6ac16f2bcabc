// The start: the Unity host's part on the stand-in. It builds the four scenes of the build order
// in code from the game's real components, with blank placeholder prefabs, then runs frames and
// takes typed commands: a button of the active scene, a key held for N frames, or "wait N".
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Scenes and Buttons share one numbering, the build index: entry i of Buttons holds the commands
/// offered while scene i is active.
/// </summary>
public static class Program
{
    /// <summary>
    /// Host.Start loads entry 0 first; a load by name takes the first matching entry, and an
    /// unknown name gives -1, which loads nothing.
    /// </summary>
    public static readonly (string, Action)[] Scenes =
    {
        ("Menu", BuildMenu),
        ("Difficulty", BuildDifficulty),
        ("Game", BuildGame),
        ("Options", BuildOptions),
    };

    /// <summary>
    /// The buttons of each scene, by build index, called as their OnClick would call them.
    /// </summary>
    static readonly Dictionary<string, Action>[] Buttons =
    {
        new Dictionary<string, Action>
        {
            // Looked up at each click, since every scene load destroys the old objects and builds
            // new ones.
            ["StartGame"] = () => Object.FindObjectOfType<Menu>().StartGame(),
            ["Options"] = () => Object.FindObjectOfType<Menu>().Options(),
            ["Exit"] = () => Object.FindObjectOfType<Menu>().Exit(),
            ["StopAudio"] = () => Object.FindObjectOfType<Music>().StopAudio(),
        },
        new Dictionary<string, Action>
        {
            ["SetEasy"] = () => Object.FindObjectOfType<DifficultySelection>().SetEasy(),
            ["SetNormal"] = () => Object.FindObjectOfType<DifficultySelection>().SetNormal(),
            ["SetHard"] = () => Object.FindObjectOfType<DifficultySelection>().SetHard(),
        },
        new Dictionary<string, Action>(),
        new Dictionary<string, Action>
        {
            ["SetScreenOne"] = () => Object.FindObjectOfType<OptionsMenu>().SetScreenOne(),
            ["SetScreenTwo"] = () => Object.FindObjectOfType<OptionsMenu>().SetScreenTwo(),
        },
    };

    /// <summary>
    /// Names as Input reads them; p and escape also answer GetKeyDown with KeyCode.P and
    /// KeyCode.Escape, whose names Input lower-cases.
    /// </summary>
    static readonly string[] Keys = { "a", "d", "w", "s", "left", "right", "up", "down", "r", "p", "escape" };

    /// <summary>
    /// The current Game scene's inactive holder, set first in BuildGame; Prefab and Room use it as
    /// the default parent.
    /// </summary>
    static Transform prefabs;

    public static void Main()
    {
        // Application.Quit raises quitting after saving preferences; the flag is read before each
        // line, so the command that quit is still printed.
        bool quit = false;
        Application.quitting += () => quit = true;
        Display.displays = new[] { Display.displays[0], new Display() };
        Host.Start(Scenes);
        // Host.Start builds scene 0 at once, but Start messages come only from Step, so one frame
        // runs before the first print.
        Host.Step();
        Print();
        string line;
        while (!quit && (line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
            {
                continue;
            }
            // The second word counts frames, 1 when absent or not a whole number: "d 10" holds d
            // for 10 frames.
            int frames = words.Length > 1 && int.TryParse(words[1], out int n) ? n : 1;
            if (words[0] == "wait")
            {
                Host.Step(frames);
            }
            else if (Buttons[SceneManager.GetActiveScene().buildIndex].TryGetValue(words[0], out Action click))
            {
                click();
                // A load asked for by the click happens at the end of the first frame; the new
                // scene's Start messages run in the second.
                Host.Step(2);
            }
            else if (Keys.Contains(words[0]))
            {
                // The down set is cleared at the end of the first frame, so GetKeyDown sees the
                // key once while the axis stays set throughout; with "a 0" no frame runs while
                // held, and the frame after Release still sees GetKeyDown but a zero axis.
                Host.Press(words[0]);
                Host.Step(frames);
                Host.Release(words[0]);
                Host.Step();
            }
            else
            {
                Console.WriteLine("Not a button of this scene, a key or wait: " + line);
                continue;
            }
            Print();
        }
    }

    /// <summary>
    /// The texts of all Text components come first, then the names of enabled Images, each in
    /// object creation order and only from active objects.
    /// </summary>
    static void Print()
    {
        Console.WriteLine("Scene: " + SceneManager.GetActiveScene().name);
        PlayerMovement player = Object.FindObjectOfType<PlayerMovement>();
        if (player)
        {
            Console.WriteLine("Player: " + player.transform.position);
        }
        IEnumerable<string> hud = Object.FindObjectsOfType<Text>().Select(t => t.text)
            .Concat(Object.FindObjectsOfType<Image>().Where(i => i.enabled).Select(i => i.gameObject.name));
        Console.WriteLine("HUD: " + string.Join(" | ", hud));
    }

    static void BuildMenu()
    {
        MainCamera();
        GameObject music = new GameObject("Music");
        // Started before AudioManager and Music are added, so it is already playing when their
        // Awake runs inside AddComponent.
        music.AddComponent<AudioSource>().Play();
        music.AddComponent<AudioManager>();
        music.AddComponent<Music>();
        Text title = Hud("Title", "Dungeon");
        title.gameObject.AddComponent<NaslovScript>().titleText = title;
        Add<Menu>("Menu");
    }

    static void BuildDifficulty()
    {
        Add<DifficultySelection>("DifficultySelection");
        Add<UtilityBehaviors>("UtilityBehaviors");
    }

    static void BuildOptions()
    {
        Add<OptionsMenu>("OptionsMenu");
        Add<UtilityBehaviors>("UtilityBehaviors");
    }

    static void BuildGame()
    {
        GameObject holder = new GameObject("Prefabs");
        // Placeholders under it get no messages and are skipped by the Find methods and the
        // physics; Instantiate copies a placeholder's own active flag, true, and gives the copy no
        // parent, so clones are live.
        holder.SetActive(false);
        prefabs = holder.transform;

        CameraMovement cameraMovement = MainCamera().gameObject.AddComponent<CameraMovement>();
        cameraMovement.cameraTransform = cameraMovement.transform;
        cameraMovement.moveDuration = 0.5f;

        LevelGeneration level = Add<LevelGeneration>("LevelGeneration");
        // Each public field named roomPrefab plus a suffix gets a room with one door per suffix
        // letter, so LR gives left and right doors; letters other than U, D or L give right doors.
        foreach (var field in typeof(LevelGeneration).GetFields().Where(f => f.Name.StartsWith("roomPrefab")))
        {
            field.SetValue(level, Room(field.Name.Substring("roomPrefab".Length)));
        }
        // The first five are solid and the last four triggers, so indices 0 to 4 of the array are
        // the solid ones.
        level.obstaclePrefabs = new[] { "Trap", "InvulnerabilityBug", "DoorClock", "Destructor", "Destructor2" }.Select(tag => Prefab(tag, false))
            .Concat(new[] { "SpeedPotion", "MaxSpeedPotion", "HearthX5", "HearthX10" }.Select(tag => Prefab(tag, true))).ToArray();
        level.stairsPrefab = Prefab("Stairs", true);
        level.keyPrefab = Prefab("Key", true);
        level.hearthPrefab = Prefab("Hearth", true);

        Add<EnemySpawner>("EnemySpawner").enemyPrefab = EnemyPrefab("Enemy", 3f);
        EnemyPerMapSpawner perMap = Add<EnemyPerMapSpawner>("EnemyPerMapSpawner");
        perMap.enemyPrefab = EnemyPrefab("SlowEnemy", 1.5f);
        perMap.startEnemiesPerMap = 2;
        perMap.addWithFloor = 1;

        // Its Rigidbody2D lets the physics report its contacts: triggers give OnTriggerEnter2D,
        // solid boxes give OnCollisionEnter2D.
        GameObject player = new GameObject("Player") { tag = "Player" };
        player.AddComponent<BoxCollider2D>();
        player.AddComponent<Rigidbody2D>();
        PlayerHealth health = player.AddComponent<PlayerHealth>();
        health.spriteRenderer = player.AddComponent<SpriteRenderer>();
        health.healthText = Hud("Health", "");
        health.stopWatchText = Hud("StopWatch", "00:00");
        PlayerMovement movement = player.AddComponent<PlayerMovement>();
        movement.playerHealth = health;
        movement.keyIcon = Add<Image>("KeyIcon");
        PlayerController controller = player.AddComponent<PlayerController>();
        controller.playerHealth = health;
        controller.cameraMovement = cameraMovement;

        ScoreLogic score = Add<ScoreLogic>("ScoreLogic");
        score.scoreUI = Hud("Score", "");
        score.highScoreUI = Hud("HighScore", "");
        Text floor = Hud("Floor", "");
        floor.gameObject.AddComponent<FloorLoad>().floorText = floor;

        SFXManager sfx = Add<SFXManager>("SFXManager");
        foreach (var field in typeof(SFXManager).GetFields().Where(f => f.FieldType == typeof(AudioSource)))
        {
            field.SetValue(sfx, sfx.gameObject.AddComponent<AudioSource>());
        }
        GameObject music = new GameObject("GameMusic");
        music.AddComponent<AudioSource>().Play();
        music.AddComponent<AudioManager>();
        Add<UtilityBehaviors>("UtilityBehaviors").playerHealth = health;
    }

    /// <summary>
    /// A MonoBehaviour's Awake runs inside AddComponent, so fields the caller sets on the result
    /// are seen only from Start on, in the next Step.
    /// </summary>
    static T Add<T>(string name) where T : Component, new() => new GameObject(name).AddComponent<T>();

    static Camera MainCamera()
    {
        Camera camera = Add<Camera>("Main Camera");
        camera.gameObject.tag = "MainCamera";
        camera.transform.position = new Vector3(0, 0, -10);
        return camera;
    }

    static Text Hud(string name, string text)
    {
        Text hud = Add<Text>(name);
        hud.text = text;
        return hud;
    }

    /// <summary>
    /// A blank placeholder: tagged, with a 1 by 1 box, kept under the inactive holder so that it
    /// does not act itself.
    /// </summary>
    static GameObject Prefab(string tag, bool trigger, Transform parent = null)
    {
        GameObject prefab = new GameObject(tag) { tag = tag };
        // The parent setter keeps world position, so the object stays at the origin under its
        // holder.
        prefab.transform.parent = parent ?? prefabs;
        prefab.AddComponent<BoxCollider2D>().isTrigger = trigger;
        return prefab;
    }

    static GameObject EnemyPrefab(string tag, float speed)
    {
        GameObject enemy = Prefab(tag, false);
        enemy.AddComponent<Rigidbody2D>();
        enemy.AddComponent<Enemy>().speed = speed;
        return enemy;
    }

    /// <summary>
    /// A 15 by 9 room with a door trigger at each edge that its name holds; the doors sit at the
    /// edges so that a teleport of 3 clears the next room's door.
    /// </summary>
    static GameObject Room(string doors)
    {
        GameObject room = new GameObject("Room" + doors);
        room.transform.parent = prefabs;
        // Door boxes are half a unit thick, just inside the edges at x ±7.5 and y ±4.5: a 1 by 1
        // player touches the right door when its x is between 6.5 and 8 and its y is within 1.5 of
        // 0.
        foreach (char door in doors)
        {
            (string tag, Vector3 position, Vector2 size) = door switch
            {
                'U' => ("TilemapDoorsUP", new Vector3(0, 4.25f, 0), new Vector2(2, 0.5f)),
                'D' => ("TilemapDoorsDOWN", new Vector3(0, -4.25f, 0), new Vector2(2, 0.5f)),
                'L' => ("TilemapDoorsLEFT", new Vector3(-7.25f, 0, 0), new Vector2(0.5f, 2)),
                _ => ("TilemapDoorsRIGHT", new Vector3(7.25f, 0, 0), new Vector2(0.5f, 2)),
            };
            // As children, the doors keep their offsets when Instantiate clones the room and moves
            // it.
            GameObject trigger = Prefab(tag, true, room.transform);
            trigger.transform.position = position;
            trigger.GetComponent<BoxCollider2D>().size = size;
        }
        return room;
    }
}
