// Stand-in for the Unity engine's object model: objects, game objects, components and behaviours, kept in a
// plain headless scene that Host runs frame by frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {

    public class Object {
        string _name = string.Empty;
        internal bool destroyed;

        public virtual string name {
            get { return _name; }
            set { _name = value; }
        }

        internal virtual bool alive {
            get { return !destroyed; }
        }

        public static implicit operator bool(Object obj) {
            return !ReferenceEquals(obj, null) && obj.alive;
        }

        /// <summary>
        /// Unlike Unity, which clones any object, only game objects built from a prefab view can be
        /// copied here; anything else throws NotSupportedException.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object {
            return (T)Prefab.Instantiate(original);
        }

        public static void Destroy(Object obj) {
            if (!ReferenceEquals(obj, null)) {
                Host.destroyQueue.Add(obj);
            }
        }
    }

    public class GameObject : Object {
        internal List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool isAsset;
        internal Prefab.Node prefab;
        Transform _transform;

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            this.name = name;
            isAsset = Prefab.buildingAsset;
            // Every game object gets a RectTransform, where Unity gives a plain Transform unless
            // UI needs one.
            _transform = new RectTransform();
            _transform.gameObject = this;
            if (!isAsset) {
                Host.objects.Add(this);
            }
        }

        public Transform transform {
            get { return _transform; }
        }

        public GameObject gameObject {
            get { return this; }
        }

        public bool activeSelf {
            get { return active; }
        }

        public bool activeInHierarchy {
            get {
                for (Transform t = _transform; t != null; t = t.parent) {
                    if (!t.gameObject.active) {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value) {
            active = value;
        }

        public T AddComponent<T>() where T : Component {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type) {
            if (type.IsAssignableFrom(typeof(RectTransform))) {
                return _transform;
            }
            Component c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            components.Add(c);
            if (!isAsset) {
                Host.Added(c);
                if (Prefab.building == 0) {
                    Host.Awake(c);
                }
            }
            return c;
        }

        public T GetComponent<T>() where T : class {
            return GetComponent(typeof(T)) as T;
        }

        public Component GetComponent(Type type) {
            if (type.IsInstanceOfType(_transform)) {
                return _transform;
            }
            foreach (Component c in components) {
                if (type.IsInstanceOfType(c)) {
                    return c;
                }
            }
            return null;
        }
    }

    public class Component : Object {
        public GameObject gameObject { get; internal set; }

        public Transform transform {
            get { return gameObject.transform; }
        }

        public override string name {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        internal override bool alive {
            get { return !destroyed && !gameObject.destroyed; }
        }

        public T GetComponent<T>() where T : class {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component {
        public bool enabled = true;
    }

    public class Coroutine {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
    }

    public class MonoBehaviour : Behaviour {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine) {
            Coroutine c = new Coroutine { owner = this, routine = routine };
            if (Host.Step(c)) {
                Host.coroutines.Add(c);
            }
            return c;
        }
    }

    public class Transform : Component {
        Transform _parent;
        internal List<Transform> children = new List<Transform>();
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent {
            get { return _parent; }
            set { SetParent(value); }
        }

        public int childCount {
            get { return children.Count; }
        }

        public void SetParent(Transform p) {
            SetParent(p, true);
        }

        /// <summary>
        /// worldPositionStays is ignored; Unity with true changes the local values to keep the
        /// world position.
        /// </summary>
        public void SetParent(Transform p, bool worldPositionStays) {
            if (_parent != null) {
                _parent.children.Remove(this);
            }
            _parent = p;
            if (p != null) {
                p.children.Add(this);
            }
        }

        public Transform GetChild(int index) {
            return children[index];
        }

        /// <summary>
        /// Only direct children are matched by exact name; Unity also accepts a slash-separated
        /// path to deeper descendants.
        /// </summary>
        public Transform Find(string n) {
            foreach (Transform t in children) {
                if (t.gameObject.name == n) {
                    return t;
                }
            }
            return null;
        }

        public Transform FindChild(string n) {
            return Find(n);
        }

        public void SetSiblingIndex(int index) {
            if (_parent != null) {
                _parent.children.Remove(this);
                _parent.children.Insert(Math.Min(index, _parent.children.Count), this);
            }
        }
    }

    public class RectTransform : Transform {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Rect rect {
            // Size comes from sizeDelta alone; Unity adds the parent's size times the anchors'
            // span, so this agrees only when anchorMin equals anchorMax.
            get { return new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y); }
        }
    }
}
