/*
 * Plays and stops the background music on the scene's "GameController" AudioSource in step with
 * game status and pause events. The constructor subscribes to three events. InitUI then finds the
 * source and stops it, so the handlers rely on InitUI having run before those events arrive. Music
 * starts on RUNNING and stops 0.5 s after WIN or LOSE. A pause stops it except during the intro,
 * and a resume restarts it only while the level runs.
 */
using Fly.Logic;
using Game.Domain;
using Game.Logic;
using Game.UI;
using UnityEngine;

namespace Fly.UI
{
    public class BgMusicHandler : UISupport
    {
        private AudioSource bgAudioSource;

        private GameTimer gameTimer;
        private LevelManager levelManager;

        public BgMusicHandler()
        {
            gameTimer = BeanFactory.GetBean<GameTimer>();
            levelManager = BeanFactory.GetBean<LevelManager>();
            GetGameEventManager().AddListener(GameEvent.GAME_STATUS_CHANGE, OnStatusChange);
            GetGameEventManager().AddListener(GameEvent.GAME_PAUSE, OnPause);
            GetGameEventManager().AddListener(GameEvent.GAME_RESUME, OnResume);
        }

        protected override void InitUI(GameEvent gameEvent = null)
        {
            base.InitUI(gameEvent);
            bgAudioSource = GameObject.Find("GameController").GetComponent<AudioSource>();
            bgAudioSource.Stop();
        }

        private void OnStatusChange(GameEvent gameEvent)
        {
            GameStatus status = (GameStatus)gameEvent.Data;
            if (status == GameStatus.RUNNING)
                bgAudioSource.Play();
            if (status == GameStatus.WIN || status == GameStatus.LOSE)
                gameTimer.AddCallback(bgAudioSource.Stop, 0.5f);
        }

        private void OnPause(GameEvent gameEvent)
        {
            // A pause during the intro leaves the source as it is.
            if (levelManager.GetStatus() == GameStatus.INTRO)
                return;
            bgAudioSource.Stop();
        }

        private void OnResume(GameEvent gameEvent)
        {
            // Music plays only while the level runs, so a pause before or after it stays silent.
            if (!levelManager.IsRunning())
                return;
            bgAudioSource.Play();
        }
    }
}
