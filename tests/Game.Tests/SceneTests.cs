/*
 * Builds the Player's scene inside the test process and drives it with the same command runner, so
 * tests can read and set game objects directly between typed commands. SceneFixture points the
 * save and data folders at new folders, sends console output to a buffer and builds the scene
 * once. xUnit shares that fixture through the "scene" collection, so the tests run one after
 * another on the same state, and each undoes in finally what it changed, such as the stubbed
 * advert answer, a running game, open dialogs or the start column. The last test starts this
 * assembly as a new process, whose entry TestHost.Main builds the scene, loads it again and prints
 * the result.
 */
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>The Player's scene, built once in this process (static state allows one a process).</summary>
public class SceneFixture
{
    /// <summary>
    /// Everything the scene prints lands here; Do reads back only what was added after its start.
    /// </summary>
    readonly StringWriter output = new StringWriter();
    public readonly string Saves = Run.NewFolder();

    public SceneFixture()
    {
        // The same variables Run.Player gives the Player process, set before the build; the data
        // folder is a copy, so editor saves never touch src.
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Saves);
        Environment.SetEnvironmentVariable("DATA_PATH", Run.CopyOfData());
        Console.SetOut(output);
        Scene.Build();
        // Gets past the flash screen, as Run.Start does for the Player.
        Do("wait 2");
    }

    /// <summary>Runs typed commands as the Player does and returns what they printed.</summary>
    public string Do(string script)
    {
        int from = output.GetStringBuilder().Length;
        // Each non-empty line is run as one Player command; empty lines from a trailing newline
        // are skipped.
        foreach (string line in script.Split('\n', StringSplitOptions.RemoveEmptyEntries)) Program.Run(line);
        string printed = output.ToString().Substring(from);
        Assert.DoesNotContain("exception:", printed);
        return printed;
    }

    /// <summary>What the set chooser's Play button does for level 1.</summary>
    public void PlayLevel1()
    {
        // Hiding every dialog first leaves the play dialog as the only one open.
        GUIManager.Instance.OnHideAllDialog();
        GameController.Instance.CurrentLevel = 1;
        GUIManager.Instance.OnShowDialog<DialogPlay>("Dialog/Play");
        Do("wait 0.5");
    }
}

/// <summary>
/// One SceneFixture is made for all tests in this collection, which xUnit runs one at a time.
/// </summary>
[CollectionDefinition("scene")]
public class SceneCollection : ICollectionFixture<SceneFixture> { }

[Collection("scene")]
public class SceneTests
{
    readonly SceneFixture scene;
    public SceneTests(SceneFixture scene) => this.scene = scene;

    [Fact]
    public void HelpWithAFinishedVideoSlowsTimeForItsDurationThenHidesTheButton()
    {
        // The stubbed advert result is static; Finished makes the video succeed, and finally sets
        // it back to Failed, which the other tests expect.
        Advertisement.answer = ShowResult.Finished;
        try
        {
            scene.PlayLevel1();
            scene.Do("click Play(Clone)/Panel/Help\nwait 2");
            Assert.True(GameController.Instance.IsTimeScaled);
            // The test expects about 1.5 of the level's 60 seconds counted while time runs scaled;
            // 3.1 seconds later the scaling has ended and the Help button is gone.
            Assert.InRange(GameController.Instance.PercentTime * 60, 1.45f, 1.55f);
            scene.Do("wait 3.1");
            Assert.False(GameController.Instance.IsTimeScaled);
            Assert.DoesNotContain("Play(Clone)/Panel/Help", scene.Do("screen"));
        }
        finally
        {
            Advertisement.answer = ShowResult.Failed;
            GameController.Instance.Stop();
        }
    }

    [Fact]
    public void LockedBackgroundSetUnlockedByAFinishedVideoIsTheOnlyOneOwned()
    {
        Advertisement.answer = ShowResult.Finished;
        try
        {
            GUIManager.Instance.OnHideAllDialog();
            GUIManager.Instance.OnShowDialog<DialogBuySet>("Dialog/BuySet");
            string screen = scene.Do("click BuySet(Clone)/Panel/Background3\nwait 0.1\nscreen");
            // Clicking the locked Background3 with a finished video unlocks and selects it, shown
            // as background_4; the saved list then marks index 3 alone as owned, so set 0 shows
            // its lock.
            Assert.Contains("Canvas/Background: image background_4", screen);
            Assert.Contains("BuySet(Clone)/Panel/Preview: image preview_background_4", screen);
            Assert.DoesNotContain("Background3/Lock", screen);
            Assert.Contains("Background0/Lock", screen);
            PlayData saved = JsonUtility.FromJson<PlayData>(File.ReadAllText(Path.Combine(scene.Saves, "PlayData.json")));
            Assert.Equal(new[] { false, false, false, true, false, false }, saved.setsBackground);
        }
        finally
        {
            Advertisement.answer = ShowResult.Failed;
            GUIManager.Instance.OnHideAllDialog();
        }
    }

    [Fact]
    public void MessageBoxAnswersYesNoAndOkAndPausesARunningGameUntilClosed()
    {
        int calls = 0;
        // YES_NO shows Yes and No but no OK; No closes without calling back and Yes calls back
        // once.
        GUIManager.Instance.ShowMessageBox("Title", "Sure?", MESSAGETYPE.YES_NO, () => calls++);
        string screen = scene.Do("wait 0.5\nscreen");
        Assert.Contains("MessageBox(Clone)/Panel/Title: text \"Title\"", screen);
        Assert.Contains("MessageBox(Clone)/Panel/Yes", screen);
        Assert.DoesNotContain("MessageBox(Clone)/Panel/OK", screen);
        scene.Do("click MessageBox(Clone)/Panel/No\nwait 0.5");
        Assert.Equal(0, calls);
        Assert.DoesNotContain("MessageBox(Clone)", scene.Do("screen"));
        GUIManager.Instance.ShowMessageBox("Sure?", MESSAGETYPE.YES_NO, () => calls++);
        scene.Do("click MessageBox(Clone)/Panel/Yes\nwait 0.5");
        Assert.Equal(1, calls);
        Assert.DoesNotContain("MessageBox(Clone)", scene.Do("screen"));

        scene.PlayLevel1();
        // An OK message shown during play stops the game until OK both calls back and resumes it.
        GUIManager.Instance.ShowMessageBox("Paused", MESSAGETYPE.OK, () => calls++);
        Assert.False(GameController.Instance.IsPlaying);
        scene.Do("click MessageBox(Clone)/Panel/OK\nwait 0.5");
        Assert.Equal(2, calls);
        Assert.True(GameController.Instance.IsPlaying);
        GameController.Instance.Stop();
    }

    [Fact]
    public void NotificationsSlideInAndOutAndTheLatestWaitingOneFollows()
    {
        // Three messages are queued at once: the first slides in to y 0, the third follows it,
        // then the second, and at the end the panel is back at y 150 and complete.
        foreach (string message in new[] { "first", "second", "third" }) GUIManager.Instance.ShowNotification(message);
        Notification notification = Object.FindObjectOfType<Notification>();
        scene.Do("wait 0.3");
        Assert.Equal("first", notification.txtContent.text);
        Assert.Equal(0, notification.panel.localPosition.y, 3);
        scene.Do("wait 1.2");
        Assert.Equal("third", notification.txtContent.text);
        scene.Do("wait 1.4");
        Assert.Equal("second", notification.txtContent.text);
        scene.Do("wait 1.5");
        Assert.True(notification.IsGetComplete());
        Assert.Equal(150, notification.panel.localPosition.y, 3);
    }

    [Fact]
    public void AdCallbacksRunOnceEachNowOrAtTheEndOfTheFrameUntilRemoved()
    {
        int success = 0, fail = 0;
        AdManager.AdCallback onSuccess = () => success++, onFail = () => fail++;
        AdManager ads = AdManager.Instance;
        // onSuccess is added twice, once with true; the test expects success to stay 1 throughout,
        // while the fail callback added with true runs only after a frame and not again once
        // removed.
        ads.AddSuccessCallback(onSuccess);
        ads.AddSuccessCallback(onSuccess, true);
        ads.AddFailCallback(onFail, true);
        ads.InvokeSuccessCallback();
        ads.InvokeFailCallback();
        Assert.Equal(1, success);
        Assert.Equal(0, fail);
        scene.Do("wait 0.05");
        Assert.Equal(1, fail);
        ads.RemoveSuccessCallback(onSuccess);
        ads.RemoveFailCallback(onFail);
        ads.InvokeSuccessCallback();
        ads.InvokeFailCallback();
        scene.Do("wait 0.05");
        Assert.Equal(1, success);
        Assert.Equal(1, fail);

        // One frame runs with test mode on before it is turned back off.
        ads.testMode = true;
        scene.Do("wait 0.05");
        ads.testMode = false;
    }

    [Fact]
    public void EachBackgroundSetBeginsAndPlaysItsWin()
    {
        BackgroundManager backgrounds = BackgroundManager.Instance;
        // Chooses set index 0 to 5, starts it, lets one frame pass, wins, then waits the given
        // seconds and returns the screen.
        string Win(int set, float seconds)
        {
            backgrounds.ChooseBackground(set);
            backgrounds.StartGame();
            scene.Do("wait 0.05");
            backgrounds.Win();
            return scene.Do($"wait {seconds}\nscreen");
        }
        // Sound is on so the farm set's chicken and pig sounds are printed; finally turns it off
        // and ends the background.
        SoundManager.Instance.OnChangeSettingSound(true);
        try
        {
            Win(0, 1.1f);
            Assert.Equal(1, Object.FindObjectOfType<BGSet1>().m_Plant.transform.localScale.x, 3);
            Assert.Contains("BGSet2(Clone)/Baby: sprite baby_happy", Win(1, 1.1f));
            Assert.Equal(1, Object.FindObjectOfType<BGSet2>().m_ImgFill.fillAmount, 3);
            Win(2, 1.1f);
            Assert.Equal(1, Object.FindObjectOfType<BGSet3>().m_Plant.transform.localScale.x, 3);
            // Set index 3 needs the longest wait, 6.1 seconds, before its sounds and the dung's
            // place and angle are checked.
            string set4 = Win(3, 6.1f);
            Assert.Contains("sound: chicken", set4);
            Assert.Contains("sound: pig", set4);
            Assert.Contains("BGSet4(Clone)/Dung: sprite dung at (560, 140) rot 90", set4);
            Assert.Contains("BGSet5(Clone)/Tank: sprite tank_full", Win(4, 0.6f));
            Assert.Contains("BGSet6(Clone)/ParticleWin: sprite particle_win", Win(5, 0.1f));
        }
        finally
        {
            SoundManager.Instance.OnChangeSettingSound(false);
            backgrounds.End();
        }
    }

    [Fact]
    public void PathRunsFromStartToEndThroughStraightAndRoundPipesOnly()
    {
        // Copies the rows before changing one character, so the arrays passed in stay as they
        // were.
        string[] Set(string[] rows, int row, int col, char value)
        {
            rows = (string[])rows.Clone();
            rows[row] = rows[row].Remove(col, 1).Insert(col, value.ToString());
            return rows;
        }
        // Level 1 is read from src, not the fixture's copy, so editor changes in other tests
        // cannot alter it.
        string[] level = JsonUtility.FromJson<LevelsData>(File.ReadAllText(Path.Combine(Run.Src, "Resources", "levels.json"))).levels[0].rows.ToArray();
        // Changing cells (10, 2) and (14, 3) joins the path; each later one-cell change from this
        // solved grid must break it again.
        string[] solved = Set(Set(level, 10, 2, '2'), 14, 3, '2');
        bool Joined(string[] rows)
        {
            PipeMatrix.Instance.LoadMatrix(rows);
            scene.Do("wait 0.05");
            return PipeMatrix.Instance.HasGoodPath();
        }
        GameController.Instance.Stop();
        Assert.True(Joined(solved));
        Assert.False(Joined(level));
        Assert.False(Joined(Set(solved, 9, 2, '1')));
        Assert.False(Joined(Set(solved, 15, 3, '1')));
        Assert.False(Joined(Set(solved, 14, 3, '3')));
        Assert.False(Joined(Set(solved, 4, 2, '0')));

        string[] ring = { "112112", "122122", "111211", "222122", "211121", "212112", "221111", "222212", "021112", "313213", "300000", "002102", "110100", "220113", "122010", "103132" };
        PipeMatrix.Instance.LoadMatrix(ring);
        scene.Do("wait 0.05");
        bool ringJoined = true;
        // The walk runs on a background thread joined with a 5-second limit, so a walk that never
        // ends fails the test rather than hanging the run; the ring must not count as joined.
        Thread walk = new Thread(() => ringJoined = PipeMatrix.Instance.HasGoodPath()) { IsBackground = true };
        walk.Start();
        Assert.True(walk.Join(5000));
        Assert.False(ringJoined);

        PipeMatrix.Instance.Clear();
        // Moving the start to column 2 needs Clear and Init to take effect; the solved grid is
        // still expected to join, and finally restores column 1.
        PipeMatrix.Instance.m_Start_Y = 2;
        PipeMatrix.Instance.Init();
        try
        {
            Assert.True(Joined(solved));
        }
        finally
        {
            PipeMatrix.Instance.Clear();
            PipeMatrix.Instance.m_Start_Y = 1;
            PipeMatrix.Instance.Init();
        }
    }

    [Fact]
    public void AFingerRestingOnAPipeTurnsItOnce()
    {
        scene.PlayLevel1();
        try
        {
            for (int frame = 0; frame < 40; frame++)
            {
                // A touch that begins and then stays still for 40 frames of 1/60 second; the pipe
                // at (2, 2) must end with Rotations 2, the same as after one tap.
                Input.touches.Add(new Touch { position = new Vector2(310, 840), phase = frame == 0 ? TouchPhase.Began : TouchPhase.Stationary });
                Engine.Frame(1 / 60f);
            }
            scene.Do("wait 0.5");
            Assert.Equal(2, PipeMatrix.Instance.PipeAt(new Pair<int, int>(2, 2)).Rotations);
        }
        finally
        {
            GameController.Instance.Stop();
        }
    }

    [Fact]
    public void SmallPartsDoWhatTheirCallsSay()
    {
        DebugScreen debug = DebugScreen.Instance;
        debug.AddText("first");
        debug.AddText("second");
        Text[] lines = debug.content.Cast<Transform>().Select(t => t.GetComponent<Text>()).ToArray();
        // Lines are listed newest first with their number, and the two differ in red.
        Assert.Equal(new[] { "2\tsecond", "1\tfirst" }, lines.Select(l => l.text));
        Assert.NotEqual(lines[0].color.r, lines[1].color.r);
        debug.ClearScreen();
        scene.Do("wait 0.05");
        // The lines are counted again only after a frame has passed.
        Assert.Equal(0, debug.content.childCount);

        GUIManager.Instance.OnShowDialog<RankDialog>("Dialog/Ranking");
        // The Friends tab swaps the title, marks itself active, leaves World inactive and shows no
        // rows.
        string tabs = scene.Do("click TabFriends\nscreen");
        Assert.Contains("Ranking(Clone)/Panel/TabTitle: image title_friends", tabs);
        Assert.Contains("Ranking(Clone)/Panel/TabFriends: image tab_friends_active", tabs);
        Assert.Contains("Ranking(Clone)/Panel/TabWorld: image tab_world |", tabs);
        Assert.DoesNotContain("Row(Clone)", tabs);
        GUIManager.Instance.OnHideAllDialog();

        BackgroundManager.Instance.ChooseBackground(0);
        BackgroundManager.Instance.StartGame();
        scene.Do("wait 0.05");
        Flower flower = Object.FindObjectOfType<Flower>();
        // HPPercent is kept between 0 and 1 and picks the sprite: 0.6 gives flower_3, 2 becomes 1
        // with flower_4, −1 becomes 0 with flower_1; FulFill reaches 1 within 2.2 seconds.
        flower.HPPercent = 0.6f;
        Assert.Equal("flower_3", flower.GetComponent<SpriteRenderer>().sprite.name);
        flower.HPPercent = 2;
        Assert.Equal(("flower_4", 1f), (flower.GetComponent<SpriteRenderer>().sprite.name, flower.HPPercent));
        flower.HPPercent = -1;
        Assert.Equal(("flower_1", 0f), (flower.GetComponent<SpriteRenderer>().sprite.name, flower.HPPercent));
        flower.FulFill();
        scene.Do("wait 2.2");
        Assert.Equal(1, flower.HPPercent);
        BackgroundManager.Instance.End();

        PipeMatrix.Instance.LoadBackground();
        string cells = scene.Do("screen");
        // The background grid has 48 cells, its corners at (110, 1040) and (610, 340).
        Assert.Equal(48, cells.Split('\n').Count(l => l.StartsWith("PipeMatrix/Cell(Clone)")));
        Assert.Contains("sprite cell_background at (110, 1040)", cells);
        Assert.Contains("sprite cell_background at (610, 340)", cells);
        PipeMatrix.Instance.LoadMatrixNoInstantiates();
        int[] turns = Engine.Roots.Select(g => g.GetComponent<Pipe>()).Where(p => p != null).Select(p => p.Rotations).ToArray();
        Assert.Equal(48, turns.Length);
        // Without loaded rows the 48 pipes come out evenly spread, 12 at each rotation 0 to 3.
        Assert.All(new[] { 0, 1, 2, 3 }, r => Assert.Equal(12, turns.Count(t => t == r)));
        PipeMatrix.Instance.Clear();
    }

    [Fact]
    public void LoadingTheSceneAgainReplacesItAndStartsAfresh()
    {
        // A new process gets its own static state, so the scene can be loaded again there without
        // disturbing the fixture's scene.
        ProcessStartInfo start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Game.Tests.dll")) { RedirectStandardOutput = true };
        start.Environment["PERSISTENT_DATA_PATH"] = Run.NewFolder();
        using Process host = Process.Start(start);
        string output = host.StandardOutput.ReadToEnd();
        host.WaitForExit();
        Assert.Contains("old destroyed: True, new found: True", output);
        Assert.Contains("Home(Clone)/Panel/Play", Run.Screen(output));
        Assert.DoesNotContain("Canvas/Flash", Run.Screen(output));
    }
}

/// <summary>This test project's own start, for the run that loads the scene again.</summary>
public static class TestHost
{
    public static void Main()
    {
        // Registers "Main" so that loading it by name runs Scene.Build again.
        UnityEngine.SceneManagement.SceneManager.Add("Main", Scene.Build);
        Scene.Build();
        Program.Run("wait 2");
        GUIManager old = GUIManager.Instance;
        // Loads the scene again and lets a frame pass; the old GUIManager must then compare equal
        // to null while a new one is found.
        old.OnLoadScene("Main");
        Program.Run("wait 0.05");
        Console.WriteLine("old destroyed: " + (old == null) + ", new found: " + (GUIManager.Instance != null));
        // Waits through the new flash screen so the last screen shows Home alone.
        Program.Run("wait 2");
        Program.Run("screen");
    }
}
