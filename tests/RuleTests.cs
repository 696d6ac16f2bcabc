/*
 * Checks the guard cases that the jobs rely on: stairs without the key, an unconnected second
 * screen, contact while invulnerable, the destructor, single copies of persistent audio after a
 * reload, where the key can be placed, and a high score that outlives a restart. Every test starts
 * from Play.Launch or Play.Game, so PlayerPrefs begin empty.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The error paths and rules that the jobs rest on.
/// </summary>
public class RuleTests
{
    [Fact]
    public void StairsWithoutTheKeyDoNothing()
    {
        Play.Game(d => d.SetEasy());
        LevelGeneration floor = Object.FindObjectOfType<LevelGeneration>();
        Play.Touch(Play.Place("Stairs"));
        Host.Step();
        // The floor object is still alive and Floor stays at 1.
        Assert.True(floor);
        Assert.Equal(1, PlayerPrefs.GetInt("Floor"));
    }

    [Fact]
    public void ScreenThatIsNotConnectedIsIgnoredAndNotSaved()
    {
        Play.Launch();
        Play.Click(() => Object.FindObjectOfType<Menu>().Options());
        Play.Click(() => Object.FindObjectOfType<OptionsMenu>().SetScreenTwo());
        // With only one display, no ScreenIndex is written; the -1 default shows the key is
        // absent.
        Assert.Equal(-1, PlayerPrefs.GetInt("ScreenIndex", -1));
    }

    [Fact]
    public void EnemyContactWhileInvulnerableDoesNoDamage()
    {
        Play.Game(d => d.SetEasy());
        Play.WaitOutInvulnerability();
        Play.Touch(Play.Place("InvulnerabilityBug"));
        // The bug sets the stopwatch to just under nine seconds.
        Assert.Matches("^08:9", Play.Text("StopWatch"));
        Play.Touch(Play.Place("Enemy"));
        Assert.Equal("Health: 3", Play.Text("Health"));
    }

    [Fact]
    public void DestructorLetsContactKillEnemiesForScore()
    {
        Play.Game(d => d.SetEasy());
        Play.WaitOutInvulnerability();
        Play.Touch(Play.Place("Destructor"));
        Assert.Equal(Color.red, Play.Player.GetComponent<SpriteRenderer>().color);
        GameObject enemy = Play.Place("Enemy");
        Play.Touch(enemy);
        // Under the destructor, contact deactivates the enemy, adds 2 to the score and costs no
        // health.
        Assert.False(enemy.activeSelf);
        Assert.Equal("2", Play.Text("Score"));
        Assert.Equal("Health: 3", Play.Text("Health"));
    }

    [Fact]
    public void CopiesOfThePersistentAudioInAReloadedSceneDestroyThemselves()
    {
        Play.Game(d => d.SetEasy());
        SFXManager sfx = Object.FindObjectOfType<SFXManager>();
        AudioManager music = Object.FindObjectOfType<AudioManager>();
        Play.Key("r");
        Assert.Same(sfx, Object.FindObjectsOfType<SFXManager>().Single());
        Assert.Same(music, Object.FindObjectsOfType<AudioManager>().Single());
    }

    [Fact]
    public void KeyIsNeverInTheStartOrTheExitRoom()
    {
        Play.Game(d => d.SetEasy());
        // Thirty reloads of scene 2 sample fresh floors; the key never lands on the start centre
        // or on the stairs.
        for (int i = 0; i < 30; i++)
        {
            Vector2 key = GameObject.FindGameObjectsWithTag("Key").Single().transform.position;
            Assert.NotEqual(Vector2.zero, key);
            Assert.NotEqual((Vector2)GameObject.FindGameObjectsWithTag("Stairs").Single().transform.position, key);
            SceneManager.LoadScene(2);
            Host.Step(2);
        }
    }

    [Fact]
    public void HighScoreIsReadBackAfterAFreshLaunch()
    {
        Play.Game(d => d.SetEasy());
        // This Save happens before the pickup, so reading HighScore 1 after the restart shows the
        // game stored the new high score by itself.
        PlayerPrefs.Save();
        Play.Touch(Play.Place("Key"));
        Host.Start(Program.Scenes);
        Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
    }
}
