/*
 * String helpers that format a time span and build random alphanumeric strings from one shared
 * Random.
 */
using System.Collections.Generic;

public static class Utils {

    static System.Random random = new System.Random();
    const string chars = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789";

    public static string secondsToHMS(double time, bool hours, bool minutes, bool seconds) {
        // Negative time counts as 0, and fractions are cut off.
        int t = time > 0 ? (int)time : 0;
        List<string> parts = new List<string>();
        if (hours) {
            // E.g. 3725 s with all three parts gives 01:02:05; hours aren't wrapped, so 100 hours
            // prints as 100.
            parts.Add((t / 3600).ToString("00"));
        }
        if (minutes) {
            parts.Add((t % 3600 / 60).ToString("00"));
        }
        if (seconds) {
            parts.Add((t % 60).ToString("00"));
        }
        return string.Join(":", parts.ToArray());
    }

    public static string getRandomStr(int n) {
        char[] str = new char[n];
        for (int i = 0; i < n; i++) {
            str[i] = chars[random.Next(chars.Length)];
        }
        return new string(str);
    }
}
