/*
 * Plays the example level through Level's actions and checks the block's position, the HUD's
 * Animator states, saved progress and the game's printed output. Each test gets its own instance,
 * so the constructor gives every test a fresh temporary PlayerPrefs file and a newly loaded level
 * 1. Output captures what the stubs print while an action runs, which is how sounds, ads and
 * Android calls are checked. Positions are compared to three decimal places, since rolling through
 * quaternions leaves small float errors.
 */
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Drives the example's level as a player would; one class, so that the engine's static scene is
// never shared by two tests at once.
public class GameTests
{
    public GameTests()
    {
        // A new file per test keeps saved stars, records and unlocks from leaking between tests;
        // setting path also drops the cached values.
        PlayerPrefs.path = Path.GetTempFileName();
        Level.Start();
    }

    static string Output(Action act)
    {
        var previous = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        // Console.Out is restored even when the action throws.
        try { act(); } finally { Console.SetOut(previous); }
        return output.ToString();
    }

    static void Play(params string[] actions)
    {
        foreach (var action in actions)
            Level.Do(action);
    }

    static void AssertAt(float x, float y, float z)
    {
        var position = Level.block.transform.position;
        Assert.Equal(x, position.x, 3);
        Assert.Equal(y, position.y, 3);
        Assert.Equal(z, position.z, 3);
    }

    static bool HudShows(string state) => Level.hud.GetComponent<Animator>().GetBool(state);

    [Fact]
    public void RollsLandOverTheRightEdgeAndCountSteps()
    {
        Play("up");
        // Up from standing on S at (0, 1, -3) lies across rows 1 and 2; right shifts that to index
        // 4; down stands it on s at row 0, index 4: three steps.
        AssertAt(1.5f, 0.5f, -3);
        Play("right");
        AssertAt(1.5f, 0.5f, -4);
        Play("down");
        AssertAt(0, 1, -4);
        Assert.Equal(3, GameController.Instance.movesNumber);
        Assert.Equal("3", Level.hud.steps.text);

        // A slow drag moves once its whole way passes dist, not each frame's step.
        Level.Swipe(0, 20);
        // Moves of 20 a frame from 200 to 300: no single step reaches dist 50, but the whole drag
        // reaches 100, so the block rolls up once.
        for (int y = 240; y <= 300; y += 20)
        {
            Level.Run(1);
            Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(200, y) } };
        }
        Level.Run(Level.FramesPerAction);
        AssertAt(1.5f, 0.5f, -4);
    }

    [Fact]
    public void FallsOffTheBoardHalfOffAndOnTheWeakTileEndTheGame()
    {
        // Down from S leaves the board; the block is still moving 40 frames in and shows Game Over
        // only after 40 more.
        Level.Swipe(0, -100);
        Level.Run(40);
        Assert.True(GameController.Instance.moveBlock);
        Assert.False(HudShows("GameOver"));
        Level.Run(40);
        Assert.True(HudShows("GameOver"));
        // Up, right, right leaves one half on the closed bridge at row 1, index 5; left, left ends
        // standing on W at index 0.
        foreach (var fall in new[] { new[] { "up", "right", "right" }, new[] { "left", "left" } })
        {
            Play("restart");
            Play(fall);
            Assert.True(HudShows("GameOver"));
            Assert.False(Level.block.activeSelf);
        }
        // Build never gives a tile a Rigidbody, so this one was added during the fall.
        Assert.NotNull(Level.Tile('W').GetComponent<Rigidbody>());
    }

    [Fact]
    public void AWinSavesStarsRecordAndUnlocksTheNextLevel()
    {
        // Up, up goes from S to standing on F at row 3, index 3, in two steps; the saved indexes
        // are 1 stars, 2 record, 3 completed and, for level 2, 0 unlocked.
        Play("up", "up");
        Assert.True(HudShows("Win"));
        Assert.Equal("3 stars", Level.hud.starImage.sprite.name);
        Assert.Equal("New record: 7478", Level.hud.score_text.text);
        Assert.Equal(3, LevelController.GetLevelData(1, 1));
        Assert.Equal(7478, LevelController.GetLevelData(1, 2));
        Assert.Equal(1, LevelController.GetLevelData(1, 3));
        Assert.Equal(1, LevelController.GetLevelData(2, 0));
        Assert.Equal(2, PlayerPrefs.GetInt("LAST_LEVEL"));

        Play("restart");
        // Eight steps give 1 star, and the lower score leaves the saved 3 stars and the record
        // unchanged.
        Play("right", "left", "right", "left", "right", "left", "up", "up");
        Assert.Equal("1 stars", Level.hud.starImage.sprite.name);
        Assert.StartsWith("Score: ", Level.hud.score_text.text);
        Assert.Equal(3, LevelController.GetLevelData(1, 1));
        Assert.Equal(7478, LevelController.GetLevelData(1, 2));

        Play("restart", "up");
        // 900 frames are 15 s of waiting between the two moves.
        Level.Run(900);
        Play("up");
        Assert.Equal("Score: 499", Level.hud.score_text.text);
    }

    [Fact]
    public void WinningTheLastPlayableLevelDisablesNextLevel()
    {
        // Builds the same map as level 35; a win there leaves Next level disabled and gray and
        // level 36 still locked.
        Level.Start(35);
        Play("up", "up");
        Assert.False(Level.hud.nextLVLButton.GetComponent<Button>().enabled);
        Assert.Equal(Color.gray, Level.hud.nextLVLButton.GetComponent<Image>().color);
        Assert.Equal(0, LevelController.GetLevelData(36, 0));
    }

    [Fact]
    public void TimerRunsFromTheFirstMoveAndNotWhilePaused()
    {
        Level.Run(120);
        // 120 frames before any move leave the timer at zero.
        Assert.Equal(0, GameController.Instance.timer);
        Play("up");
        float timer = GameController.Instance.timer;
        // One action runs 75 frames, 1.25 s, which lies inside 1.2 to 1.3.
        Assert.InRange(timer, 1.2f, 1.3f);
        Level.Run(60);
        int seconds = (int)GameController.Instance.timer;
        // The label may trail the timer by up to one second, hence the range.
        Assert.InRange(int.Parse(Level.hud.time.text), seconds - 1, seconds);
        Play("pause");
        timer = GameController.Instance.timer;
        Level.Run(120);
        Assert.Equal(timer, GameController.Instance.timer);
    }

    [Fact]
    public void PausedBlockIgnoresSwipes()
    {
        Play("pause", "up");
        Assert.True(HudShows("Pause"));
        Assert.True(Level.block.GetComponent<Animator>().GetBool("Pause"));
        AssertAt(0, 1, -3);
        // The second pause toggles the pause off, so the same swipe now rolls the block.
        Play("pause", "up");
        AssertAt(1.5f, 0.5f, -3);
    }

    [Fact]
    public void HudButtonsLoadLevels()
    {
        var game = GameController.Instance;
        // Restarting reloads level 1 with a new GameController.
        Assert.Contains("plays clip 6", Output(() => Play("restart")));
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotSame(game, GameController.Instance);
        Play("next");
        Assert.Equal(2, Application.loadedLevel);
        Play("menu");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void SwitchTogglesTheBridgeWithItsSoundAndOneSidedOnlyWhileStanding()
    {
        var bridge = Level.Tile('B').GetComponent<Animator>();
        var platform = Level.Tile('s').GetComponent<PlatformController>();
        // Right from S lies across s and the tile after it; that press opens the bridge and plays
        // clip 2.
        Assert.Contains("plays clip 2", Output(() => Play("right")));
        Assert.True(bridge.GetBool("isOpen"));
        platform.currentType = PlatformController.TYPE.ONESIDE;
        // Left stands the block back on S and right presses s again; with ONESIDE the bridge stays
        // open, and with BASIC the same press closes it.
        Play("left", "right");
        Assert.True(bridge.GetBool("isOpen"));
        platform.currentType = PlatformController.TYPE.BASIC;
        Play("left", "right");
        Assert.False(bridge.GetBool("isOpen"));
    }

    [Fact]
    public void TeleportMovesTheStandingBlockToItsTarget()
    {
        // The second right stands the block on T, so it arrives standing on t at row 3, index 6.
        Assert.Contains("plays clip 1", Output(() => Play("right", "right")));
        AssertAt(3, 1, -6);
        Assert.False(Level.firstCamera.enabled);
        Assert.True(Level.secondCamera.enabled);
        Assert.True(GameController.Instance.playerTeleport);
        Play("left");
        // Left from t lies across indexes 4 and 5 of row 3, centred at z = -4.5.
        AssertAt(3, 0.5f, -4.5f);
    }

    [Fact]
    public void IntroStartsEveryTileAndBlocksInputUntilDone()
    {
        // Loads without Level.Start's frames, so the intro is still running when the first up
        // arrives and the block does not move.
        Application.LoadLevel(1);
        Play("up");
        AssertAt(0, 1, -3);
        var tiles = Level.Tile('S').transform.parent.GetComponentsInChildren<Animator>();
        Assert.Equal(28, tiles.Length);
        Assert.All(tiles, tile => Assert.True(tile.GetBool("Start")));
        Play("up");
        AssertAt(1.5f, 0.5f, -3);
    }

    [Fact]
    public void CameraShakesAroundItsRestPositionThenReturns()
    {
        var shake = Level.firstCamera.GetComponent<CameraShake>();
        var rest = shake.camTransform.localPosition;
        shake.shake = 0.3f;
        // A single frame with shake set moves the camera away from its rest position.
        Engine.Frame();
        Assert.NotEqual(rest, shake.camTransform.localPosition);
        Level.Run(30);
        Assert.Equal(rest, shake.camTransform.localPosition);
        Assert.Equal(0, shake.shake);
    }

    [Fact]
    public void AntialiasingFollowsTheFrameRate()
    {
        QualitySettings.antiAliasing = 0;
        Level.Start();
        // 90 frames at 1/60 s set antialiasing to 2; 100 frames at 1/20 s bring it back to 0.
        Level.Run(90);
        Assert.Equal(2, QualitySettings.antiAliasing);
        for (int i = 0; i < 100; i++)
            Engine.Frame(1 / 20f);
        Assert.Equal(0, QualitySettings.antiAliasing);
    }

    [Fact]
    public void LeaderboardButtonShowsItsSpinnerForASecond()
    {
        Assert.Contains("leaderboard", Output(() => Level.googlePlay.ShowLB()));
        Assert.True(Level.googlePlay.progress.activeSelf);
        Assert.False(Level.googlePlay.image.activeSelf);
        // 61 frames at 1/60 s are just over one second.
        Level.Run(61);
        Assert.True(Level.googlePlay.image.activeSelf);
        Assert.False(Level.googlePlay.progress.activeSelf);
    }

    [Fact]
    public void BackKeySendsTheActivityToTheBackground()
    {
        // The Android stub prints the call, and the bool argument appears as True.
        Assert.Contains("currentActivity.moveTaskToBack(True)", Output(() => Play("back")));
    }

    [Fact]
    public void AdIsPreparedAtStartAndShownOnGameOver()
    {
        // The ad stub is static and keeps its state between tests, so any ad left loaded by an
        // earlier test is shown and cleared first.
        AdObjectScript.instance.ShowAD();
        Level.Start();
        Assert.False(AdObjectScript.instance.isClear);
        Assert.Contains("shows the loaded ad", Output(() => Play("down")));
        Assert.True(AdObjectScript.instance.isClear);
    }

    [Fact]
    public void TimerCallsBackAtItsTime()
    {
        // NextFrame fires after one frame. After 29 frames (about 0.48 s) no 0.5 s timer has
        // fired. After 63 frames (1.05 s) the one-shot and realtime timers have fired once and the
        // repeating one twice, at 0.5 s and 1.0 s.
        int once = 0, repeated = 0, realtime = 0, nextFrame = 0;
        Level.hud.StartCoroutine(Timer.Start(0.5f, () => once++));
        Level.hud.StartCoroutine(Timer.Start(0.5f, true, () => repeated++));
        Level.hud.StartCoroutine(Timer.StartRealtime(0.5f, () => realtime++));
        Level.hud.StartCoroutine(Timer.NextFrame(() => nextFrame++));
        Assert.Equal(0, nextFrame);
        Level.Run(1);
        Assert.Equal(1, nextFrame);
        Level.Run(28);
        Assert.Equal(new[] { 0, 0 }, new[] { once, realtime });
        Level.Run(34);
        Assert.Equal(new[] { 1, 2, 1 }, new[] { once, repeated, realtime });
    }

    [Fact]
    public void LevelProgressIsKeptPerLevelAndIndex()
    {
        LevelController.SetLevelData(5, 2, 1);
        // Reassigning the path drops the cached values, so the reads come from the file that Save
        // wrote.
        PlayerPrefs.path = PlayerPrefs.path;
        Assert.Equal(2, LevelController.GetLevelData(5, 1));
        // Swapping level and index reads keys never set, which give 0.
        Assert.Equal(0, LevelController.GetLevelData(5, 2));
        Assert.Equal(0, LevelController.GetLevelData(1, 5));
    }
}
