// Stand-in for the Unity engine's player loop and input: the host's part, for the start and the tests. It runs
// frames (Start, Update, coroutines, deferred destruction), delivers clicks and drags by object name, sends the
// application's pause, resume and quit, and prints the screen.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine {

    public static class Host {
        public const float FrameTime = 1f / 30f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();

        /// <summary>Exceptions thrown by the game's code, logged and passed over as the engine does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Empties the scene and forgets the loaded PlayerPrefs, for a new start.</summary>
        public static void Reset() {
            foreach (GameObject go in objects) {
                go.destroyed = true;
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Errors.Clear();
            PlayerPrefs.Unload();
            Time.deltaTime = FrameTime;
        }

        internal static void Added(Component c) {
            if (c is MonoBehaviour) {
                behaviours.Add((MonoBehaviour)c);
            }
        }

        internal static void Awake(Component c) {
            if (c is MonoBehaviour) {
                Send((MonoBehaviour)c, "Awake");
            }
        }

        public static void Frame() {
            // Every frame counts as exactly 1/30 s, and only Start and Update are sent, with no
            // FixedUpdate or LateUpdate as in Unity's loop.
            Time.deltaTime = FrameTime;
            MonoBehaviour[] list = behaviours.ToArray();
            foreach (MonoBehaviour b in list) {
                if (Runs(b) && !b.started) {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in list) {
                if (Runs(b) && b.started) {
                    Send(b, "Update");
                }
            }
            foreach (Coroutine c in coroutines.ToArray()) {
                if (!c.owner || !c.owner.gameObject.activeInHierarchy) {
                    coroutines.Remove(c);
                } else if (!(c.routine.Current is WWW) || ((WWW)c.routine.Current).isDone) {
                    if (!Step(c)) {
                        coroutines.Remove(c);
                    }
                }
            }
            // Objects are removed at the end of the frame as in Unity, but no OnDisable or
            // OnDestroy is sent.
            foreach (Object o in destroyQueue.ToArray()) {
                if (o is GameObject) {
                    DestroyTree((GameObject)o);
                } else if (o is Component && !(o is Transform)) {
                    Component c = (Component)o;
                    c.destroyed = true;
                    c.gameObject.components.Remove(c);
                    behaviours.Remove(c as MonoBehaviour);
                }
            }
            destroyQueue.Clear();
        }

        public static void Wait(float seconds) {
            // Time passes in whole frames: 1 second runs 30 frames, and 0.1 runs 3, at t = 0, 1/30
            // and 2/30, all below 0.1 − 1/60.
            for (float t = 0; t < seconds - FrameTime / 2; t += FrameTime) {
                Frame();
            }
        }

        static bool Runs(MonoBehaviour b) {
            return b && b.enabled && b.gameObject.activeInHierarchy;
        }

        internal static bool Step(Coroutine c) {
            try {
                return c.routine.MoveNext();
            } catch (Exception e) {
                Log(e);
                return false;
            }
        }

        static void DestroyTree(GameObject go) {
            if (go.destroyed) {
                return;
            }
            go.destroyed = true;
            go.transform.SetParent(null);
            foreach (Transform child in go.transform.children.ToArray()) {
                DestroyTree(child.gameObject);
            }
            foreach (Component c in go.components) {
                behaviours.Remove(c as MonoBehaviour);
            }
            objects.Remove(go);
        }

        static void Send(MonoBehaviour b, string message, params object[] args) {
            Type type = b.GetType();
            string key = type.FullName + "." + message;
            MethodInfo m;
            if (!messages.TryGetValue(key, out m)) {
                Type[] argTypes = Array.ConvertAll(args, a => a.GetType());
                for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType) {
                    m = t.GetMethod(message, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, argTypes, null);
                }
                messages[key] = m;
            }
            if (m != null) {
                try {
                    m.Invoke(b, args);
                } catch (TargetInvocationException e) {
                    Log(e.InnerException);
                }
            }
        }

        static void Log(Exception e) {
            Errors.Add(e);
            Console.Error.WriteLine(e);
        }

        /// <summary>The newest active object of that name, if any.</summary>
        public static GameObject Find(string name) {
            for (int i = objects.Count - 1; i >= 0; i--) {
                if (objects[i].name == name && objects[i].activeInHierarchy && !objects[i].destroyed) {
                    return objects[i];
                }
            }
            return null;
        }

        /// <summary>Clicks the newest active object of that name whose button is enabled and interactable; false
        /// where there is none.</summary>
        public static bool Click(string name) {
            // The button is found and invoked by name with no raycast, so a window lying over it
            // doesn't block the click as it would in Unity.
            for (int i = objects.Count - 1; i >= 0; i--) {
                GameObject go = objects[i];
                Button button = go.GetComponent<Button>();
                if (go.name == name && !go.destroyed && go.activeInHierarchy && button != null && button.enabled && button.interactable) {
                    try {
                        if (button.savedClick != null) {
                            Prefab.Call(button.savedClick, go.transform);
                        }
                        button.onClick.Invoke();
                    } catch (Exception e) {
                        Log(e is TargetInvocationException ? e.InnerException : e);
                    }
                    Frame();
                    return true;
                }
            }
            return false;
        }

        /// <summary>Drags the newest active object of that name that takes drags by (dx, dy) screen pixels in ten
        /// steps, a frame after each; false where there is none.</summary>
        public static bool Drag(string name, float dx, float dy) {
            GameObject go = null;
            for (int i = objects.Count - 1; i >= 0 && go == null; i--) {
                if (objects[i].name == name && objects[i].activeInHierarchy && objects[i].GetComponent<IDragHandler>() != null) {
                    go = objects[i];
                }
            }
            if (go == null) {
                return false;
            }
            // Every drag starts at the screen centre, wherever the object is, and moves in ten
            // equal steps; e.g. dx 100 moves 10 pixels per OnDrag.
            PointerEventData data = new PointerEventData { position = new Vector2(Screen.width / 2f, Screen.height / 2f) };
            go.GetComponent<IBeginDragHandler>().OnBeginDrag(data);
            Frame();
            for (int step = 0; step < 10; step++) {
                data.position = data.position + new Vector2(dx / 10, dy / 10);
                go.GetComponent<IDragHandler>().OnDrag(data);
                Frame();
            }
            go.GetComponent<IEndDragHandler>().OnEndDrag(data);
            Frame();
            return true;
        }

        public static void Pause() {
            Broadcast("OnApplicationPause", true);
        }

        public static void Resume() {
            Broadcast("OnApplicationPause", false);
        }

        public static void Quit() {
            Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
        }

        static void Broadcast(string message, params object[] args) {
            foreach (MonoBehaviour b in behaviours.ToArray()) {
                if (b) {
                    Send(b, message, args);
                }
            }
        }

        /// <summary>The active objects under the canvas, indented, each with its name and what it shows.</summary>
        public static string PrintScreen() {
            StringBuilder sb = new StringBuilder();
            GameObject canvas = Find("Canvas");
            if (canvas != null) {
                Print(canvas.transform, 0, sb);
            }
            return sb.ToString();
        }

        /// <summary>Writes the object's line and its children's; a bare container with nothing shown under it is
        /// left out.</summary>
        static void Print(Transform t, int depth, StringBuilder sb) {
            GameObject go = t.gameObject;
            StringBuilder line = new StringBuilder();
            Text text = go.GetComponent<Text>();
            if (text != null && text.enabled && text.text.Length > 0) {
                line.Append(" \"").Append(text.text.Replace("\n", "\\n")).Append('"');
            }
            Image image = go.GetComponent<Image>();
            if (image != null && image.enabled && image.sprite != null) {
                line.Append(" [").Append(image.sprite.name).Append(']');
            }
            if (image != null && image.enabled && image.fillAmount < 1f) {
                line.Append(" fill ").Append(image.fillAmount.ToString("0.##", CultureInfo.InvariantCulture));
            }
            Button button = go.GetComponent<Button>();
            if (button != null) {
                line.Append(button.enabled && button.interactable ? " <button>" : " <button off>");
            }
            int start = sb.Length;
            foreach (Transform child in t.children) {
                if (child.gameObject.active) {
                    Print(child, depth + 1, sb);
                }
            }
            if (text != null || image != null || button != null || sb.Length > start || depth == 0) {
                sb.Insert(start, new string(' ', depth * 2) + go.name + line + "\n");
            }
        }
    }
}
