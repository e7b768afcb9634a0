// Stand-in for Unity's player loop: MonoBehaviour messages, Time, 2D trigger physics and the
// frame step (Engine.Step, the one member that is not Unity's) that the host and the tests call.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    public class MonoBehaviour : Component
    {
        internal bool started;

        /// <summary>
        /// Messages are found by name, public or not, as Unity does.
        /// </summary>
        internal void Call(string message, params object[] args)
        {
            MethodInfo method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                method?.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }
    }

    public class Collider2D : Component
    {
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = new Vector2(1, 1);

        internal bool Overlaps(BoxCollider2D other)
        {
            Vector3 delta = transform.position - other.transform.position;
            // Unlike Unity, this box test ignores the object's scale and rotation.
            return Mathf.Abs(delta.x) < (size.x + other.size.x) / 2 && Mathf.Abs(delta.y) < (size.y + other.size.y) / 2;
        }
    }

    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }

        internal static void Advance(float seconds)
        {
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }
    }

    public static class Engine
    {
        internal static readonly List<Component> components = new List<Component>();
        private static readonly List<KeyValuePair<GameObject, float>> destroyLater = new List<KeyValuePair<GameObject, float>>();
        private static readonly HashSet<Tuple<Collider2D, Collider2D>> touching = new HashSet<Tuple<Collider2D, Collider2D>>();

        /// <summary>
        /// One frame of the given length: a pending scene load, Start and Update, the trigger
        /// checks, the tweens, then the objects whose delayed destruction is due.
        /// </summary>
        public static void Step(float seconds)
        {
            SceneManager.LoadPending();
            Time.Advance(seconds);
            List<Component> frame = components.FindAll(c => c.gameObject.activeInHierarchy);
            foreach (MonoBehaviour behaviour in frame.FindAll(c => c is MonoBehaviour && !((MonoBehaviour)c).started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (Component component in frame)
            {
                if (component is MonoBehaviour && component.gameObject.activeInHierarchy)
                    ((MonoBehaviour)component).Call("Update");
            }
            CheckTriggers();
            DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime);
            foreach (KeyValuePair<GameObject, float> item in destroyLater.ToArray())
            {
                if (item.Value <= Time.time)
                {
                    destroyLater.Remove(item);
                    item.Key.DestroyNow();
                }
            }
            components.RemoveAll(c => c.gameObject.destroyed);
        }

        internal static void DestroyLater(GameObject gameObject, float time)
        {
            destroyLater.Add(new KeyValuePair<GameObject, float>(gameObject, time));
        }

        /// <summary>
        /// Two active boxes that begin to overlap send OnTriggerEnter2D to both objects.
        /// </summary>
        private static void CheckTriggers()
        {
            List<Component> boxes = components.FindAll(c => c is BoxCollider2D && c.gameObject.activeInHierarchy);
            HashSet<Tuple<Collider2D, Collider2D>> now = new HashSet<Tuple<Collider2D, Collider2D>>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = (BoxCollider2D)boxes[i];
                    BoxCollider2D b = (BoxCollider2D)boxes[j];
                    if (!a.Overlaps(b))
                        continue;
                    Tuple<Collider2D, Collider2D> pair = Tuple.Create<Collider2D, Collider2D>(a, b);
                    now.Add(pair);
                    // Only the start of a contact is reported; Unity would also send
                    // OnTriggerStay2D and OnTriggerExit2D.
                    if (touching.Contains(pair))
                        continue;
                    // Any two boxes trigger here, with no Rigidbody2D or isTrigger needed as in
                    // Unity.
                    foreach (MonoBehaviour behaviour in a.gameObject.GetBehaviours())
                        behaviour.Call("OnTriggerEnter2D", b);
                    foreach (MonoBehaviour behaviour in b.gameObject.GetBehaviours())
                        behaviour.Call("OnTriggerEnter2D", a);
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }
    }
}
