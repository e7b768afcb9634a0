using Fly.Domain;
using Game.Domain;
using Game.Logic;
using Game.Util;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Fly.Logic
{
    /// <summary>
    /// The levels in order, the current one and its status. Loading a level reloads the scene, so
    /// every manager and screen is built anew for it; with no level chosen the scene holds the
    /// mock level of the intro menu.
    /// </summary>
    public class LevelManager : IInitialize
    {
        private static readonly string PREFS_KEY = "result_";
        /// <summary>
        /// The level that the next scene holds, taken by its LevelManager.
        /// </summary>
        private static string nextLevelId;
        private IList<LevelInfo> levels;
        private LevelInfo mockLevel;
        private string levelBobId;
        private LevelInfo level;
        private GameStatus status;
        private GameEventManager gameEventManager;

        [Serializable]
        public class LevelList
        {
            public LevelInfo mock;
            public List<LevelInfo> levels;
            public string levelBob;
        }

        public void Initialize()
        {
            LevelList list = JsonUtility.FromJson<LevelList>(ResourceLoader.Load<TextAsset>("Levels/levels").text);
            levels = list.levels;
            mockLevel = list.mock;
            levelBobId = list.levelBob;
            foreach (LevelInfo info in levels)
            {
                string json = PlayerPrefs.GetString(PREFS_KEY + info.ID, null);
                if (json != null)
                {
                    info.BestResult = JsonUtility.FromJson<LevelResult>(json);
                }
            }
            level = FindLevel(nextLevelId) ?? mockLevel;
            nextLevelId = null;
            status = IsMockLevel() ? GameStatus.INTRO : GameStatus.READY;
            gameEventManager = BeanFactory.GetBean<GameEventManager>();
            gameEventManager.AddListener(GameEvent.TICK, OnTick);
        }

        private LevelInfo FindLevel(string id)
        {
            foreach (LevelInfo info in levels)
            {
                if (info.ID.Equals(id))
                {
                    return info;
                }
            }
            return null;
        }

        /// <summary>
        /// A running level is lost when the player dies and won when its final boss dies.
        /// </summary>
        private void OnTick(GameEvent gameEvent)
        {
            if (!IsRunning())
            {
                return;
            }
            if (!BeanFactory.GetBean<IPlayerManager>().GetPlayer().IsAlive())
            {
                SetStatus(GameStatus.LOSE);
                return;
            }
            Enemy boss = BeanFactory.GetBean<EnemyManager>().GetFinalBoss();
            if (boss != null && !boss.IsAlive())
            {
                SaveResult(BeanFactory.GetBean<ScoreManager>().GetResult());
                SetStatus(GameStatus.WIN);
            }
        }

        /// <summary>
        /// Keeps the result when it beats the best one; a saved result unlocks the next level.
        /// </summary>
        private void SaveResult(LevelResult result)
        {
            if (level.BestResult != null && level.BestResult.Score >= result.Score)
            {
                return;
            }
            level.BestResult = result;
            PlayerPrefs.SetString(PREFS_KEY + level.ID, JsonUtility.ToJson(result));
        }

        private void SetStatus(GameStatus status)
        {
            Debug.Log("game status : " + status);
            this.status = status;
            gameEventManager.Broadcast(GameEvent.GAME_STATUS_CHANGE, status);
        }

        public IList<LevelInfo> GetLevels()
        {
            return levels;
        }

        public LevelInfo GetCurrentLevel()
        {
            return level;
        }

        /// <summary>
        /// -1 for the mock level.
        /// </summary>
        public int GetCurrentLevelIndex()
        {
            return levels.IndexOf(level);
        }

        /// <summary>
        /// The first level, and each level after a won one, can be played.
        /// </summary>
        public bool IsUnlocked(LevelInfo level)
        {
            int index = levels.IndexOf(level);
            return index == 0 || (index > 0 && levels[index - 1].BestResult != null);
        }

        /// <summary>
        /// The index of the furthest level that can be played.
        /// </summary>
        public int GetLastLevelIndex()
        {
            int index = 0;
            while (index + 1 < levels.Count && IsUnlocked(levels[index + 1]))
            {
                index++;
            }
            return index;
        }

        public bool IsMockLevel()
        {
            return level == mockLevel;
        }

        public bool IsRunning()
        {
            return status == GameStatus.RUNNING;
        }

        public GameStatus GetStatus()
        {
            return status;
        }

        public bool HasNext()
        {
            return GetCurrentLevelIndex() + 1 < levels.Count;
        }

        /// <summary>
        /// Starts a level that is loaded and not yet started.
        /// </summary>
        public void Start()
        {
            if (status == GameStatus.READY)
            {
                SetStatus(GameStatus.RUNNING);
            }
        }

        public void Reset()
        {
            LoadLevel(level.ID);
        }

        public void Next()
        {
            LoadLevel(levels[GetCurrentLevelIndex() + 1].ID);
        }

        public void IntroMenu()
        {
            LoadLevel(null);
        }

        /// <summary>
        /// Reloads the scene for the level; the new scene starts unpaused.
        /// </summary>
        public void LoadLevel(string id)
        {
            Debug.Log("load level : " + id);
            nextLevelId = id;
            Time.timeScale = 1;
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public bool IsLevelBobEnabled()
        {
            return !string.IsNullOrEmpty(levelBobId);
        }

        public void LoadLevelBob()
        {
            LoadLevel(levelBobId);
        }
    }
}
