/*
 * Drives the game through text commands passed to Game.Do and checks scenes, HUD labels, dialog
 * sprites, preferences and captured console output. The constructor restores the static camera
 * positions captured at class load, clears all preferences, redirects console output into a
 * per-test writer and starts the game. Helpers open a level by zeroing its lock preference, clear
 * a round by firing at every bottle, or miss by turning the view away before firing. Parallel runs
 * are disabled because the tests share static game state, preferences and the console.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the game as the example joins it: its home and level scenes on the stand-in engine, and
/// the taps that its commands make. Each test starts from a fresh world and fresh preferences.
/// </summary>
public class GameTests
{
    /// <summary>
    /// Cloned once at type initialization, before any test can move the cameras, so it serves as
    /// the baseline for every test.
    /// </summary>
    static readonly Vector3[] StartPositions = (Vector3[])RotateCam1.camPositions.Clone();
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Copies into the existing static array rather than replacing it, undoing position changes
        // made by an earlier test.
        StartPositions.CopyTo(RotateCam1.camPositions, 0);
        // Clears lock, score, sound and current-level values so no test sees what another one
        // saved.
        PlayerPrefs.DeleteAll();
        // xUnit builds a new instance per test, so each test reads only its own sound and ad log
        // lines.
        Console.SetOut(output);
        Game.Start();
    }

    /// <summary>
    /// Commands run in the given order, each waiting for the previous Game.Do call to return.
    /// </summary>
    static void Play(params string[] commands) => commands.ToList().ForEach(command => Game.Do(command));

    /// <summary>Opens the level past its objective; thenNext clears it and goes on to the next one.</summary>
    static void Start(int level, bool thenNext = false)
    {
        // Zeroing the lock key opens the level; without it the home scene stays put, as the level
        // 5 row of HomeStartsOpenLevelsOnly shows.
        PlayerPrefs.SetInt("Level" + level + "Lock", 0);
        Play("play " + level, "ok");
        if (thenNext)
        {
            ClearRound();
            Play("next", "ok");
        }
    }

    /// <summary>Shoots every bottle of the round, waiting for the count to drop before the last shot.</summary>
    static void ClearRound()
    {
        // Top(1) is the bottle count, and the loop fires count minus one quick shots. For level 1
        // it reads 4, fires at i = 4, 3 and 2, and then waits before and after the last shot.
        for (int i = int.Parse(Top(1)); i > 1; i--)
        {
            Play("fire");
        }
        Play("wait 2", "fire", "wait 2");
    }

    static void Miss(int shots)
    {
        // Turning the view far to the side makes the following shots hit nothing.
        Play("drag 1000 0");
        Enumerable.Range(0, shots).ToList().ForEach(shot => Play("fire"));
    }

    /// <summary>
    /// HUD children used by the tests: 0 is time, 1 bottles, 2 shots and 3 round score.
    /// </summary>
    static string Top(int child) => Game.Label(HomeController.TopGameObject.transform.GetChild(child));

    static string Sprite(string path) => Game.DialogPart(path).GetComponent<Image>().sprite.name;

    static float Yaw => SceneController.Instance.fpsCamera.transform.eulerAngles.y;

    [Theory]
    [InlineData(1, false, "Level1")]
    [InlineData(5, false, "Home")]
    [InlineData(5, true, "Level5")]
    public void HomeStartsOpenLevelsOnly(int level, bool unlocked, string scene)
    {
        // Preferences are cleared, so level 1 opens on its own but level 5 needs this key.
        if (unlocked)
        {
            PlayerPrefs.SetInt("Level" + level + "Lock", 0);
        }
        Play("play " + level);
        Assert.Equal(scene, Application.loadedLevelName);
        // The objective's OK button exists exactly when a level scene loaded.
        Assert.Equal(scene != "Home", GameObject.Find("OKButton") != null);
    }

    [Theory]
    [InlineData(1, "Level1", "Bottles : 4", "Bullets : 7", "Time : 15")]
    [InlineData(11, "Level1", "Bottles : 14", "Bullets : 15", "Time : 30")]
    [InlineData(12, "Level3", "Bottles : 6", "Bullets : 8", "Time : 20")]
    [InlineData(15, "Level5", "Bottles : 8", "Bullets : 18", "Time : 50")]
    [InlineData(20, "Level4", "Bottles : 13", "Bullets : 18", "Time : 45")]
    public void RoundIsSetUpForTheLevelInItsScene(int level, string scene, string bottles, string bullets, string time)
    {
        PlayerPrefs.SetInt("Level" + level + "Lock", 0);
        Play("play " + level, "wait 3");
        Assert.Equal(scene, Application.loadedLevelName);
        // Levels share scenes, so level 11 uses the Level1 scene but shows 14 bottles.
        Assert.Equal(new[] { bottles, bullets, time }, new[] { "BottlesText", "BulletsText", "TimeText" }
            .Select(text => GameObject.Find(text).GetComponent<Text>().text));
        // The number after the last space in the label must match the bottle objects the scene
        // placed.
        Assert.Equal(bottles.Split(' ').Last(), SceneController.Instance.bottlesObject.Length.ToString());
        Assert.Equal(time.Split(' ').Last(), Top(0));
    }

    [Fact]
    public void OkHidesTheObjectiveAndRunsTheTimer()
    {
        Play("play 1", "ok", "wait 2");
        Assert.Null(GameObject.Find("OKButton"));
        // After two seconds the timer has gone from 15 to 13.
        Assert.Equal("13", Top(0));
    }

    [Theory]
    [InlineData(1, 540, 0, 222.2f, 0)]
    [InlineData(1, 0, -1920, 182.2f, 11)]
    [InlineData(20, 108, 0, 259.55f, 0)]
    [InlineData(7, -108, 0, 257.85f, 0)]
    public void DragTurnsFromTheStartViewWithinTheLimits(int level, int dx, int dy, float yaw, float pitch)
    {
        // Fixes the screen at 1080 by 1920, so the drag sizes give fixed angles.
        Game.Start(1080, 1920);
        Start(level);
        // Two half drags add up to the full offset.
        Play($"drag {dx / 2} {dy / 2}", $"drag {dx / 2} {dy / 2}");
        // From level 1's start yaw of 182.2, a 540 pixel drag gives 222.2, while the -1920 drag
        // leaves the yaw unchanged and only sets the pitch to 11.
        Assert.Equal(yaw, Yaw, 0.01f);
        Assert.Equal(pitch, SceneController.Instance.fpsCamera.transform.eulerAngles.x, 0.01f);
    }

    [Theory]
    [InlineData("pause")]
    [InlineData("dialog")]
    public void NoTurningWhilePausedOrTheDialogShows(string cover)
    {
        Start(1);
        if (cover == "pause")
        {
            Play("pause");
        }
        else
        {
            // Twenty seconds passes level 1's 15 second timer, so the result dialog is up.
            Play("wait 20");
        }
        Play("drag 300 0");
        // The yaw is still level 1's start value, so the drag was ignored.
        Assert.Equal(182.2f, Yaw, 0.01f);
    }

    [Theory]
    [InlineData(3, 1080, -8.6f)]
    [InlineData(3, 1440, -11.77f)]
    [InlineData(13, 1080, -23.26f)]
    public void StartPoseMovesCloserOnLowScreens(int level, int height, float z)
    {
        // Width follows 16:9, so height 1080 gives 1920 and 1440 gives 2560.
        Game.Start(height * 16 / 9, height);
        Start(level);
        Assert.Equal(z, SceneController.Instance.fpsCamera.transform.localPosition.z, 0.01f);
        // Clearing the round checks that every bottle can still be hit from the moved pose.
        ClearRound();
        Assert.Equal("complete", Sprite("Lable"));
    }

    [Fact]
    public void FireBreaksTheBottleAhead()
    {
        Start(1);
        GameObject gun = SceneController.Instance.Gun;
        // Clicks the fire button directly instead of going through the command.
        SceneController.Instance.fireButton.onClick.Invoke();
        GameObject bottle = SceneController.Instance.bottlesObject[0];
        GameObject particles = bottle.transform.GetChild(0).gameObject;
        // Shots fall from 7 to 06 and the score reaches 10, but the bottle count has not dropped
        // yet.
        Assert.Equal(new[] { "04", "06", "10" }, new[] { Top(1), Top(2), Top(3) });
        Assert.True(particles.activeInHierarchy && gun.transform.GetChild(0).gameObject.activeInHierarchy);
        Assert.Equal(bottle.GetComponent<MeshRenderer>().material.color, particles.GetComponent<ParticleSystem>().startColor);
        Assert.Contains("(sound) BottleAudio", output.ToString());
        Play("fire", "wait 2");
        // Two hits and a wait bring the count from 4 down to 02.
        Assert.Equal("02", Top(1));
        Assert.False(bottle.activeInHierarchy || particles.activeInHierarchy || gun.transform.GetChild(0).gameObject.activeInHierarchy);
        Assert.Equal(343.594f, gun.transform.eulerAngles.z, 0.01f);
    }

    [Fact]
    public void AMissStillSpendsTheShot()
    {
        Start(1);
        Miss(1);
        Play("wait 2");
        // The missed shot is spent, and the bottles and score stay unchanged.
        Assert.Equal(new[] { "04", "06", "00" }, new[] { Top(1), Top(2), Top(3) });
    }

    [Theory]
    [InlineData(1, true, 1, "complete", "Level2Lock")]
    [InlineData(5, true, 5, "complete", "Level6Lock")]
    [InlineData(20, false, 1, "all levels complete", null)]
    public void CompletionSavesScoreAndUnlocksTheNextLevel(int level, bool next, int currentLevel, string label, string unlocked)
    {
        // A seeded total of 100 shows that the round score is added, not stored on its own.
        PlayerPrefs.SetInt("TotleScore", 100);
        Start(level);
        ClearRound();
        Assert.Equal(label, Sprite("Lable"));
        Assert.Equal(next, Game.DialogPart("NextLevelButton").gameObject.activeInHierarchy);
        // For level 20 this reads 1, which is also the default passed to GetInt.
        Assert.Equal(currentLevel, PlayerPrefs.GetInt("CurrentLevel", 1));
        if (unlocked != null)
        {
            // The default of 1 makes the check fail when the key was never written.
            Assert.Equal(0, PlayerPrefs.GetInt(unlocked, 1));
        }
        int score = int.Parse(Top(3));
        Assert.Equal(100 + score, PlayerPrefs.GetInt("TotleScore"));
        Assert.Equal("TotalScore: " + (100 + score), Game.DialogPart("Image1/TotalScoreText").GetComponent<Text>().text);
        Assert.True(GoogleMobileAdsScript.Instance.rewardBasedVideo.IsLoaded());
    }

    [Theory]
    [InlineData(true, "play", "Level3", "05")]
    [InlineData(false, "home", "Home", null)]
    public void OutOfShotsOffersTheVideoOnlyWhenLoaded(bool completedBefore, string homeSprite, string scene, string shots)
    {
        // With completedBefore the round is level 2, whose scene is Level3.
        Start(1, completedBefore);
        Miss(int.Parse(Top(2)));
        // The home button shows "play" when the video is offered and "home" otherwise.
        Assert.Equal(homeSprite, Sprite("HomeButton"));
        Assert.Equal(completedBefore, Game.DialogPart("Image1/videoMsgText").gameObject.activeInHierarchy);
        Play("home");
        Assert.Equal(scene, Application.loadedLevelName);
        if (completedBefore)
        {
            // Taking the video stays in the level with 05 shots and closes the dialog.
            Assert.Equal(shots, Top(2));
            Assert.False(HomeController.dialogGameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void TimeOutFails()
    {
        Start(1);
        Play("wait 15");
        // At exactly 15 seconds no dialog shows yet.
        Assert.False(HomeController.dialogGameObject.activeInHierarchy);
        Play("wait 5");
        Assert.Equal("fail", Sprite("Lable"));
        Assert.Equal("TimeFail", SceneController.Instance.str);
    }

    [Theory]
    [InlineData(1, "Level3", 2)]
    [InlineData(10, "Level1", 11)]
    [InlineData(12, "Level3", 13)]
    [InlineData(14, "Level5", 15)]
    [InlineData(19, "Level4", 20)]
    public void NextOpensTheNextLevelInItsScene(int level, string scene, int next)
    {
        Start(level);
        ClearRound();
        Game.Do("next");
        Assert.Equal(scene, Application.loadedLevelName);
        Assert.Equal(next, HomeController.currentLevel);
        Assert.Equal(next, PlayerPrefs.GetInt("CurrentLevel"));
        // The loading canvas must be hidden once the next scene is in place.
        Assert.False(HomeController.LoadingCanvas.activeInHierarchy);
        Play("ok");
        ClearRound();
        Assert.Equal("complete", Sprite("Lable").Split(' ').Last());
    }

    [Fact]
    public void NextAfterAFailureRefillsTheRound()
    {
        Start(1);
        Play("fire", "wait 2");
        // One hit uses 1 of 7 shots, and six misses empty the gun.
        Miss(6);
        Play("next");
        // Next refills bottles, shots and score and turns the camera back to its start yaw.
        Assert.Equal(new[] { "04", "07", "00" }, new[] { Top(1), Top(2), Top(3) });
        Assert.Equal(182.2f, Yaw, 0.01f);
        Assert.All(SceneController.Instance.bottlesObject, bottle => Assert.True(bottle.activeInHierarchy && bottle.GetComponent<MeshCollider>().enabled));
        // Sixteen seconds fails only because the timer restarted at 15.
        Play("wait 16");
        Assert.Equal("fail", Sprite("Lable"));
    }

    [Theory]
    [InlineData("home", false)]
    [InlineData("leave", false)]
    [InlineData("leave", true)]
    public void HomeDropsTheSharedObjectsAndPlaysAgain(string way, bool secondLevel)
    {
        Start(1, secondLevel);
        GameObject top = HomeController.TopGameObject;
        Play(way == "home" ? "wait 20" : "pause", way);
        Assert.Equal("Home", Application.loadedLevelName);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(top == null);
        Play("play 1");
        Assert.Equal("Level1", Application.loadedLevelName);
        // Replaying shows a full 07 shots, so no round state carries over.
        Assert.Equal("07", Top(2));
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void PauseFreezesAndIgnoresShots(bool secondLevel)
    {
        Start(1, secondLevel);
        string shots = Top(2);
        Play("pause", "fire", "wait 3");
        // The timer freezes at time scale 0 while the shot is ignored.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(shots, Top(2));
        Assert.True(HomeController.TopGameObject.transform.GetChild(6).gameObject.activeInHierarchy);
        Assert.Equal("play", HomeController.TopGameObject.transform.GetChild(4).GetComponent<Image>().sprite.name);
        // A second pause toggles back.
        Play("pause");
        Assert.Equal(1, Time.timeScale);
        Assert.Equal("pause", HomeController.TopGameObject.transform.GetChild(4).GetComponent<Image>().sprite.name);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void SoundOffStopsMusicAndBottleSound(bool soundOff)
    {
        if (soundOff)
        {
            // The command runs at home before the level opens.
            Play("sound");
        }
        Start(1);
        Play("fire");
        Assert.Equal(soundOff ? 0 : 1, PlayerPrefs.GetInt("Sound", 1));
        Assert.Equal(!soundOff, HomeController.TopGameObject.GetComponent<AudioSource>().isPlaying);
        Assert.Equal(!soundOff, SceneController.Instance.bottleAudio.isPlaying);
    }

    [Fact]
    public void InterstitialIsShownOnNext()
    {
        Start(1);
        ClearRound();
        // Finishing the round alone shows no interstitial; only "next" does.
        Assert.DoesNotContain("InterstitialAd shown", output.ToString());
        Play("next");
        Assert.Contains("InterstitialAd shown", output.ToString());
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void LastShotOnTheLastBottleIsNoFailure(bool waitForTheCount)
    {
        Start(14);
        Enumerable.Range(0, 5).ToList().ForEach(shot => Play("fire"));
        // "wait 0" fires the last shot before the count drops, and the round must still complete.
        Play(waitForTheCount ? "wait 2" : "wait 0", "fire", "wait 2");
        Assert.Equal("complete", Sprite("Lable"));
    }
}
