/*
 * Awake clears the bean registry, binds IPlayerManager to PlayerManager and makes the object's
 * AudioSource loop the background clip. It then fetches every manager so each one exists before
 * any screen is built. Only the event manager and level manager are kept from those calls.
 */
using Fly.Logic;
using Fly.Render;
using Fly.UI;
using Game.Domain;
using Game.Logic;
using Game.Util;
using UnityEngine;

namespace Fly
{
    /// <summary>
    /// The start, on the scene's "GameController" object: builds the beans and the screens of the
    /// scene, the intro menu's over the mock level or else the level's, then drives them with
    /// SCENE_LOAD and a TICK every frame.
    /// </summary>
    public class GameController : MonoBehaviour
    {
        private GameEventManager gameEventManager;

        void Awake()
        {
            BeanFactory.Reset();
            BeanFactory.Register<IPlayerManager, PlayerManager>();
            AudioSource bgAudioSource = GetComponent<AudioSource>();
            bgAudioSource.clip = ResourceLoader.Load<AudioClip>("Audio/bg");
            bgAudioSource.loop = true;

            gameEventManager = BeanFactory.GetBean<GameEventManager>();
            BeanFactory.GetBean<GameTimer>();
            BeanFactory.GetBean<LanguageManager>();
            LevelManager levelManager = BeanFactory.GetBean<LevelManager>();
            BeanFactory.GetBean<MissionManager>();
            BeanFactory.GetBean<IPlayerManager>();
            BeanFactory.GetBean<EnemyManager>();
            BeanFactory.GetBean<BulletManager>();
            BeanFactory.GetBean<TokenManager>();
            BeanFactory.GetBean<BgItemManager>();
            BeanFactory.GetBean<ScoreManager>();
            BeanFactory.GetBean<EnhanceManager>();
            BeanFactory.GetBean<AdManager>();
            BeanFactory.GetBean<AnalyticsManager>();
            BeanFactory.GetBean<AgentRenderer>();

            // The choice follows LevelManager, which takes the mock level when no level id was set
            // before this load.
            if (levelManager.IsMockLevel())
            {
                new IntroMenuUI();
                new LevelSelect();
                new SettingPane();
            }
            else
            {
                new GameLevelUI();
                new GamePauseMenu();
                new GameStartPane();
                new GuidePane();
                new EnhancePane();
                new GameFinishPane();
                new BgMusicHandler();
                new DebugPane();
            }
        }

        void Start()
        {
            // Start runs after Awake, so the beans and screens built there are in place when
            // SCENE_LOAD goes out.
            gameEventManager.Broadcast(GameEvent.SCENE_LOAD);
        }

        void Update()
        {
            // Each frame's TICK carries Time.deltaTime, which PlayerManager uses to move the
            // player and run its timers.
            gameEventManager.Broadcast(new GameEvent(GameEvent.TICK, Time.deltaTime), false);
        }
    }
}
