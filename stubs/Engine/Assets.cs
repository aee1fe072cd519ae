// Stand-in for the Unity engine's assets and services: Resources (the folder beside the game's assembly),
// PlayerPrefs (a JSON file), WWW (real file:// and http(s):// reads), sprites, fonts, audio and animators.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine {

    public class Sprite : Object {
        public Rect rect { get; internal set; }
    }

    public class Font : Object {
    }

    public class TextAsset : Object {
        public string text { get; internal set; }
    }

    public class Animator : Behaviour {
    }

    public class AudioSource : Behaviour {
        public bool isPlaying { get; private set; }

        /// <summary>
        /// Only sets the flag: no sound plays, and isPlaying stays true until Stop, whereas Unity's
        /// turns false when the clip ends.
        /// </summary>
        public void Play() {
            isPlaying = true;
        }

        public void Stop() {
            isPlaying = false;
        }
    }

    public class WWW {
        static readonly HttpClient http = new HttpClient();
        readonly Task<string> download;
        public string url { get; private set; }

        public WWW(string url) {
            this.url = url;
            Uri uri = new Uri(url);
            download = uri.IsFile ? Task.Run(() => File.ReadAllText(uri.LocalPath)) : http.GetStringAsync(uri);
        }

        public bool isDone {
            get { return download.IsCompleted; }
        }

        public string text {
            get { return download.IsCompletedSuccessfully ? download.Result : string.Empty; }
        }

        public string error {
            get { return download.IsFaulted ? download.Exception.GetBaseException().Message : null; }
        }
    }

    /// <summary>Kept in the file that PLAYERPREFS_FILE names (PlayerPrefs.json in the working folder by
    /// default): read at first use, written by Save() and when the game quits.</summary>
    public static class PlayerPrefs {
        static Dictionary<string, string> values;

        static string path {
            get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "PlayerPrefs.json"; }
        }

        static Dictionary<string, string> all {
            get {
                if (values == null) {
                    values = File.Exists(path)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "") {
            string value;
            return all.TryGetValue(key, out value) ? value : defaultValue;
        }

        public static void SetString(string key, string value) {
            all[key] = value;
        }

        public static void Save() {
            File.WriteAllText(path, JsonSerializer.Serialize(all));
        }

        internal static void Unload() {
            values = null;
        }
    }

    public static class Resources {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        static string root {
            get { return Path.Combine(AppContext.BaseDirectory, "Resources"); }
        }

        /// <summary>A view under Prefabs/ gives a prefab GameObject (an asset); other .json or .txt files a
        /// TextAsset; anything else null.</summary>
        public static Object Load(string path) {
            Object asset;
            if (loaded.TryGetValue(path, out asset)) {
                return asset;
            }
            string file = Path.Combine(root, path);
            if (path.StartsWith("Prefabs/") && File.Exists(file + ".json")) {
                asset = Prefab.LoadAsset(File.ReadAllText(file + ".json"));
            } else if (File.Exists(file + ".json")) {
                asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".json") };
            } else if (File.Exists(file + ".txt")) {
                asset = new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + ".txt") };
            }
            loaded[path] = asset;
            return asset;
        }

        /// <summary>Sprites only: each PNG in the folder, named by its file, its rect the size in the PNG
        /// header.</summary>
        public static T[] LoadAll<T>(string path) where T : Object {
            List<T> list = new List<T>();
            string folder = Path.Combine(root, path);
            if (typeof(T) == typeof(Sprite) && Directory.Exists(folder)) {
                foreach (string file in Directory.GetFiles(folder, "*.png")) {
                    byte[] header = new byte[24];
                    using (FileStream stream = File.OpenRead(file)) {
                        stream.ReadExactly(header, 0, 24);
                    }
                    Sprite sprite = new Sprite { name = Path.GetFileNameWithoutExtension(file) };
                    sprite.rect = new Rect(0, 0, BigEndian(header, 16), BigEndian(header, 20));
                    list.Add((T)(Object)sprite);
                }
            }
            return list.ToArray();
        }

        static int BigEndian(byte[] b, int at) {
            return (b[at] << 24) | (b[at + 1] << 16) | (b[at + 2] << 8) | b[at + 3];
        }

        public static Object GetBuiltinResource(Type type, string path) {
            // Gives a new empty object of the asked type named after path, not the engine's
            // built-in asset, so a built-in Font here carries no font data.
            Object builtin = (Object)Activator.CreateInstance(type);
            builtin.name = path;
            return builtin;
        }
    }
}
