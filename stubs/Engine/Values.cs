// Stand-in for the Unity engine's value types and small static services (time, screen, application, log).
using System;
using System.Globalization;

namespace UnityEngine {

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }

        public float sqrMagnitude {
            get { return x * x + y * y; }
        }

        public float magnitude {
            get { return (float)Math.Sqrt(sqrMagnitude); }
        }

        public static Vector2 operator +(Vector2 a, Vector2 b) {
            return new Vector2(a.x + b.x, a.y + b.y);
        }

        public static Vector2 operator -(Vector2 a, Vector2 b) {
            return new Vector2(a.x - b.x, a.y - b.y);
        }

        public static Vector2 operator *(Vector2 a, float d) {
            return new Vector2(a.x * d, a.y * d);
        }

        public override string ToString() {
            return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##})", x, y);
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }

    public struct Vector4 {
        public float x;
        public float y;
        public float z;
        public float w;

        public Vector4(float x, float y, float z, float w) {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }

    public struct Rect {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct Color {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b) : this(r, g, b, 1f) {
        }

        public Color(float r, float g, float b, float a) {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color yellow { get { return new Color(1, 0.92156863f, 0.015686275f); } }
    }

    public enum TextAnchor {
        UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight
    }

    public enum SystemLanguage {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown
    }

    public static class Mathf {
        public static float Abs(float f) {
            return Math.Abs(f);
        }

        public static float Sign(float f) {
            return f >= 0f ? 1f : -1f;
        }
    }

    public static class Time {
        public static float deltaTime { get; internal set; } = Host.FrameTime;
    }

    public static class Screen {
        /// <summary>
        /// The screen is fixed at 720 by 1280, where Unity reports the real window or display size.
        /// </summary>
        public static int width { get { return 720; } }
        public static int height { get { return 1280; } }
    }

    public static class Application {
        /// <summary>From the current culture's language; English where it names none.</summary>
        public static SystemLanguage systemLanguage {
            // The language comes from the process's current culture, where Unity asks the
            // operating system; de-DE, for one, is not neutral, so its parent's English name
            // German is parsed.
            get {
                SystemLanguage language;
                string english = CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? "Russian"
                    : CultureInfo.CurrentCulture.IsNeutralCulture ? CultureInfo.CurrentCulture.EnglishName
                    : CultureInfo.CurrentCulture.Parent.EnglishName;
                return Enum.TryParse(english, out language) ? language : SystemLanguage.English;
            }
        }

        public static void OpenURL(string url) {
            // Nothing is opened: the address is only written to standard output.
            Console.WriteLine("open " + url);
        }
    }

    public static class Debug {
        public static void Log(object message) {
            Console.Error.WriteLine(message);
        }
    }
}
