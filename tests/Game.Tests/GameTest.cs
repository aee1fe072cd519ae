using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the game as the start builds it (player/FirstScene), on a PlayerPrefs file of its own and
/// with the backend unavailable unless the test sets GAMESPARKS_DIR.
/// </summary>
public abstract class GameTest : IDisposable {
    protected readonly string dir = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
    static Dictionary<string, string> translations;

    protected GameTest() {
        Directory.CreateDirectory(dir);
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Path.Combine(dir, "PlayerPrefs.json"));
        Environment.SetEnvironmentVariable("GAMESPARKS_DIR", null);
        NewProgram();
    }

    public void Dispose() {
        Assert.Empty(Host.Errors);
        NewProgram();
        Directory.Delete(dir, true);
    }

    /// <summary>As a new run of the program: an empty scene and the game's static singletons forgotten.</summary>
    protected static void NewProgram() {
        Host.Reset();
        foreach (Type t in typeof(Saves).Assembly.GetTypes()) {
            foreach (FieldInfo f in t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)) {
                if (f.FieldType == t && !f.IsInitOnly && !f.IsLiteral) {
                    f.SetValue(null, null);
                }
            }
        }
        SocialManager.loadConfigsDel = null;
    }

    /// <summary>Starts the game anew on the same PlayerPrefs and lets the splash screen pass.</summary>
    protected static void Start() {
        NewProgram();
        FirstScene.Build();
        Host.Wait(3);
    }

    protected static string Text(string name) {
        return Host.Find(name).GetComponent<Text>().text;
    }

    protected static bool Shown(string name) {
        return Host.Find(name) != null;
    }

    protected static void Click(string name) {
        Assert.True(Host.Click(name), "can't click " + name);
    }

    /// <summary>Clicks the answer that is right, or one that is wrong, by the word list.</summary>
    protected static void Answer(bool right) {
        if (translations == null) {
            translations = new Dictionary<string, string>();
            foreach (object o in (List<object>)((Dictionary<string, object>)Json.Deserialize(((TextAsset)Resources.Load("Configs/Questions")).text))["questions"]) {
                Dictionary<string, object> q = (Dictionary<string, object>)o;
                translations[(string)q["question_en"]] = (string)q["question_ru"];
                translations[(string)q["question_ru"]] = (string)q["question_en"];
            }
        }
        string answer = translations[Text("questionText")];
        for (int i = 0; i < 4; i++) {
            if (Shown("variantTexts" + i) && (Text("variantTexts" + i) == answer) == right) {
                Click("variantBtns" + i);
                Host.Wait(1);
                return;
            }
        }
        Assert.Fail("no answer to click");
    }

    /// <summary>Plays the level from the map with right answers, through to its result window.</summary>
    protected static void PlayLevel(int level) {
        Click("item" + (level - 1));
        for (int q = 0; q < ConfigManager.instance.levels[level].questions_number; q++) {
            Answer(true);
            Click("nextBtn");
        }
    }

    /// <summary>The id of the offer window on top, which is then closed.</summary>
    protected static string OfferShownAndClosed() {
        GameObject offer = Host.Find("OfferWin");
        Assert.NotNull(offer);
        Click("backBtn");
        return ((OfferItem)typeof(OfferWin).GetField("offerItem", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(offer.GetComponent<OfferWin>())).offer_id;
    }

    /// <summary>Closes the result (and level-up) windows and the offer that a correct answer's popup may have
    /// raised, back to the map.</summary>
    protected static void BackToMap() {
        while (!Shown("Map")) {
            Click(Shown("okBtn") ? "okBtn" : "backBtn");
        }
    }
}
