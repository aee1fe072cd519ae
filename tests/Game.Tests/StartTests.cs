/*
 * Checks the start of the game and what carries over from one run to the next: the splash and
 * first map, a start on an existing save, dates saved under another culture, the typed commands of
 * Program.Main, progress saved on pause, the sound switch, the rate badge and the backend's
 * downloaded config. A second run is made with Host.Quit or Host.Pause, then NewProgram or Start,
 * on the same PlayerPrefs file, so the second run reads whatever the first one saved.
 */
using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class StartTests : GameTest {

    [Fact]
    public void ANewPlayerSeesTheSplashForTwoSecondsThenTheMapOnceWithTheStartHints() {
        // The scene is built without Start, which would wait out the splash; after 1.5 s it is
        // still loading, and at 2.5 s the map is up.
        FirstScene.Build();
        Host.Wait(1.5f);
        Assert.Equal("Loading...", Text("loadingLabel"));
        Assert.False(Shown("Map"));
        Host.Wait(1);
        Assert.False(Shown("loadingLabel"));
        // Exactly one "  Map" line in the printed screen shows that the map opened once.
        Assert.Single(Regex.Matches(Host.PrintScreen(), @"^  Map$", RegexOptions.Multiline));
        Assert.Equal(3, Saves.instance.getShopItems()["item_tip_skip"].item_number);
        Assert.True(Saves.isSaveCreated());
    }

    [Fact]
    public void WithASaveTheMapOpensAtOnceAndTheSessionIsCounted() {
        Start();
        Host.Quit();
        NewProgram();
        FirstScene.Build();
        // A single frame is enough, as a start on a save shows the map without the splash; that
        // second run is counted as session 2.
        Host.Frame();
        Assert.True(Shown("Map"));
        Assert.Equal(2, Saves.instance.getSessionNumber());
    }

    [Fact]
    public void ASaveWrittenUnderACultureWithAnotherDateSeparatorIsRestored() {
        CultureInfo culture = CultureInfo.CurrentCulture;
        // An invariant culture with "." as its date separator is set for the run that writes the
        // save and the one that reads it. The finally block puts the old culture back even when an
        // assertion fails.
        CultureInfo dotted = (CultureInfo)CultureInfo.InvariantCulture.Clone();
        dotted.DateTimeFormat.DateSeparator = ".";
        CultureInfo.CurrentCulture = dotted;
        try {
            Start();
            Host.Quit();
            Start();
            Assert.Empty(Host.Errors);
            Assert.True(Shown("Map"));
        } finally {
            CultureInfo.CurrentCulture = culture;
        }
    }

    [Fact]
    public void TheStartTakesTypedCommands() {
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        // The commands pass the splash, print the screen, try a click that must fail without
        // ending the loop, open level 1, print again and quit.
        Console.SetIn(new StringReader("wait 3\nscreen\nclick nothing\nclick item0\nwait 1\nscreen\nquit\n"));
        Console.SetOut(output);
        try {
            Program.Main();
        } finally {
            Console.SetOut(console);
        }
        Assert.Contains("lifeValueLabel \"5/5\"", output.ToString());
        Assert.Contains("levelValueLabel \"1\"", output.ToString());
        Assert.Contains("can't click nothing", output.ToString());
        Assert.Contains("progressLabel \"1/5\"", output.ToString());
    }

    [Fact]
    public void ProgressSavedOnPauseComesBackAtTheNextStart() {
        Start();
        Click("item0");
        Answer(false);
        Click("nextBtn");
        // After the lost life and two more seconds, at least 4 s of play are counted. Pause saves
        // them, and the next Start must show 4/5 lives and no smaller play time.
        Host.Wait(2);
        int played = LoadAppMediator.instance.gameTime;
        Host.Pause();
        Start();
        Assert.Equal("4/5", Text("lifeValueLabel"));
        Assert.True(LoadAppMediator.instance.gameTime >= played && played >= 4);
    }

    [Fact]
    public void TheSoundSwitchStopsTheMusicAndKeepsItOff() {
        Start();
        Assert.True(SoundManager.instanse.backSource.isPlaying);
        Click("settingsBtn");
        Assert.Equal("Options", Text("titleLabel"));
        Click("soundBtn");
        Assert.False(SoundManager.instanse.backSource.isPlaying);
        Assert.True(Shown("soundOff"));
        Click("closeBtn");
        // Closing the options and waiting a second must not restart the music, and the setting
        // stays saved as off.
        Host.Wait(1);
        Assert.False(SoundManager.instanse.backSource.isPlaying);
        Assert.False(Saves.instance.getSoundOn());
    }

    [Fact]
    public void AfterFiveMinutesOfPlayTheRateBadgeShowsUntilThePlayerRates() {
        Start();
        Assert.False(Shown("rateBage"));
        // 5 * 60 + 1 is 301 s, one past five minutes. The badge shows only on the next start, and
        // once the player has rated and saved, it is gone at the start after that.
        Saves.instance.setGameTime(5 * 60 + 1);
        Saves.instance.save();
        Start();
        Assert.True(Shown("rateBage"));
        Assert.True(Saves.instance.isOfferEventComplited(eOfferEventType.event_5_minutes));
        Click("rateBtn");
        Click("rateMeBtn");
        Saves.instance.save();
        Start();
        Assert.False(Shown("rateBage"));
    }

    [Fact]
    public void ADownloadedConfigIsLoadedWhenTheGameComesBack() {
        string server = Path.Combine(dir, "server");
        Directory.CreateDirectory(server);
        string map = ((TextAsset)Resources.Load("Configs/map_config")).text;
        // The server folder's map_config gives level 1 three questions instead of five.
        // GAMESPARKS_DIR is set before Start because the constructor clears it.
        File.WriteAllText(Path.Combine(server, "map_config.json"), map.Replace("\"questions_number\":5", "\"questions_number\":3"));
        Environment.SetEnvironmentVariable("GAMESPARKS_DIR", server);
        Start();
        Assert.Contains(SocialManager.instance.getPlayerName(), File.ReadAllText(Path.Combine(server, "players.json")));
        Assert.NotEqual(string.Empty, Saves.instance.getGSPlayerId());
        // The loop gives the download up to 100 tries of 20 ms and a frame each until the config
        // is in PlayerPrefs. Pause and Resume then load it, so level 1 shows 1/3.
        for (int i = 0; i < 100 && PlayerPrefs.GetString("ConfigStrmap_config", string.Empty).Length == 0; i++) {
            System.Threading.Thread.Sleep(20);
            Host.Frame();
        }
        Host.Pause();
        Host.Resume();
        Click("item0");
        Assert.Equal("1/3", Text("progressLabel"));
        // The password that players.json stores for its first player is not the text "1".
        Assert.NotEqual("1", System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(server, "players.json"))).RootElement[0].GetProperty("Password").GetString());
        Host.Quit();
        Start();
        // After a quit and a new start, the player is signed in again.
        Assert.True(GameSparks.Core.GS.Authenticated);
    }
}
