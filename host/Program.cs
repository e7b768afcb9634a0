// The example that plays the engine's part: it puts the start behaviour on a "GameController"
// object whenever the scene loads, loads the one scene, then reads typed commands until quit.
using System;
using System.Globalization;
using System.Text;
using DanielLochner.Assets.SimpleScrollSnap;
using Fly;
using Fly.Render;
using Game.Domain;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Program
    {
        /// <summary>
        /// Fixed step of one thirtieth of a second; every Engine.Step call here uses it, so "wait
        /// 1" runs 30 frames.
        /// </summary>
        public static readonly float FRAME = 1f / 30;
        /// <summary>
        /// Set by the Application.quitting handler and cleared by Start; Main's read loop and the
        /// wait loop both stop on it.
        /// </summary>
        private static bool quit;

        /// <summary>
        /// Runs before Main first uses the class, so the handler is in place for Start's first
        /// LoadScene. Every later load, such as LevelManager's reload, gets a new GameController
        /// object.
        /// </summary>
        static Program()
        {
            SceneManager.sceneLoaded += (scene, mode) => new GameObject("GameController").AddComponent<GameController>();
            Application.quitting += () => quit = true;
        }

        public static void Main()
        {
            Start();
            string line;
            // Stops on quit, at end of input when ReadLine gives null, or on a line that is "quit"
            // once trimmed.
            while (!quit && (line = Console.ReadLine()) != null && line.Trim() != "quit")
            {
                Console.Write(Run(line));
            }
        }

        /// <summary>
        /// Loads the scene afresh and runs its first frame.
        /// </summary>
        public static void Start()
        {
            // Cleared so a run that had quit can start again.
            quit = false;
            SceneManager.LoadScene("Main");
            Engine.Step(FRAME);
        }

        public static bool HasQuit()
        {
            return quit;
        }

        /// <summary>
        /// Runs one typed command and gives what it prints; a click or a swipe takes a frame.
        /// </summary>
        public static string Run(string line)
        {
            // At most two parts: "click Canvas/Play" gives "click" and "Canvas/Play", and a path
            // holding spaces stays whole in the second part.
            string[] words = line.Trim().Split(' ', 2);
            string arg = words.Length > 1 ? words[1].Trim() : "";
            switch (words[0])
            {
                // A wait whose number does not parse falls through to the help text. The frame
                // count is rounded: "wait 0.5" steps 15 times and "wait 0.01" none.
                case "wait" when float.TryParse(arg, NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds):
                    for (int i = (int)Math.Round(seconds / FRAME); i > 0 && !quit; i--)
                        Engine.Step(FRAME);
                    return "";
                case "click":
                    return Click(arg);
                case "swipe":
                    return Swipe(arg);
                case "screen":
                    StringBuilder screen = new StringBuilder();
                    foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
                        Print(root.transform, root.name, screen);
                    return screen.ToString();
                case "":
                    return "";
                default:
                    return "commands: wait S, click PATH, swipe PATH next|prev, screen, quit\n";
            }
        }

        private static string Click(string path)
        {
            GameObject obj = Find(path);
            if (obj == null)
                return "no object at " + path + "\n";
            if (!obj.activeInHierarchy)
                return path + " is hidden\n";
            Button button = obj.GetComponent<Button>();
            if (!button.interactable)
                return path + " is not interactable\n";
            button.onClick.Invoke();
            // One frame runs after the click so that its effects show before the next command.
            Engine.Step(FRAME);
            return "";
        }

        private static string Swipe(string arg)
        {
            // The path is everything before the last space and the direction comes after it. With
            // no space, split is not above 0 and no object is looked up.
            int split = arg.LastIndexOf(' ');
            GameObject obj = split > 0 ? Find(arg.Substring(0, split)) : null;
            if (obj == null || !obj.activeInHierarchy)
                return "no scroll view at " + arg + "\n";
            SimpleScrollSnap snap = obj.GetComponent<SimpleScrollSnap>();
            // Only a final " prev" goes back a panel; any other last word goes forward. The page
            // is read after a frame and counted from 1, so panel 0 prints as "page 1".
            snap.GoToPanel(snap.CurrentPanel + (arg.EndsWith(" prev") ? -1 : 1));
            Engine.Step(FRAME);
            return "page " + (snap.CurrentPanel + 1) + "\n";
        }

        /// <summary>
        /// Paths as the screen command prints them: "Name#2" is the second child of that name.
        /// </summary>
        public static GameObject Find(string path)
        {
            // Null stands for the scene's roots: the first part is matched among them, and each
            // later part among the children of the previous match.
            Transform current = null;
            foreach (string part in path.Trim('/').Split('/'))
            {
                string[] name = part.Split('#');
                // count drops at each child of that name, and the match is where it reaches 0, so
                // "Item#2" takes the second Item. A suffix of 0 or below never matches, and a
                // non-numeric one makes int.Parse throw.
                int count = name.Length > 1 ? int.Parse(name[1]) : 1;
                Transform found = null;
                int n = current == null ? SceneManager.GetActiveScene().GetRootGameObjects().Length : current.childCount;
                for (int i = 0; i < n && found == null; i++)
                {
                    Transform child = current == null ? SceneManager.GetActiveScene().GetRootGameObjects()[i].transform : current.GetChild(i);
                    if (child.name == name[0] && --count == 0)
                        found = child;
                }
                if (found == null)
                    return null;
                current = found;
            }
            return current.gameObject;
        }

        private static void Print(Transform transform, string path, StringBuilder screen)
        {
            GameObject obj = transform.gameObject;
            // An inactive object is left out along with its whole subtree, whatever its children's
            // own flags.
            if (!obj.activeSelf)
                return;
            screen.Append(path);
            if (obj.TryGetComponent(out Text text))
                screen.Append(" \"" + text.text + "\"");
            if (obj.TryGetComponent(out TMPro.TextMeshProUGUI label))
                screen.Append(" \"" + label.text + "\"");
            if (obj.TryGetComponent(out Image image))
                screen.Append(" sprite=" + (image.sprite == null ? "none" : image.sprite.name));
            if (obj.TryGetComponent(out Button button))
                screen.Append(button.interactable ? " [button]" : " [button off]");
            if (obj.TryGetComponent(out AgentObject agentObject))
            {
                Agent agent = agentObject.agent;
                screen.Append(" " + agent.Name + " at " + agent.Position);
                if (agent is Bot)
                    screen.Append(" hp=" + ((Bot)agent).Health);
            }
            screen.Append("\n");
            for (int i = 0; i < transform.childCount; i++)
            {
                Transform child = transform.GetChild(i);
                // same counts earlier siblings with this name plus this one. The first such child
                // keeps its plain name and later ones get "#2", "#3", as Find expects.
                int same = 1;
                for (int j = 0; j < i; j++)
                {
                    if (transform.GetChild(j).name == child.name)
                        same++;
                }
                Print(child, path + "/" + child.name + (same > 1 ? "#" + same : ""), screen);
            }
        }
    }
}
