/*
 * Reads commands from standard input one line at a time and turns each into a call on Host, after
 * FirstScene.Build has made the first scene. Words are split on spaces with empty entries dropped,
 * so blank lines are skipped. A missing or unreadable number becomes 0, and wait with no number
 * waits one second. The quit command and the end of input both end with Host.Quit.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The start: builds the first scene, then runs frames as typed commands ask, one a line:
/// click NAME, drag NAME DX DY, wait SECONDS, screen, pause, resume, quit.
/// </summary>
public static class Program {

    public static void Main() {
        FirstScene.Build();
        // One frame runs before the prompt, so the scene's behaviours have had Start and a first
        // Update before any command.
        Host.Frame();
        Console.WriteLine("commands: click NAME | drag NAME DX DY | wait SECONDS | screen | pause | resume | quit");
        string line;
        while ((line = Console.ReadLine()) != null) {
            string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) {
                continue;
            }
            switch (words[0]) {
            case "click":
                if (words.Length < 2 || !Host.Click(words[1])) {
                    Console.WriteLine("can't click " + (words.Length < 2 ? "nothing" : words[1]));
                }
                break;
            case "drag":
                if (words.Length < 4 || !Host.Drag(words[1], Number(words[2]), Number(words[3]))) {
                    // With two or three words the message still names words[1]; only a lone drag
                    // prints nothing.
                    Console.WriteLine("can't drag " + (words.Length < 2 ? "nothing" : words[1]));
                }
                break;
            case "wait":
                Host.Wait(words.Length < 2 ? 1f : Number(words[1]));
                break;
            case "screen":
                Console.Write(Host.PrintScreen());
                break;
            case "pause":
                Host.Pause();
                break;
            case "resume":
                Host.Resume();
                // Resume only sends OnApplicationPause(false); the frame after it lets resumed
                // code run before the next command.
                Host.Frame();
                break;
            case "quit":
                Host.Quit();
                return;
            default:
                Console.WriteLine("unknown command " + words[0]);
                break;
            }
        }
        Host.Quit();
    }

    static float Number(string word) {
        float value;
        // Invariant culture means 0.5 is read with a dot on any locale; text that isn't a number
        // gives 0, e.g. drag Card x 10 drags by (0, 10).
        return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0f;
    }
}
