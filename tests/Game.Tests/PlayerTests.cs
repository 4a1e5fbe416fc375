/*
 * Drives the Player as a separate process through Run.Player. Each test types a script of commands
 * such as wait, click, tap, type, screen and editor. It then checks the screen dumps picked out by
 * Run.Screen, the printed sound, music and open lines, and the JSON files left in the save or data
 * folder. Saves and Stars seed a new save folder with PlayData.json or PlayerPrefs.json before a
 * run, and PlayData and Saved read PlayData.json back afterwards. Tests that pass one folder to
 * two runs check what the first run stored and the second one loaded.
 */
using System.Text.Json;

/// <summary>Each job of the game, played from the Player's typed commands.</summary>
public class PlayerTests
{
    /// <summary>
    /// Returns a new temporary folder holding only the files given; a null argument leaves that
    /// file out, so the Player starts as if it had never written it.
    /// </summary>
    static string Saves(string playData = null, string prefs = null)
    {
        string saves = Run.NewFolder();
        if (playData != null) File.WriteAllText(Path.Combine(saves, "PlayData.json"), playData);
        if (prefs != null) File.WriteAllText(Path.Combine(saves, "PlayerPrefs.json"), prefs);
        return saves;
    }

    /// <summary>
    /// totalStars is the sum of the given stars, and background sets 0 and 2 and pipe sets 0 and 2
    /// are marked owned; Stars(3, 1, 0, 0, 0, 0) gives totalStars 4.
    /// </summary>
    static string Stars(params int[] stars) =>
        JsonSerializer.Serialize(new { totalStars = stars.Sum(), stars, setsBackground = new[] { true, false, true, false, false, false }, setsPipe = new[] { true, false, true, false } });

    static JsonElement PlayData(string saves) => JsonDocument.Parse(File.ReadAllText(Path.Combine(saves, "PlayData.json"))).RootElement;
    /// <summary>
    /// Removing spaces and newlines lets the stored list be compared with a compact literal such as
    /// "[3,0,0,0,0,0]".
    /// </summary>
    static string Saved(string saves, string list) => PlayData(saves).GetProperty(list).GetRawText().Replace(" ", "").Replace("\n", "");

    /// <summary>
    /// Gives an empty string when no line matches, so EndsWith and DoesNotContain checks still run
    /// when the object is absent.
    /// </summary>
    static string Line(string screen, string part) => screen.Split('\n').FirstOrDefault(l => l.Contains(part)) ?? "";

    [Fact]
    public void StartUpShowsEveryDialogBehindTheFlashScreenThenOnlyHome()
    {
        // Half a second in, every dialog already exists behind the flash screen; 2.5 seconds in,
        // the flash is gone and Home is the only dialog shown.
        string output = Run.Player("wait 0.5\nscreen\nwait 2\nscreen\n");
        string flash = Run.Screen(output, 0), home = Run.Screen(output, 1);
        foreach (string dialog in new[] { "Home", "SelectLevel", "Ranking", "Setting", "BuySet", "More" })
            Assert.Contains("Dialogs/" + dialog + "(Clone)", flash);
        Assert.Contains("Canvas/Flash", flash);
        Assert.DoesNotContain("Canvas/Flash", home);
        Assert.Contains("Home(Clone)/Panel/Play", home);
        Assert.DoesNotContain("SelectLevel(Clone)", home);
    }

    [Fact]
    public void LevelSelectShowsStarsLocksAndTotalAndOpensOnlyAnUnlockedLevel()
    {
        // Item 3 is clicked while locked and answers with a message; after OK closes it, Item 2
        // opens the set chooser and the level list is no longer on screen.
        string output = Run.Player(Run.Start + "click Home(Clone)/Panel/Play\nwait 0.1\nscreen\nclick Item(Clone)[3]\nscreen\nclick OK\nwait 0.5\nclick Item(Clone)[2]\nscreen\n",
            Saves(Stars(3, 1, 0, 0, 0, 0)));
        string levels = Run.Screen(output, 0);
        // The stored stars 3 and 1 add up to the total 4, and six stored entries give Items 0 to
        // 5, the last labelled 6.
        Assert.Contains("StarsTotal: text \"4\"", levels);
        Assert.Contains("Item(Clone)[0]/Stars3", levels);
        Assert.Contains("Item(Clone)[1]/Stars1", levels);
        Assert.Contains("Item(Clone)[5]/Name: text \"6\"", levels);
        Assert.DoesNotContain("Item(Clone)[6]", levels);
        // Item 2 follows a level with one star and is open; Item 3 follows a level with none and
        // shows its lock.
        Assert.DoesNotContain("Item(Clone)[2]/Lock", levels);
        Assert.Contains("Item(Clone)[3]/Lock", levels);
        Assert.Contains("You should complete the previous level!", Run.Screen(output, 1));
        Assert.Contains("BuySet(Clone)/Panel/Play", Run.Screen(output, 2));
        Assert.DoesNotContain("SelectLevel(Clone)", Run.Screen(output, 2));
    }

    [Fact]
    public void SetChooserRemembersOwnedSetsAndRefusesLockedOnesAndPipeSet3()
    {
        string saves = Saves(Stars(0, 0, 0, 0, 0, 0));
        // Background2 and Pipe2 are owned and taken at once; Background1 is locked and, with no
        // video to show, answers with a message; Pipe3 is refused with its own message; Pipe1
        // followed by CloseWait must leave neither a message box nor the Loading panel; Back
        // returns to the level list.
        string output = Run.Player(Run.Start + "click Home(Clone)/Panel/Play\nclick Item(Clone)[0]\nclick Background2\nclick Pipe2\n"
            + "click Background1\nwait 0.1\nscreen\nclick OK\nwait 0.5\nclick Pipe3\nscreen\nclick OK\nwait 0.5\n"
            + "click Pipe1\nclick CloseWait\nwait 0.5\nscreen\nclick Back\nscreen\n", saves);
        Assert.Contains("Sorry! No video avaiable.", Run.Screen(output, 0));
        Assert.Contains("Sorry! This pipes set had not been included yet", Run.Screen(output, 1));
        Assert.DoesNotContain("MessageBox", Run.Screen(output, 2));
        Assert.DoesNotContain("BuySet(Clone)/Panel/Loading", Run.Screen(output, 2));
        Assert.Contains("SelectLevel(Clone)", Run.Screen(output, 3));
        // The refused background 1 stays unowned in the save.
        Assert.False(PlayData(saves).GetProperty("setsBackground")[1].GetBoolean());

        // A second run on the same saves shows the chosen set 2 as background_3 and valve_3 right
        // after start-up, so the choice outlives the run.
        string again = Run.Screen(Run.Player(Run.Start + "screen\n", saves));
        Assert.Contains("Canvas/Background: image background_3", again);
        Assert.Contains("PipeMatrix/Valve: sprite valve_3", again);
    }

    [Fact]
    public void PlayingTurnsTappedPipesCountsDownFillsThePoolDripsAndWinsWhenJoined()
    {
        // The tap at (310, 840) is made by hand here, so only the part of Run.Solve1 from "tap
        // 410" on is played afterwards; screens 0 to 2 come before it.
        string output = Run.Player(Run.Start + Run.Level1 + "screen\ntap 310 840\nwait 0.1\nscreen\nwait 1.5\nscreen\n" + Run.Solve1.Substring(Run.Solve1.IndexOf("tap 410")) + "screen\n");
        string start = Run.Screen(output, 0), turning = Run.Screen(output, 1), later = Run.Screen(output, 2);
        Assert.Contains("Time: text \"60\"", start);
        // The tapped object starts at 270, shows neither 270 nor 180 a tenth of a second after the
        // tap, and rests at 180 after 1.5 more seconds.
        Assert.EndsWith("rot 270", Line(start, "at (310, 840)"));
        Assert.DoesNotContain("rot 270", Line(turning, "at (310, 840)"));
        Assert.DoesNotContain("rot 180", Line(turning, "at (310, 840)"));
        Assert.EndsWith("rot 180", Line(later, "at (310, 840)"));
        // The clock, at 60 when play began, reads 58 after the 1.6 seconds waited since.
        Assert.Contains("Time: text \"58\"", later);
        // The pool fill must begin with 0.01 to 0.09, a small but nonzero amount.
        Assert.Matches("Canvas/Pool: image pool fill 0.0[1-9]", later);
        // The drip line is looked for in the whole output rather than one screen.
        Assert.Contains("GameController/Drip: sprite drip at (310", output);
        Assert.Contains("Win(Clone)/Panel/Level: text \"1\"", Run.Screen(output));
    }

    [Fact]
    public void WinningSavesTheStarsAndOffersReplayAndHome()
    {
        string saves = Run.NewFolder();
        string output = Run.Player(Run.Start + Run.Level1 + Run.Solve1 + "screen\nclick Win(Clone)/Panel/Replay\nwait 0.5\nscreen\n"
            + Run.Solve1 + "click Win(Clone)/Panel/Home\nwait 0.5\nscreen\n", saves);
        string win = Run.Screen(output, 0);
        Assert.Contains("Win(Clone)/Panel/Stars/Stars3(Clone)", win);
        // Solving right after the start earns 3 stars for level 1 and a stored total of 3.
        Assert.Equal("[3,0,0,0,0,0]", Saved(saves, "stars"));
        Assert.Equal(3, PlayData(saves).GetProperty("totalStars").GetInt32());
        // Replay brings back the play dialog with a full 60 seconds and no Win dialog; Home after
        // the second solve goes back to the home screen.
        Assert.Contains("Play(Clone)/Panel/Help", Run.Screen(output, 1));
        Assert.DoesNotContain("Win(Clone)", Run.Screen(output, 1));
        Assert.Contains("Time: text \"60\"", Run.Screen(output, 1));
        Assert.Contains("Home(Clone)/Panel/Play", Run.Screen(output, 2));
        Assert.DoesNotContain("Win(Clone)", Run.Screen(output, 2));
    }

    [Fact]
    public void StarsFollowTheTimeLeftAndTheBestIsKept()
    {
        string saves = Run.NewFolder();
        string replay = "click Win(Clone)/Panel/Replay\nwait 0.5\n";
        // The two replays wait 32 and then 47 of the 60 seconds before solving, so each win comes
        // with less time left than the first.
        string output = Run.Player(Run.Start + Run.Level1 + Run.Solve1 + replay + "wait 32\n" + Run.Solve1 + "screen\n" + replay + "wait 47\n" + Run.Solve1 + "screen\n", saves);
        string two = Run.Screen(output, 0), one = Run.Screen(output, 1);
        // After 32 seconds spent the win shows stars 0 and 1 but no star 2; after 47 spent it
        // shows a single Star with no index.
        Assert.Contains("Stars/Star(Clone)[1]", two);
        Assert.DoesNotContain("Star(Clone)[2]", two);
        Assert.Contains("Stars/Star(Clone): image star", one);
        // The stored stars stay at the first win's 3 rather than the later 2 or 1.
        Assert.Equal(3, PlayData(saves).GetProperty("stars")[0].GetInt32());
    }

    [Fact]
    public void ContinueOpensTheNextLevelAndAfterTheLastTheLevelSelect()
    {
        string data = Run.CopyOfData();
        string levels = Path.Combine(data, "Resources", "levels.json");
        JsonElement first = JsonDocument.Parse(File.ReadAllText(levels)).RootElement.GetProperty("levels")[0];
        // The copied levels.json holds level 1 twice, so the game has exactly two levels.
        File.WriteAllText(levels, "{\"levels\":[" + first.GetRawText() + "," + first.GetRawText() + "]}");
        // Continue after level 1 opens level 2; Continue after level 2, the last, opens the level
        // list, whose total 6 is the 3 stars of each win.
        string output = Run.Player(Run.Start + Run.Level1 + Run.Solve1 + "click Continue\nwait 0.5\n" + Run.Solve1 + "screen\nclick Continue\nwait 0.5\nscreen\n", null, data);
        Assert.Contains("Win(Clone)/Panel/Level: text \"2\"", Run.Screen(output, 0));
        Assert.Contains("SelectLevel(Clone)/Panel/StarsTotal: text \"6\"", Run.Screen(output, 1));
        Assert.DoesNotContain("Play(Clone)", Run.Screen(output, 1));
    }

    [Fact]
    public void RunningOutOfTimeLosesThenReplayRestartsAndHomeLeaves()
    {
        // Waiting 61 seconds outlasts the level's 60.
        string lose = "wait 61\nscreen\n";
        // The screens are: 0 after the first loss, 1 after Replay, 2 after the second loss, 3
        // after Home.
        string output = Run.Player(Run.Start + Run.Level1 + lose + "click Lose(Clone)/Panel/Replay\nwait 0.5\nscreen\n" + lose + "click Lose(Clone)/Panel/Home\nwait 0.5\nscreen\n");
        Assert.Contains("Lose(Clone)/Panel/Level: text \"1\"", Run.Screen(output, 0));
        Assert.Contains("Time: text \"0\"", Run.Screen(output, 0));
        Assert.Contains("Time: text \"60\"", Run.Screen(output, 1));
        Assert.DoesNotContain("Lose(Clone)", Run.Screen(output, 1));
        Assert.Contains("Home(Clone)/Panel/Play", Run.Screen(output, 3));
        Assert.DoesNotContain("Lose(Clone)", Run.Screen(output, 3));
    }

    [Fact]
    public void PauseStopsTheClockAndTheTurningPipeUntilClosed()
    {
        // The tap comes 1.8 seconds in with Pause right after it, so the turn is caught midway; 3
        // paused seconds change neither the clock nor the pipe, and the Sound toggle in the pause
        // dialog prints its touch sound.
        string output = Run.Player(Run.Start + Run.Level1 + "wait 1.8\ntap 310 840\nclick Pause\nwait 3\nscreen\nclick Paused(Clone)/Panel/Sound\nclick Paused(Clone)/Panel/Close\nwait 1\nscreen\n"
            + "click Pause\nclick Restart\nwait 0.5\nscreen\n");
        string paused = Run.Screen(output, 0), resumed = Run.Screen(output, 1);
        Assert.Contains("Time: text \"58\"", paused);
        Assert.DoesNotContain("rot 180", Line(paused, "at (310, 840)"));
        Assert.Contains("sound: touch", output);
        // After Close, one second finishes the turn at 180 and moves the clock to 57; Restart sets
        // the clock back to 60 and the pipe back to 270.
        Assert.EndsWith("rot 180", Line(resumed, "at (310, 840)"));
        Assert.Contains("Time: text \"57\"", resumed);
        Assert.Contains("Time: text \"60\"", Run.Screen(output, 2));
        Assert.EndsWith("rot 270", Line(Run.Screen(output, 2), "at (310, 840)"));
    }

    [Fact]
    public void HelpWithoutAVideoSaysSoAndPlayGoesOn()
    {
        // With no video to show, Help only gives a message; after OK the clock runs on to 57 and
        // the Help button stays.
        string output = Run.Player(Run.Start + Run.Level1 + "click Help\nscreen\nclick OK\nwait 3\nscreen\n");
        Assert.Contains("Sorry! No video avaiable.", Run.Screen(output, 0));
        Assert.Contains("Time: text \"57\"", Run.Screen(output, 1));
        Assert.Contains("Play(Clone)/Panel/Help: image btn_help | button", Run.Screen(output, 1));
    }

    [Fact]
    public void SettingsAreSavedAndHeardAfterARestartAndTheShareOpensItsAddress()
    {
        string saves = Run.NewFolder();
        // Switching both settings on prints music: on, and the share button prints the share URL
        // it opens for the game's address.
        string output = Run.Player(Run.Start + "click Setting\nwait 0.5\nclick Setting(Clone)/Panel/Sound\nclick Setting(Clone)/Panel/Music\nclick FacebookShare\n", saves);
        Assert.Contains("music: on", output);
        Assert.Contains("open: https://www.facebook.com/sharer/sharer.php?u=https%3A%2F%2Fexample.com%2Fpipe-puzzle", output);

        // The second run on the same saves must restore both settings: music is on before the
        // first typed wait, both toggles show on, and the first click plays its button sound.
        string again = Run.Player(Run.Start + "click Setting\nwait 0.5\nscreen\n", saves);
        Assert.Contains("music: on", again.Split("> wait")[0]);
        Assert.Contains("Setting(Clone)/Panel/Sound: image toggle_sound | toggle on", Run.Screen(again));
        Assert.Contains("Setting(Clone)/Panel/Music: image toggle_music | toggle on", Run.Screen(again));
        Assert.Contains("sound: button", again);
    }

    [Fact]
    public void SoundsPlayByNameOnlyWhileSoundIsOnAndTheVictoryPlaysMusic()
    {
        // The prefs turn sound on and music off, so clicks and the level's sounds print by name;
        // the win prints the victory sound, then music on, and later music off.
        string on = Run.Player(Run.Start + "click Rank\nwait 0.5\nclick Ranking(Clone)/Panel/Close\n" + Run.Level1 + Run.Solve1, Saves(prefs: "{\"SOUND_FX\":1,\"MUSIC_BG\":0}"));
        Assert.Contains("sound: button\n", on);
        Assert.Contains("sound: wind\n", on);
        Assert.Matches("sound: victory\nmusic: on\n(.*\n)*music: off\n", on);
        // With a new save folder the test expects no sound line at all.
        string off = Run.Player(Run.Start + "click Rank\nwait 0.5\nclick Ranking(Clone)/Panel/Close\n");
        Assert.DoesNotContain("sound:", off);
    }

    [Fact]
    public void RankingListsTheSampleRowsFromRankTwoWithFlagsAndClearOddRows()
    {
        // The sample rows begin at rank 2; Row 8, the ninth and last, is rank 10 with score 60;
        // Row 0 keeps its image and Row 1 is drawn clear.
        string screen = Run.Screen(Run.Player(Run.Start + "click Rank\nwait 0.5\nscreen\n"));
        Assert.Contains("Row(Clone)[0]/Rank: text \"2\"", screen);
        Assert.Contains("Row(Clone)[0]/Flag: image flag_usa", screen);
        Assert.Contains("Row(Clone)[2]/Flag: image flag_sweeden", screen);
        Assert.Contains("Row(Clone)[8]/Rank: text \"10\"", screen);
        Assert.Contains("Row(Clone)[8]/Score: text \"60\"", screen);
        Assert.DoesNotContain("Row(Clone)[9]", screen);
        Assert.DoesNotContain("clear", Line(screen, "Row(Clone)[0]: image"));
        Assert.EndsWith("clear", Line(screen, "Row(Clone)[1]: image"));
    }

    [Fact]
    public void MoreGamesListsEachGameWithItsIconAndOpensItsLink()
    {
        string folder = Run.NewFolder(), stub = Path.Combine(Run.Src, "..", "stubs", "moregames");
        // The stub list's server address is swapped for the stub folder's file URI, so the icons
        // are read from files there; the Player is pointed at this copy through moreGames.
        string games = File.ReadAllText(Path.Combine(stub, "games.json")).Replace("http://127.0.0.1:8800/", new Uri(Path.GetFullPath(stub)).AbsoluteUri + "/");
        File.WriteAllText(Path.Combine(folder, "games.json"), games);
        string output = Run.Player(Run.Start + "click MoreGame\nwait 1\nscreen\nclick Game(Clone)[1]/Download\n", moreGames: new Uri(Path.Combine(folder, "games.json")).AbsoluteUri);
        string screen = Run.Screen(output);
        Assert.Contains("Content/Game(Clone)[0]/Title: text \"Water Sort\"", screen);
        // Each icon is shown at its loaded size, 64x64 and 48x48, and the Loading label is gone
        // once the list is in.
        Assert.Contains("Content/Game(Clone)[0]/Icon: image 64x64", screen);
        Assert.Contains("Content/Game(Clone)[1]/Description: text \"Break every brick with one ball.\"", screen);
        Assert.Contains("Content/Game(Clone)[1]/Icon: image 48x48", screen);
        Assert.DoesNotContain("Game(Clone)[2]", screen);
        Assert.DoesNotContain("Loading", screen);
        // Download on the second game prints its link being opened.
        Assert.Contains("open: https://example.com/games/brick-breaker", output);
    }

    [Fact]
    public void MoreGamesShowsTheExpiredRowWhenTheServerCannotBeReached()
    {
        // The list URL points at a local port with no server, so the request fails and one expired
        // row is shown instead of a list.
        string screen = Run.Screen(Run.Player(Run.Start + "click MoreGame\nwait 1\nscreen\n", moreGames: "http://127.0.0.1:9/games.json"));
        Assert.Contains("Content/Game(Clone)/Title: text \"404 Link has expired\"", screen);
        Assert.DoesNotContain("Loading", screen);
    }

    [Fact]
    public void EditorEditsSavesAndTheGamePlaysTheSavedLevel()
    {
        string data = Run.CopyOfData();
        // Right-clicking Cell 0 empties it and a click turns Cell 1 from 0 to 270; the time 99 is
        // typed and saved, then level 3 is loaded and shows its own time, 75.
        string output = Run.Player(Run.Start + "editor\nwait 0.5\nscreen\nrightclick Cell(Clone)[0]\nclick Cell(Clone)[1]\nwait 0.1\nscreen\n"
            + "type Designer(Clone)/Panel/Time 99\nclick Save\ntype Designer(Clone)/Panel/Level 3\nscreen\n", null, data);
        Assert.Contains("Designer(Clone)/Panel/Level: image input | input \"1\"", Run.Screen(output, 0));
        Assert.EndsWith("rot 270", Line(Run.Screen(output, 0), "at (110, 1040)"));
        Assert.EndsWith("rot 0", Line(Run.Screen(output, 0), "at (210, 1040)"));
        Assert.Equal("", Line(Run.Screen(output, 1), "at (110, 1040)"));
        Assert.EndsWith("rot 270", Line(Run.Screen(output, 1), "at (210, 1040)"));
        Assert.Contains("Designer(Clone)/Panel/Time: image input | input \"75\"", Run.Screen(output, 2));
        // The saved levels.json must hold time 99 and the edited rows for level 1.
        JsonElement level = JsonDocument.Parse(File.ReadAllText(Path.Combine(data, "Resources", "levels.json"))).RootElement.GetProperty("levels")[0];
        Assert.Equal(99, level.GetProperty("time").GetInt32());
        Assert.Equal("021211", level.GetProperty("rows")[0].GetString());
        Assert.Equal("110003", level.GetProperty("rows")[8].GetString());

        // A later game run on the same data plays level 1 with the saved 99 seconds.
        Assert.Contains("Time: text \"99\"", Run.Screen(Run.Player(Run.Start + Run.Level1 + "screen\n", null, data)));
    }

    [Fact]
    public void EditorAnswersANonNumberAndALevelOutOfRange()
    {
        // Typing a non-number and then a level past the last each answer with a message, and the
        // level out of range draws no grid.
        string output = Run.Player(Run.Start + "editor\nwait 0.5\ntype Designer(Clone)/Panel/Level x\nscreen\nclick OK\nwait 0.5\ntype Designer(Clone)/Panel/Level 999\nwait 0.1\nscreen\n", null, Run.CopyOfData());
        Assert.Contains("Content: text \"You must enter a number in level\"", Run.Screen(output, 0));
        Assert.Contains("Content: text \"Level out of range\"", Run.Screen(output, 1));
        Assert.DoesNotContain("at (110, 1040)", Run.Screen(output, 1));
    }

    [Fact]
    public void PlayDataIsMadeOnTheFirstRunAndFittedToTheLevelCount()
    {
        string first = Run.NewFolder();
        // A run on an empty save folder writes six zero entries and marks only set 0 of each kind
        // owned.
        Run.Player(Run.Start, first);
        Assert.Equal("[0,0,0,0,0,0]", Saved(first, "stars"));
        Assert.Equal("[true,false,false,false,false,false]", Saved(first, "setsBackground"));
        Assert.Equal("[true,false,false,false]", Saved(first, "setsPipe"));

        // Eight stored entries are cut to six and one is padded to six with zeros, and each total
        // is recounted: 3 × 6 = 18 and 2.
        string more = Saves(Stars(3, 3, 3, 3, 3, 3, 2, 2)), fewer = Saves(Stars(2));
        Run.Player(Run.Start, more);
        Run.Player(Run.Start, fewer);
        Assert.Equal(6, PlayData(more).GetProperty("stars").GetArrayLength());
        Assert.Equal(18, PlayData(more).GetProperty("totalStars").GetInt32());
        Assert.Equal("[2,0,0,0,0,0]", Saved(fewer, "stars"));
        Assert.Equal(2, PlayData(fewer).GetProperty("totalStars").GetInt32());
    }
}
