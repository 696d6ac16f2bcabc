using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the example's own scenes afresh and drives them as a user would: buttons, keys, frames,
/// and contacts made by moving the player onto a placed object.
/// </summary>
static class Play
{
    static int placed;

    static Play() => Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", Path.Combine(Path.GetTempPath(), "dungeon-tests"));

    public static void Launch(bool twoDisplays = false)
    {
        Display.displays = twoDisplays ? new[] { Display.displays[0], new Display() } : new[] { Display.displays[0] };
        Host.Start(Program.Scenes);
        PlayerPrefs.DeleteAll();
        Host.Step();
    }

    /// <summary>
    /// From the menu through a difficulty button to a generated floor with its enemies.
    /// </summary>
    public static void Game(Action<DifficultySelection> difficulty)
    {
        Launch();
        Click(() => Object.FindObjectOfType<Menu>().StartGame());
        Click(() => difficulty(Object.FindObjectOfType<DifficultySelection>()));
        Host.Step(2);
    }

    public static void Click(Action button)
    {
        button();
        Host.Step(2);
    }

    public static void Key(string key, int frames = 1)
    {
        Host.Press(key);
        Host.Step(frames);
        Host.Release(key);
        Host.Step();
    }

    public static GameObject Player => Object.FindObjectOfType<PlayerMovement>().gameObject;

    public static string Text(string name) => Object.FindObjectsOfType<Text>().Single(t => t.gameObject.name == name).text;

    public static AudioSource Sound(string field) => (AudioSource)typeof(SFXManager).GetField(field).GetValue(Object.FindObjectOfType<SFXManager>());

    /// <summary>
    /// A clone of the scene's own prefab with this tag, placed apart from the floor and from each other.
    /// </summary>
    public static GameObject Place(string tag)
    {
        LevelGeneration level = Object.FindObjectOfType<LevelGeneration>();
        GameObject prefab = level.obstaclePrefabs
            .Concat(new[] { level.stairsPrefab, level.keyPrefab, level.hearthPrefab, Object.FindObjectOfType<EnemySpawner>().enemyPrefab, Object.FindObjectOfType<EnemyPerMapSpawner>().enemyPrefab })
            .First(p => p.CompareTag(tag));
        return Object.Instantiate(prefab, new Vector3(500 + 10 * placed++, 500, 0), Quaternion.identity);
    }

    public static void Touch(GameObject target)
    {
        Player.transform.position = target.transform.position;
        Host.Step();
    }

    /// <summary>
    /// Takes the player away from the floor until the invulnerability of the load is over.
    /// </summary>
    public static void WaitOutInvulnerability()
    {
        Player.transform.position = new Vector3(-500, -500, 0);
        Host.Step(160);
    }
}
