// Stand-in for Unity's runtime services: Debug (to standard error), Application, Camera,
// PlayerPrefs (kept in a file beside the build), JsonUtility (handed on to System.Text.Json) and
// SceneManager.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;
using UnityEngine.Events;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("ERROR " + message);
        }
    }

    public enum RuntimePlatform
    {
        LinuxPlayer,
        IPhonePlayer
    }

    public enum SystemLanguage
    {
        Chinese,
        English
    }

    public static class Application
    {
        public static event Action quitting;

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static string version
        {
            get { return Assembly.GetEntryAssembly().GetName().Version.ToString(3); }
        }

        public static SystemLanguage systemLanguage
        {
            // Always English here whatever the machine's setting; Unity reports the operating
            // system's language.
            get { return SystemLanguage.English; }
        }

        public static void Quit()
        {
            // Only raises quitting and returns, leaving the process running; Unity's Quit also
            // closes a built player.
            quitting?.Invoke();
        }
    }

    public class Camera : Component
    {
        public float orthographicSize { get; set; } = 5;
        public float aspect { get; set; } = 16f / 9;

        public static Camera main
        {
            // Finds or creates an object named Main Camera, with a Camera added if absent; Unity
            // returns the first enabled camera tagged MainCamera, or null.
            get { return GameObject.Find("Main Camera").GetComponent<Camera>(); }
        }
    }

    public static class PlayerPrefs
    {
        private static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        private static Dictionary<string, string> values;

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                    values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
                return values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string value) ? value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        public static void DeleteAll()
        {
            values = new Dictionary<string, string>();
            File.Delete(file);
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// System.Text.Json writes public properties as well as fields; Unity's JsonUtility writes
        /// only serializable fields.
        /// </summary>
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name { get; internal set; }

        public GameObject[] GetRootGameObjects()
        {
            return SceneManager.roots.ToArray();
        }
    }

    public static class SceneManager
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        private static Scene active;
        private static string pending;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return active;
        }

        /// <summary>
        /// As in Unity, the load completes at the start of the next frame.
        /// </summary>
        public static void LoadScene(string name)
        {
            pending = name;
        }

        internal static void LoadPending()
        {
            if (pending == null)
                return;
            foreach (GameObject root in roots.ToArray())
            {
                root.DestroyNow();
            }
            DG.Tweening.DOTween.KillAll();
            active = new Scene { name = pending };
            pending = null;
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
