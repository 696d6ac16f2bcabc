/*
 * Drives the game's scenes through the Play helper and asserts what a user would see for each job:
 * menus and options, the difficulty values written to PlayerPrefs, floor generation, enemies,
 * pickups, doors, damage, score, the HUD, the title animation, music and the pause keys. Each test
 * begins with Play.Launch or Play.Game, both of which restart the scenes and clear PlayerPrefs.
 * Positions are compared in world units, where the room at grid cell g is centred at g times (15,
 * 9). Frames advance only through Host.Step, so most assertions come after a step that lets the
 * scene react.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// One test for each job of the game, started afresh from the example's scenes.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Maps each door tilemap tag to the direction its doors face from a room's centre; the floor
    /// test predicts door positions from it, and the door test uses it to find which way the player
    /// is pushed.
    /// </summary>
    static readonly Dictionary<string, Vector2> DoorSides = new Dictionary<string, Vector2>
    {
        ["TilemapDoorsUP"] = Vector2.up,
        ["TilemapDoorsDOWN"] = Vector2.down,
        ["TilemapDoorsLEFT"] = Vector2.left,
        ["TilemapDoorsRIGHT"] = Vector2.right,
    };

    /// <summary>
    /// Rooms of the current floor with the null entries of LevelGeneration.rooms dropped, so the
    /// grid's empty cells never reach the assertions.
    /// </summary>
    static List<Room> Rooms() => Object.FindObjectOfType<LevelGeneration>().rooms.Cast<Room>().Where(r => r != null).ToList();

    /// <summary>
    /// Room centre in world units: the room at cell (1, -2) is centred at (15, -18), because each
    /// room spans 15 by 9.
    /// </summary>
    static Vector2 World(Room room) => room.gridPos * new Vector2(15, 9);

    /// <summary>
    /// Single makes the test fail if no object or more than one object carries the tag.
    /// </summary>
    static Vector2 Position(string tag) => GameObject.FindGameObjectsWithTag(tag).Single().transform.position;

    [Fact]
    public void MainMenuButtonsLoadTheirScenesAndExitQuits()
    {
        Play.Launch(twoDisplays: true);
        // Written after Launch, since Launch clears PlayerPrefs; Save lets the restarted host find
        // ScreenIndex 1 and activate the second display.
        PlayerPrefs.SetInt("ScreenIndex", 1);
        PlayerPrefs.Save();
        Host.Start(Program.Scenes);
        Host.Step();
        Assert.True(Display.displays[1].active);

        Play.Click(() => Object.FindObjectOfType<Menu>().StartGame());
        Assert.Equal("Difficulty", SceneManager.GetActiveScene().name);

        // Relaunching returns to the menu scene, because StartGame has left it.
        Play.Launch();
        bool quit = false;
        // Exit must raise Application.quitting; the handler is removed straight away so that it
        // cannot fire during later tests.
        Action onQuit = () => quit = true;
        Application.quitting += onQuit;
        Object.FindObjectOfType<Menu>().Exit();
        Application.quitting -= onQuit;
        Assert.True(quit);

        Play.Click(() => Object.FindObjectOfType<Menu>().Options());
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void OptionsActivateAndSaveTheChosenScreen()
    {
        Play.Launch(twoDisplays: true);
        Play.Click(() => Object.FindObjectOfType<Menu>().Options());
        Play.Click(() => Object.FindObjectOfType<OptionsMenu>().SetScreenTwo());
        Assert.True(Display.displays[1].active);
        Assert.Equal(1, PlayerPrefs.GetInt("ScreenIndex"));
        Play.Click(() => Object.FindObjectOfType<OptionsMenu>().SetScreenOne());
        // After screen one is chosen again, only the main display renders: its width equals
        // Screen.width and the second display's is 0.
        Assert.Equal(new[] { Screen.width, 0 }, Display.displays.Select(d => d.renderingWidth));
    }

    [Fact]
    public void DifficultyWritesTheRunAndLoadsTheGame()
    {
        Play.Game(d => d.SetHard());
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        // Hard difficulty writes health 3, enemy count 3, floor 1, 12 rooms as both the current
        // and the starting count, and score 0; the default of -1 catches any key that was never
        // written.
        Assert.Equal(new[] { 3, 3, 1, 12, 12, 0 }, new[] { "PlayerHealth", "EnemyCount", "Floor", "RoomCount", "StartRoomCount", "Score" }.Select(k => PlayerPrefs.GetInt(k, -1)));
        Assert.Equal(5f, PlayerPrefs.GetFloat("MoveSpeed"));
        // DoorClock must be written as 0, not just left absent, so the -1 default exposes a
        // missing key.
        Assert.Equal(0f, PlayerPrefs.GetFloat("DoorClock", -1));
        Assert.Null(Object.FindObjectOfType<Music>());
    }

    [Fact]
    public void FloorGenerationJoinsTheRoomsWithTheirDoorsAndPlacesStairsKeyHeartsAndObstacles()
    {
        Play.Game(d => d.SetNormal());
        PlayerPrefs.SetInt("Floor", 3);
        // Reloading scene 2 with Floor at 3 builds a floor at that depth, and two steps let
        // generation finish; normal difficulty gives 16 rooms there.
        SceneManager.LoadScene(2);
        Host.Step(2);

        List<Room> rooms = Rooms();
        Assert.Equal(16, rooms.Count);
        HashSet<Vector2> cells = rooms.Select(r => r.gridPos).ToHashSet();
        // Every room has at least one neighbouring cell, so no room is cut off.
        Assert.All(rooms, r => Assert.Contains(DoorSides.Values, side => cells.Contains(r.gridPos + side)));
        foreach (var (tag, side) in DoorSides)
        {
            // A room has a door on a side exactly when that neighbour exists, placed at the centre
            // plus (7.25, 4.25) along the side: the UP door of room (0, 1) lies at (0, 13.25).
            var expected = rooms.Where(r => cells.Contains(r.gridPos + side)).Select(r => World(r) + side * new Vector2(7.25f, 4.25f));
            // SetEquals rejects both extra and missing doors; the tag becomes the failure message.
            Assert.True(expected.ToHashSet().SetEquals(GameObject.FindGameObjectsWithTag(tag).Select(g => (Vector2)g.transform.position)), tag);
        }

        Room exit = rooms.Single(r => r.type == 2);
        Assert.Equal(World(exit), Position("Stairs"));
        // The exit room, type 2, holds the stairs at its centre and is as far from the start cell
        // (0, 0) as any room; rooms that tie on distance also pass.
        Assert.Equal(rooms.Max(r => Vector2.Distance(r.gridPos, Vector2.zero)), Vector2.Distance(exit.gridPos, Vector2.zero));
        Assert.Contains(Position("Key"), rooms.Select(World));
        Vector2[] hearts = GameObject.FindGameObjectsWithTag("Hearth").Select(h => (Vector2)h.transform.position).ToArray();
        Assert.Equal(2, hearts.Distinct().Count());
        string[] obstacles = { "Trap", "InvulnerabilityBug", "DoorClock", "Destructor", "Destructor2", "SpeedPotion", "MaxSpeedPotion", "HearthX5", "HearthX10" };
        var placed = obstacles.SelectMany(GameObject.FindGameObjectsWithTag).Select(o => (Vector2)o.transform.position);
        // Taken as a set, the obstacle positions are exactly the centres plus (-2, 1) of the rooms
        // whose type is not 1, so no obstacle lies anywhere else.
        Assert.True(rooms.Where(r => r.type != 1).Select(r => World(r) + new Vector2(-2, 1)).ToHashSet().SetEquals(placed));
    }

    [Fact]
    public void EnemiesSpawnInEveryRoomAndPerMapOutsideTheStartRoom()
    {
        Play.Game(d => d.SetNormal());
        // A normal first floor holds 20 objects tagged Enemy.
        Assert.Equal(2 * 10, GameObject.FindGameObjectsWithTag("Enemy").Length);
        GameObject[] slow = GameObject.FindGameObjectsWithTag("SlowEnemy");
        Assert.Equal(2 + 1, slow.Length);
        // No slow enemy lies inside the start room, the box of half-size (7.5, 4.5) around the
        // origin.
        Assert.All(slow, e => Assert.False(Math.Abs(e.transform.position.x) < 7.5f && Math.Abs(e.transform.position.y) < 4.5f));
    }

    [Fact]
    public void EnemyWandersAlongOneAxisAtItsSpeedAndTurnsOnItsTimer()
    {
        Play.Game(d => d.SetEasy());
        GameObject enemy = Play.Place("Enemy");
        // A 0.1 s change interval makes turns happen within the 100 measured frames.
        enemy.GetComponent<Enemy>().changeDirectionInterval = 0.1f;
        Host.Step();
        var steps = new HashSet<Vector2>();
        for (int i = 0; i < 100; i++)
        {
            Vector3 before = enemy.transform.position;
            Host.Step();
            Vector3 step = enemy.transform.position - before;
            Assert.True(step.x == 0 || step.y == 0);
            // Each Host.Step is taken as 0.02 s, so at speed 3 the enemy moves 0.06 per frame
            // along a single axis, checked to four decimals.
            Assert.Equal(3f * 0.02f, Math.Abs(step.x + step.y), 4);
            steps.Add(new Vector2(Math.Sign(step.x), Math.Sign(step.y)));
        }
        // Seeing more than one sign pair proves the enemy changed direction.
        Assert.True(steps.Count > 1);
    }

    [Fact]
    public void PlayerMovesAndTakesPickupsThenTheStairsWithTheKey()
    {
        Play.Game(d => d.SetEasy());
        Play.Key("d", 10);
        // Holding d for 10 frames ends with the player 1 unit to the right of the origin.
        Assert.Equal(1f, Play.Player.transform.position.x, 3);

        foreach (string pickup in new[] { "Hearth", "HearthX5", "HearthX10", "SpeedPotion", "MaxSpeedPotion", "Key" })
        {
            Play.Touch(Play.Place(pickup));
        }
        // The three hearts add 1, 5 and 10 to the starting 3, which gives 19.
        Assert.Equal("Health: 19", Play.Text("Health"));
        Assert.Equal(10f, PlayerPrefs.GetFloat("MoveSpeed"));
        // Picking up the key enables the HUD's key Image.
        Assert.True(Object.FindObjectOfType<Image>().enabled);
        Assert.True(Play.Sound("keyPickup").isPlaying);

        LevelGeneration floor = Object.FindObjectOfType<LevelGeneration>();
        Play.Touch(Play.Place("Stairs"));
        Host.Step();
        // Unity's Object bool conversion turns false once the old floor is destroyed, which shows
        // the stairs loaded a new floor.
        Assert.False(floor);
        Assert.Equal("Floor: 2", Play.Text("Floor"));
        Assert.Equal(2, PlayerPrefs.GetInt("EnemyCount"));
        // The stairs add 2, as the score test shows, so the six pickups account for the other 6.
        Assert.Equal("8", Play.Text("Score"));
    }

    [Fact]
    public void DoorSlidesTheCameraOneRoomAndMovesThePlayerThrough()
    {
        Play.Game(d => d.SetEasy());
        Play.WaitOutInvulnerability();
        Play.Touch(Play.Place("DoorClock"));
        // The DoorClock pickup writes 0.3 to PlayerPrefs.
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("DoorClock"));

        // Picks a door of the start room, the one whose position lies inside the box of half-size
        // (7.5, 4.5) around the origin.
        GameObject door = DoorSides.Keys.SelectMany(GameObject.FindGameObjectsWithTag)
            .First(d => Math.Abs(d.transform.position.x) < 7.5f && Math.Abs(d.transform.position.y) < 4.5f);
        Vector2 side = DoorSides[door.tag];
        Vector2 inside = (Vector2)door.transform.position + side * -0.5f;
        Play.Player.transform.position = inside;
        Host.Step();
        Assert.NotEqual("00:00", Play.Text("StopWatch"));
        // Crossing the door moves the player 3 units along the door's direction.
        Assert.Equal(inside + side * 3, (Vector2)Play.Player.transform.position);
        Host.Step(30);
        // After 30 frames the camera has slid by one room, side times (15, 9): (15, 0) for a RIGHT
        // door.
        Assert.Equal((Vector2)(side * new Vector2(15, 9)), (Vector2)Camera.main.transform.position);

        Play.Player.transform.position = inside + side * 1.5f;
        Host.Step(5);
        // Returning the player to the same spot after a few frames leaves the camera one room
        // over; it does not slide a second time.
        Play.Player.transform.position = inside;
        Host.Step(30);
        Assert.Equal((Vector2)(side * new Vector2(15, 9)), (Vector2)Camera.main.transform.position);
    }

    [Fact]
    public void DamageEndsInDeathThatResetsTheRunAfterTheLoadsInvulnerability()
    {
        Play.Game(d => d.SetEasy());
        SpriteRenderer sprite = Play.Player.GetComponent<SpriteRenderer>();
        // The player is blue during the invulnerability that follows a load and turns yellow once
        // it ends, with the stopwatch at 00:00.
        Assert.Equal(Color.blue, sprite.color);
        Play.WaitOutInvulnerability();
        Assert.Equal("00:00", Play.Text("StopWatch"));
        Assert.Equal(Color.yellow, sprite.color);

        Play.Touch(Play.Place("Trap"));
        Play.Touch(Play.Place("Enemy"));
        // The trap and the enemy together take health from 3 down to 1.
        Assert.Equal("Health: 1", Play.Text("Health"));
        Assert.True(Play.Sound("enemyHit").isPlaying);
        Play.Touch(Play.Place("Hearth"));
        // Floor is set to 3 before the fatal hit, so the death is seen to restore health 3 and
        // floor 1.
        PlayerPrefs.SetInt("Floor", 3);
        Play.Touch(Play.Place("SlowEnemy"));
        Host.Step();
        Assert.Equal("Health: 3", Play.Text("Health"));
        Assert.Equal("Floor: 1", Play.Text("Floor"));
        Assert.True(Play.Sound("death").isPlaying);
    }

    [Fact]
    public void ScoreRisesWithPickupsAndCarriesToTheNextFloor()
    {
        Play.Game(d => d.SetEasy());
        Play.Touch(Play.Place("Key"));
        // The key adds 1 and the stairs with the key add 2, and HighScore follows the score each
        // time.
        Assert.Equal("1", Play.Text("Score"));
        Assert.Equal("HS: 1", Play.Text("HighScore"));
        Play.Touch(Play.Place("Stairs"));
        Host.Step();
        Assert.Equal("3", Play.Text("Score"));
        Assert.Equal("HS: 3", Play.Text("HighScore"));
    }

    [Fact]
    public void HudShowsFloorHealthScoreHighScoreStopwatchAndNoKey()
    {
        Play.Game(d => d.SetNormal());
        Assert.Equal(new[] { "Health: 3", "0", "HS: 0", "Floor: 1" }, new[] { "Health", "Score", "HighScore", "Floor" }.Select(Play.Text));
        // On a normal start the stopwatch reads between 01:00 and 02:59.
        Assert.Matches(@"^0[12]:\d\d$", Play.Text("StopWatch"));
        // With no key held, the HUD's key Image is disabled.
        Assert.False(Object.FindObjectOfType<Image>().enabled);
    }

    [Fact]
    public void TitleBobsAroundItsStartWithinTheAmplitude()
    {
        Play.Launch();
        NaslovScript title = Object.FindObjectOfType<NaslovScript>();
        var heights = new List<float>();
        for (int i = 0; i < 200; i++)
        {
            Host.Step();
            heights.Add(title.titleText.rectTransform.anchoredPosition.y);
        }
        Assert.All(heights, y => Assert.InRange(y, -title.bounceAmplitude, title.bounceAmplitude));
        // Every sampled y stays within plus or minus bounceAmplitude, and the spread exceeds one
        // amplitude, so the title really moves across its start.
        Assert.True(heights.Max() - heights.Min() > title.bounceAmplitude);
    }

    [Fact]
    public void MenuMusicPlaysOnThroughOtherScenesUntilStopped()
    {
        Play.Launch();
        Music music = Object.FindObjectOfType<Music>();
        Play.Click(() => Object.FindObjectOfType<Menu>().Options());
        // The same Music instance survives the move to Options and keeps playing until StopAudio
        // is called.
        Assert.Same(music, Object.FindObjectOfType<Music>());
        Assert.True(music.GetComponent<AudioSource>().isPlaying);
        Play.Key("escape");
        Play.Click(() => Object.FindObjectOfType<Music>().StopAudio());
        Assert.False(music.GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void KeysPauseRestartAndLeaveForTheMenu()
    {
        Play.Game(d => d.SetEasy());
        Play.Key("p");
        Play.Key("d", 10);
        // While paused, holding d moves nothing; a second p restores timeScale 1.
        Assert.Equal(0f, Play.Player.transform.position.x);
        Play.Key("p");
        Assert.Equal(1f, Time.timeScale);

        PlayerPrefs.SetInt("Floor", 4);
        Play.Key("p");
        Play.Key("r");
        // Restarting from the pause brings back floor 1 and also clears the pause.
        Assert.Equal("Floor: 1", Play.Text("Floor"));
        Assert.Equal(1f, Time.timeScale);

        Play.Key("p");
        Play.Key("escape");
        Assert.Equal("Menu", SceneManager.GetActiveScene().name);
        Assert.Equal(1f, Time.timeScale);
        // Escape from the pause loads Menu and clears the pause; no SFXManager is left, and the
        // remaining AudioManager is the object named Music.
        Assert.Null(Object.FindObjectOfType<SFXManager>());
        Assert.Equal("Music", Object.FindObjectOfType<AudioManager>().gameObject.name);
    }
}
