using System;
using System.IO;
using System.Linq;
using Fly.Logic;
using Game.Domain;
using Game.Logic;
using Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game as the host does, with nothing saved, and drives it by typed commands.
    /// </summary>
    public static class Play
    {
        public static void Start(string levelId = null)
        {
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            Program.Start();
            if (levelId != null)
            {
                Bean<LevelManager>().LoadLevel(levelId);
                Engine.Step(Program.FRAME);
            }
        }

        public static T Bean<T>()
        {
            return BeanFactory.GetBean<T>();
        }

        public static string Run(params string[] commands)
        {
            return string.Concat(commands.Select(Program.Run));
        }

        public static void Click(string path)
        {
            Assert.Equal("", Program.Run("click " + path));
        }

        public static bool Visible(string path)
        {
            return Program.Run("screen").Split('\n').Any(line => line == path || line.StartsWith(path + " "));
        }

        public static string Text(string path)
        {
            return Program.Find(path).GetComponent<UnityEngine.UI.Text>().text;
        }

        /// <summary>
        /// Frames until the level's status is no longer the given one, at most the given seconds.
        /// </summary>
        public static GameStatus RunWhile(GameStatus status, float seconds)
        {
            for (float t = 0; t < seconds && Bean<LevelManager>().GetStatus() == status; t += Program.FRAME)
            {
                Engine.Step(Program.FRAME);
            }
            return Bean<LevelManager>().GetStatus();
        }

        /// <summary>
        /// What the analytics stand-in prints while the action runs.
        /// </summary>
        public static string Printed(Action action)
        {
            TextWriter console = Console.Out;
            StringWriter printed = new StringWriter();
            Console.SetOut(printed);
            try
            {
                action();
            }
            finally
            {
                Console.SetOut(console);
            }
            return printed.ToString();
        }
    }
}
