// The game's jobs, played through the example's scenes and commands as a player would.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The scripts share static engine state, so tests must not run in parallel. Each test gets its own
/// empty prefs file, a 1280 by 720 screen and captured console output.
/// </summary>
public class GameTests : IDisposable
{
    // The main menu's buttons: Play (drawn with a blank text), About, Settings and Quit.
    static readonly string[] MainMenu = { " ", "About", "Settings", "Quit" };
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        // GetTempFileName creates an empty file, which reads as no settings, so a test starts as a
        // first run.
        PlayerPrefs.path = Path.GetTempFileName();
        Screen.width = 1280;
        Screen.height = 720;
        Console.SetOut(output);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.path);
    }

    void Play(params string[] commands)
    {
        foreach (var command in commands) Game.Do(command);
    }

    /// <summary>
    /// Counts whole printed lines over the entire test, so a line printed by an earlier Start in
    /// the same test counts too.
    /// </summary>
    int Printed(string text) => output.ToString().Split('\n').Count(l => l.Trim() == text);

    /// <summary>
    /// Reads the texts of one kind from the last frame's draw list. For textures this is the art's
    /// field name.
    /// </summary>
    static string[] Drawn(string kind) => GUI.drawn.Where(d => d.kind == kind).Select(d => d.text).ToArray();

    /// <summary>
    /// Searches all objects, inactive ones included.
    /// </summary>
    static T Find<T>() where T : class => Engine.objects.Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);

    /// <summary>
    /// The list starts with the Path itself, then its children in the order they were made, so
    /// index i is Checkpoint i.
    /// </summary>
    static Transform Checkpoint(int i) => GameObject.FindGameObjectWithTag("Path").transform.GetComponentsInChildren<Transform>()[i];

    void StartToMenu()
    {
        Game.Start();
        // The 900 frames cover the whole intro: 100 + 400 + 300 + 100 in the intro test.
        Play("press AcceptCookies", "wait 900");
    }

    void ToHorseSelect()
    {
        StartToMenu();
        int w = Screen.width, h = Screen.height;
        // In command coordinates on 1280 by 720 these are (640, 580), the Play button, then (440,
        // 520) on the first level tile, then (550, 680) to load the valley.
        Play($"touch {w / 2} {h - 140}", $"touch {w / 2 - 200} {h - 200}", $"touch {w / 2 - 90} {h - 40}");
    }

    // Selects the horse and waits for GO.
    PlayerInfo StartRace()
    {
        ToHorseSelect();
        // (640, 680) selects the horse. The 225 frames are three counts of 75 frames each, ending
        // at GO.
        Play($"touch {Screen.width / 2} {Screen.height - 40}", "wait 225");
        return Find<PlayerInfo>();
    }

    [Fact]
    public void FirstStartAsksForConsentThenGoesOnToTheMenuAndLaterStartsSkipIt()
    {
        Game.Start();
        // One frame runs the behaviours' Start before the panels are checked.
        Play("wait 1");
        Assert.True(Find<CookieConsent>().cookieLaw.activeInHierarchy);
        Play("press AcceptCookies", "wait 900");
        Assert.Equal(1, PlayerPrefs.GetInt("cookieLawAccept5"));
        Assert.Equal(1, Printed("Scene loaded: Player"));
        Assert.Equal(MainMenu, Drawn("button"));

        // Game.Start rebuilds everything, but the prefs file keeps the consent, so no consent
        // object is left after the first frame.
        Game.Start();
        Play("wait 1");
        Assert.Null(Find<CookieConsent>());
        Play("wait 900");
        Assert.Equal(MainMenu, Drawn("button"));
    }

    [Fact]
    public void CookieScreenShowsDetailsOpensThePartnersPageAndQuits()
    {
        Game.Start();
        // press calls the buttons' methods directly, without touches.
        Play("wait 1", "press SeeDetails", "press OpenGooglePage", "press QuitGame");
        Assert.True(Find<CookieConsent>().seeDetails.activeInHierarchy);
        Assert.Equal(1, Printed("Opened http://www.google.com/intl/en/policies/privacy/partners/"));
        Assert.True(Engine.quit);
    }

    [Fact]
    public void IntroFadesTheLogoInAndOutThenTheBackdropAwayAndIgnoresTilesTillThen()
    {
        Game.Start();
        Play("press AcceptCookies", "wait 100");
        // Takes the alpha of the last item drawn in the last frame with that text.
        float Alpha(string text) => GUI.drawn.Last(d => d.text == text).color.a;
        Assert.InRange(Alpha("DraroRel"), 0.3f, 0.5f);
        // Touches during the intro change nothing: the tile still shows unpressed.
        Play("touch 640 580", "touch 400 500", "wait 1");
        Assert.Contains("level1", Drawn("texture"));
        Play("wait 400");
        Assert.InRange(Alpha("DraroRel"), 0.9f, 1.1f);
        Play("wait 300");
        Assert.DoesNotContain("DraroRel", Drawn("label"));
        Assert.InRange(Alpha("loadingBackground"), 0.5f, 0.7f);
        Play("wait 100");
        Assert.DoesNotContain("loadingBackground", Drawn("texture"));
    }

    [Fact]
    public void MainMenuButtonsOpenOneScreenEachAndBackReturns()
    {
        StartToMenu();
        Play("touch 640 580", "wait 1");
        Assert.Contains("Please select a level!", Drawn("label"));
        Play("touch 730 680", "touch 100 680", "wait 1");
        Assert.StartsWith("Game created by DraroRel Games", Drawn("label")[3]);
        Play("touch 640 680", "touch 640 680", "wait 1");
        Assert.Contains("Settings", Drawn("label"));
        Play("touch 640 680", "wait 1");
        Assert.Equal(MainMenu, Drawn("button"));
        Play("touch 1170 680");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void SettingsChooseTheControllerAndSoundAndANewStartReadsThem()
    {
        StartToMenu();
        var info = Find<PlayerInfo>();
        // Opens Settings, then chooses the touch controller, which is stored as 1. (560, 540)
        // switches back to tilt, shown pressed as tillp.
        Play("touch 640 680", "touch 720 540");
        Assert.Equal(1, info.playerController);
        Assert.Equal(1, PlayerPrefs.GetInt("Controller"));
        Play("touch 560 540", "wait 1");
        Assert.Equal(0, PlayerPrefs.GetInt("Controller"));
        Assert.Contains("tillp", Drawn("texture"));
        // A five-frame hold is still a single click, because only its first frame is Began, so the
        // sound toggles once.
        Play("touch 600 620 5");
        Assert.False(info.playerSound);
        Assert.Equal(1, Printed("Player stops its sound"));
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Play("touch 600 620");
        Assert.True(info.playerSound);
        // One play comes from the menu at start and one from turning the sound back on.
        Assert.Equal(2, Printed("Player plays backgroundMusic"));
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));

        // Sound is turned off and the touch controller chosen again. Then a new Start builds a
        // fresh PlayerInfo, which must read both from the prefs file and play no music.
        Play("touch 600 620", "touch 720 540");
        StartToMenu();
        info = Find<PlayerInfo>();
        Assert.False(info.playerSound);
        Assert.Equal(1, info.playerController);
        Assert.Equal(2, Printed("Player plays backgroundMusic"));
    }

    [Fact]
    public void LevelSelectNeedsTheFirstTileThenLoadsTheValley()
    {
        StartToMenu();
        // Pressing Go with no tile chosen turns the prompt red.
        Play("touch 640 580", "touch 560 680", "wait 1");
        Assert.Contains(GUI.drawn, d => d.text == "Please select a level!" && d.color.Equals(Color.red));
        Play("touch 900 500", "wait 1");
        Assert.Contains("level1", Drawn("texture"));
        Play("touch 400 500", "wait 1");
        Assert.Contains("level1p", Drawn("texture"));
        Play("touch 560 680");
        // The loading label is drawn in the same frame as the press. The scene itself loads at the
        // next frame.
        Assert.Contains("Loading...", Drawn("label"));
        Play("wait 1");
        Assert.Equal(1, Printed("Scene loaded: Valley of wandering"));
        Assert.Contains("Select a horse", Drawn("label"));
    }

    [Fact]
    public void HorseSelectRidesWithAWalkingHorseAndSwitchesWithinRange()
    {
        ToHorseSelect();
        var info = Find<PlayerInfo>();
        var horses = GameObject.FindGameObjectsWithTag("Horse");
        Play("touch 550 610");
        Assert.Same(horses[0].transform, info.transform.parent);
        // After these presses the player rides the second horse, index 1.
        Play("touch 730 610", "touch 730 610", "touch 730 610", "touch 550 610");
        Assert.Equal(1, info.currentHorse);
        var horse = horses[1].transform;
        Assert.Same(horse, info.transform.parent);

        // The horse goes round the checkpoints, on to the first again after the last.
        int next = 1, laps = 0;
        for (int i = 0; i < 10000 && laps == 0; i++)
        {
            Play("wait 1");
            if (Vector3.Distance(horse.position, Checkpoint(next).position) <= 5.1f && (next = next % 8 + 1) == 1) laps++;
        }
        Play("wait 400");
        Assert.Equal(1, laps);
        // After a lap the horse heads on to checkpoint 1 rather than back to 8.
        Assert.True(Vector3.Distance(horse.position, Checkpoint(1).position) < Vector3.Distance(horse.position, Checkpoint(8).position));
        // The player rides at (-0.5, -2.5, 0) from the horse. Comparing the ToString forms matches
        // to one decimal.
        Assert.Equal((horse.position + new Vector3(-0.5f, -2.5f, 0)).ToString(), info.transform.position.ToString());
    }

    [Fact]
    public void SelectCountsDownPutsThePlayerOnTheStartAndStartsTheRace()
    {
        ToHorseSelect();
        var info = Find<PlayerInfo>();
        Play("touch 730 610", "touch 730 610", "touch 640 680", "wait 1");
        Assert.Contains("3", Drawn("label"));
        // The player is placed on checkpoint 8's point, facing yaw 270, along -x.
        Assert.Equal("(60.0, 1.0, 92.0)", info.transform.position.ToString());
        Assert.Equal(270, info.transform.eulerAngles.y);
        Assert.Equal("material2", info.HorseM.GetComponent<Renderer>().material.name);
        Assert.All(info.Enemies, e => Assert.True(e.activeInHierarchy));
        Play("wait 74");
        Assert.Contains("2", Drawn("label"));
        Assert.Equal("(0.0, 3.0, 12.0)", info.mainCamera.localPosition.ToString());
        Play("wait 75");
        Assert.Contains("1", Drawn("label"));
        Assert.False(info.raceStarted);
        Play("wait 75");
        Assert.Contains("GO!", Drawn("label"));
        Assert.True(info.raceStarted);
        // Animation prints only when the clip changes, so three lines mean three carts, the
        // player's and two rivals', each starting Gallop once.
        Assert.Equal(3, Printed("Player plays beep1 once"));
        Assert.Equal(1, Printed("Player plays beep2 once"));
        Assert.Equal(3, Printed("Cart animates Gallop"));
        var start = info.Enemies[0].transform.position;
        Play("wait 10");
        // At speed 13, ten frames of 0.02 seconds move a rival 2.6 units.
        Assert.True(Vector3.Distance(start, info.Enemies[0].transform.position) > 2);
    }

    [Fact]
    public void TheCartSpeedsUpAndTiltSteersItAndTheDriversHead()
    {
        var info = StartRace();
        Play("wait 50");
        // 50 frames × 0.02 seconds × 8 a second gives 8.
        Assert.Equal(8, info.controller.acceleration, 1);
        // A tilt of 0.1 is inside the 0.15 dead zone, so the heading stays at 270.
        Play("tilt 0.1", "wait 10");
        Assert.Equal(270, info.transform.eulerAngles.y);
        Play("tilt 0.5", "wait 10");
        // Ten frames at 0.5 degrees each turn 5 degrees. The head turns 10 × 0.02 × 120 = 24
        // degrees.
        Assert.Equal(275, info.transform.eulerAngles.y, 2);
        Assert.Equal(24, info.controller.head.localEulerAngles.y, 2);
        Play("tilt 0", "wait 300");
        Assert.Equal(13.5f, info.controller.acceleration, 0);
        Assert.Equal(0, info.controller.head.localEulerAngles.y);
    }

    [Theory]
    [InlineData(1280, 720, 10, 128)]
    [InlineData(1920, 1080, 20, 256)]
    public void TouchArrowsSteerWithTheButtonController(int width, int height, int margin, int size)
    {
        Screen.width = width;
        Screen.height = height;
        PlayerPrefs.SetInt("Controller", 1);
        var info = StartRace();
        // This is the centre of a bottom arrow in command coordinates. Ten frames at -0.6 turn the
        // cart to 264, and ten at +0.6 bring it back to 270.
        int y = height - margin - size / 2;
        Play($"touch {margin + size / 2} {y} 10");
        Assert.Equal(264, info.transform.eulerAngles.y, 2);
        // The pressed left arrow is the mirrored one, drawn with a negative width.
        Assert.Contains(GUI.drawn, d => d.text == "steerp" && d.rect.width < 0);
        Play($"touch {width - margin - size / 2} {y} 10");
        Assert.Equal(270, info.transform.eulerAngles.y, 2);
        Assert.Contains(GUI.drawn, d => d.text == "steerp" && d.rect.x == width - margin - size);
    }

    [Fact]
    public void LookBackTurnsTheCameraWhileHeldAndHomeGoesBackToTheMenu()
    {
        var info = StartRace();
        // (116, 42) is the centre of the look-back button, (84 + 32, 10 + 32), held for 30 frames.
        Play("touch 116 42 30");
        Assert.InRange(info.mainCamera.localEulerAngles.y, 120, 180);
        Assert.Contains("LookBackPressedIcon", Drawn("texture"));
        Play("wait 60");
        Assert.InRange(info.mainCamera.localEulerAngles.y, 0, 20);
        // (42, 42) is the home button. This is the second load of the menu scene; the first came
        // after the intro.
        Play("touch 42 42", "wait 1");
        Assert.Equal(2, Printed("Scene loaded: Main scene"));
        Assert.Equal(0, info.HorseS.GetComponent<AudioSource>().volume);
        Assert.Equal(MainMenu, Drawn("button"));
    }

    [Fact]
    public void RidingThroughThePickupGivesThreeSecondsAtSpeed18()
    {
        var info = StartRace();
        // Riding straight at yaw 270 carries the cart through the pickup ten units ahead. The 150
        // frames after that are its three seconds.
        Play("wait 90");
        Assert.Equal(18, info.controller.gallopSpeed);
        Assert.Contains("speedl", Drawn("texture"));
        Play("wait 150");
        Assert.Equal(13.5f, info.controller.gallopSpeed);
        Assert.DoesNotContain("speedl", Drawn("texture"));
    }

    [Fact]
    public void RivalsCountLapsAndPushWhenThePlayerLeads()
    {
        var info = StartRace();
        var rivals = info.EnemyAI;
        // 1500 frames are 30 seconds.
        Play("wait 1500");
        Assert.All(rivals, r => Assert.True(r.currentLap >= 2));

        info.currentLap = rivals.Max(r => r.currentLap) + 1;
        Play("wait 1");
        Assert.All(rivals, r => Assert.Equal(16, r.agent.speed));
        rivals[0].currentLap = info.currentLap + 1;
        Play("wait 2");
        Assert.All(rivals, r => Assert.Equal(15, r.agent.speed));
        Play("wait 50");
        Assert.All(rivals, r => Assert.Equal(13, r.agent.speed));
    }

    [Fact]
    public void RaceScreenShowsPlaceAndLapFromTheCheckpointsPassed()
    {
        var info = StartRace();
        Play("wait 1");
        Assert.Equal(new[] { "Place:", "Lap:", "2/3", "1/5" }, Drawn("label").SkipWhile(t => t != "Place:").Take(4));
        for (int i = 1; i <= 8; i++)
        {
            info.transform.position = Checkpoint(i).position;
            Play("wait 1");
        }
        Assert.Equal(new[] { "Place:", "Lap:", "1/3", "2/5" }, Drawn("label").SkipWhile(t => t != "Place:").Take(4));
    }

    [Fact]
    public void AfterFiveLapsThePlaceShowsTheCartStopsAndHomeGoesBackToTheMenu()
    {
        var info = StartRace();
        // (640, 440) is the finish button, which is ignored while racing. A steady tilt of -0.31
        // turns 0.31 degrees a frame at 0.27 units a frame, a circle of radius about 360 / 0.31 ×
        // 0.27 / 2π ≈ 49.9, close to the track's 50.
        Play("touch 640 440", "wait 49", "tilt -0.31");
        Assert.True(info.raceStarted);
        for (int i = 0; i < 7000 && !info.raceFinished; i++)
        {
            // A pickup's boost still runs as the cart crosses the line.
            if (info.currentLap == 5 && info.currentCheckpoint == 8) info.controller.speedBoost = 3;
            Play("wait 1");
        }
        Assert.True(info.raceFinished);
        // Finishing the fifth lap moves the count on to 6.
        Assert.Equal(6, info.currentLap);
        Assert.Equal(1, Printed("Interstitial ad requested"));
        Assert.Equal(0, info.CartS.GetComponent<AudioSource>().volume);
        Play("wait 60");
        Assert.Equal(2, Printed("Cart animates Idle03"));
        Assert.InRange(info.controller.acceleration, -0.5f, 0.5f);
        // finishPos 1 to 3 picks the place texture.
        var place = new[] { "FirstPlaceTexture", "SecondPlaceTexture", "ThirdPlaceTexture" }[info.finishPos - 1];
        Assert.Equal(new[] { place, "home2" }, Drawn("texture"));
        Play("touch 640 440", "wait 1");
        Assert.Equal(MainMenu, Drawn("button"));
    }

    [Fact]
    public void TheMenuBackdropEasesRoundToYaw30()
    {
        Game.Start();
        // Easing by 0.02 of the gap a frame, 50 frames reach about 30 × (1 - 0.98^50) ≈ 19.
        Play("press AcceptCookies", "wait 50");
        var backdrop = Find<SlowTurn>().transform;
        Assert.InRange(backdrop.localEulerAngles.y, 5, 25);
        Play("wait 400");
        Assert.Equal(30, backdrop.localEulerAngles.y, 0);
    }
}
