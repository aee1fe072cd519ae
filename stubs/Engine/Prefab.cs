// Stand-in for Unity's prefabs: a view saved as JSON (Resources/Prefabs/**.json) is built into a tree of
// game objects, and the public fields of its MonoBehaviours are bound to the descendants named as the fields,
// as the editor's saved references would be.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using UnityEngine.UI;

namespace UnityEngine {

    public static class Prefab {
        internal static bool buildingAsset;
        internal static int building;
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal class Node {
            public JsonElement json;
        }

        internal class Click {
            public string method;
            public JsonElement? arg;
        }

        internal static GameObject LoadAsset(string json) {
            buildingAsset = true;
            try {
                return Build(new Node { json = JsonDocument.Parse(json).RootElement });
            } finally {
                buildingAsset = false;
            }
        }

        internal static Object Instantiate(Object original) {
            GameObject source = original as GameObject;
            if (source == null || source.prefab == null) {
                throw new NotSupportedException("only prefab views can be instantiated here");
            }
            return Build(source.prefab);
        }

        static GameObject Build(Node node) {
            List<GameObject> created = new List<GameObject>();
            building++;
            GameObject root;
            try {
                root = Build(node.json, created);
            } finally {
                building--;
            }
            root.prefab = node;
            foreach (GameObject go in created) {
                foreach (Component c in go.components) {
                    if (c is MonoBehaviour) {
                        Bind(c, go);
                    }
                }
            }
            if (!root.isAsset) {
                foreach (GameObject go in created) {
                    foreach (Component c in go.components.ToArray()) {
                        Host.Awake(c);
                    }
                }
            }
            return root;
        }

        static GameObject Build(JsonElement node, List<GameObject> created) {
            GameObject go = new GameObject(node.GetProperty("name").GetString());
            created.Add(go);
            JsonElement value;
            RectTransform rt = (RectTransform)go.transform;
            if (node.TryGetProperty("size", out value)) {
                rt.sizeDelta = new Vector2(value[0].GetSingle(), value[1].GetSingle());
            }
            if (node.TryGetProperty("position", out value)) {
                rt.anchoredPosition = new Vector2(value[0].GetSingle(), value[1].GetSingle());
            }
            if (node.TryGetProperty("active", out value)) {
                go.active = value.GetBoolean();
            }
            if (node.TryGetProperty("components", out value)) {
                foreach (JsonElement typeName in value.EnumerateArray()) {
                    go.AddComponent(FindType(typeName.GetString()));
                }
            }
            if (node.TryGetProperty("text", out value)) {
                go.GetComponent<Text>().text = value.GetString();
            }
            if (node.TryGetProperty("click", out value)) {
                JsonElement arg;
                go.GetComponent<Button>().savedClick = new Click {
                    method = value.GetProperty("method").GetString(),
                    arg = value.TryGetProperty("arg", out arg) ? arg : (JsonElement?)null
                };
            }
            if (node.TryGetProperty("children", out value)) {
                foreach (JsonElement child in value.EnumerateArray()) {
                    Build(child, created).transform.SetParent(go.transform, false);
                }
            }
            return go;
        }

        static Type FindType(string name) {
            Type type;
            if (!types.TryGetValue(name, out type)) {
                foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                    foreach (Type t in assembly.GetTypes()) {
                        if (t.Name == name && typeof(Component).IsAssignableFrom(t)) {
                            type = t;
                        }
                    }
                }
                if (type == null) {
                    throw new ArgumentException("no component type " + name);
                }
                types[name] = type;
            }
            return type;
        }

        static void Bind(Component c, GameObject owner) {
            foreach (FieldInfo field in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
                Type type = field.FieldType.IsArray ? field.FieldType.GetElementType() : field.FieldType;
                if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject)) {
                    continue;
                }
                if (field.FieldType.IsArray) {
                    List<Object> found = new List<Object>();
                    // Array elements are the descendants named after the field plus 0, 1, 2 and so
                    // on, stopping at the first missing index: a field cards binds cards0 and
                    // cards1 but not cards3 when cards2 is absent. Unity instead restores the
                    // references saved in the prefab.
                    for (Object item; (item = Reference(owner, field.Name + found.Count, type)) != null; ) {
                        found.Add(item);
                    }
                    if (found.Count > 0) {
                        Array array = Array.CreateInstance(type, found.Count);
                        for (int i = 0; i < found.Count; i++) {
                            array.SetValue(found[i], i);
                        }
                        field.SetValue(c, array);
                    }
                } else {
                    Object item = Reference(owner, field.Name, type);
                    if (item != null) {
                        field.SetValue(c, item);
                    }
                }
            }
        }

        /// <summary>The nearest descendant of owner named n (breadth first), as a GameObject or its component of
        /// the given type.</summary>
        static Object Reference(GameObject owner, string n, Type type) {
            Queue<Transform> queue = new Queue<Transform>(owner.transform.children);
            while (queue.Count > 0) {
                Transform t = queue.Dequeue();
                if (t.gameObject.name == n) {
                    return type == typeof(GameObject) ? t.gameObject : (Object)t.gameObject.GetComponent(type);
                }
                foreach (Transform child in t.children) {
                    queue.Enqueue(child);
                }
            }
            return null;
        }

        /// <summary>A saved click calls its method on the nearest MonoBehaviour up the tree that has it, with the
        /// saved argument converted to the parameter's type.</summary>
        internal static void Call(Click click, Transform from) {
            // Unlike Unity, whose saved click names its target object, the method is sought on the
            // MonoBehaviours of the clicked object and then of each ancestor, and the first one
            // found is called; a saved argument such as 3 for an int parameter is parsed from its
            // JSON text.
            for (Transform t = from; t != null; t = t.parent) {
                foreach (Component c in t.gameObject.components) {
                    MethodInfo m = c is MonoBehaviour ? c.GetType().GetMethod(click.method, BindingFlags.Public | BindingFlags.Instance) : null;
                    if (m != null) {
                        ParameterInfo[] ps = m.GetParameters();
                        object[] args = new object[ps.Length];
                        if (ps.Length == 1) {
                            args[0] = click.arg.HasValue
                                ? Convert.ChangeType(click.arg.Value.ValueKind == JsonValueKind.String ? click.arg.Value.GetString() : click.arg.Value.GetRawText(), ps[0].ParameterType, CultureInfo.InvariantCulture)
                                : (ps[0].HasDefaultValue ? ps[0].DefaultValue : null);
                        }
                        m.Invoke(c, args);
                        return;
                    }
                }
            }
            throw new MissingMethodException("no MonoBehaviour up the tree has " + click.method);
        }
    }
}
