// Stand-in for Unity's scene graph (Object, GameObject, Component, Transform, RectTransform).
// The scenes and prefabs are not written, so a path lookup creates the object it asks for and
// GetComponent adds the component the first time it is asked for.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            // Only a GameObject can be copied here; Unity also takes a component and copies its
            // whole object.
            return (original as GameObject).Clone(parent) as T;
        }

        /// <summary>
        /// With a delay, the object is destroyed once that many scaled seconds have passed.
        /// </summary>
        public static void Destroy(Object obj, float t = 0)
        {
            // Without a delay the object goes at once, with its OnDestroy calls; Unity waits until
            // the end of the current frame.
            GameObject gameObject = obj as GameObject;
            if (t > 0)
                Engine.DestroyLater(gameObject, Time.time + t);
            else
                gameObject.DestroyNow();
        }
    }

    public class GameObject : Object
    {
        private readonly List<Component> components = new List<Component>();
        private bool active = true;
        internal bool destroyed;

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool inScene)
        {
            this.name = name;
            transform = new RectTransform();
            transform.gameObject = this;
            components.Add(transform);
            if (inScene)
                SceneManager.roots.Add(this);
        }

        public Transform transform { get; }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only sets the flag, with none of the OnEnable or OnDisable calls Unity makes.
            active = value;
        }

        public static GameObject Find(string path)
        {
            string[] names = path.TrimStart('/').Split(new[] { '/' }, 2);
            GameObject root = SceneManager.roots.Find(obj => obj.name == names[0]) ?? new GameObject(names[0]);
            return names.Length == 1 ? root : root.transform.Find(names[1]).gameObject;
        }

        public T GetComponent<T>() where T : Component
        {
            foreach (Component component in components)
            {
                if (component is T)
                    return (T)component;
            }
            return AddComponent<T>();
        }

        public bool TryGetComponent<T>(out T component) where T : Component
        {
            component = (T)components.Find(c => c is T);
            return component != null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        private Component AddComponent(Type type)
        {
            Component component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            // Awake runs at once even on an inactive object; Unity delays it until the object is
            // first active.
            if (component is MonoBehaviour || component is Collider2D)
            {
                Engine.components.Add(component);
                (component as MonoBehaviour)?.Call("Awake");
            }
            return component;
        }

        internal IEnumerable<MonoBehaviour> GetBehaviours()
        {
            foreach (Component component in components.ToArray())
            {
                if (component is MonoBehaviour)
                    yield return (MonoBehaviour)component;
            }
        }

        /// <summary>
        /// A copy with fresh components of the same types, as a prefab's instance starts.
        /// </summary>
        internal GameObject Clone(Transform parent, string suffix = "(Clone)")
        {
            GameObject copy = new GameObject(name + suffix, false);
            copy.transform.SetParent(parent);
            copy.active = active;
            foreach (Component component in components)
            {
                if (!(component is Transform))
                    copy.AddComponent(component.GetType());
            }
            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.Clone(copy.transform, "");
            }
            return copy;
        }

        internal void DestroyNow()
        {
            if (destroyed)
                return;
            destroyed = true;
            transform.SetParent(null);
            SceneManager.roots.Remove(this);
            foreach (MonoBehaviour behaviour in GetBehaviours())
            {
                behaviour.Call("OnDestroy");
            }
            while (transform.childCount > 0)
            {
                transform.GetChild(0).gameObject.DestroyNow();
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Transform : Component
    {
        private readonly List<Transform> children = new List<Transform>();

        public Transform parent { get; private set; }
        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            // Adds parent offsets only, ignoring the parents' rotation and scale that Unity
            // applies.
            get { return parent == null ? localPosition : parent.position + localPosition; }
            set { localPosition = parent == null ? value : value - parent.position; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string path)
        {
            Transform current = this;
            foreach (string name in path.Split('/'))
            {
                Transform child = current.children.Find(t => t.gameObject.name == name);
                if (child == null)
                {
                    child = new GameObject(name, false).transform;
                    child.SetParent(current);
                }
                current = child;
            }
            return current;
        }

        public void SetParent(Transform parent)
        {
            if (this.parent != null)
                this.parent.children.Remove(this);
            // The local position is kept, so the world position can move; Unity's SetParent keeps
            // the world position by default.
            this.parent = parent;
            if (parent != null)
            {
                parent.children.Add(this);
                SceneManager.roots.Remove(gameObject);
            }
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition { get; set; }

        public Rect rect
        {
            get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
        }
    }
}
