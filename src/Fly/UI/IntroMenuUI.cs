/*
 * Drives the intro menu's button pane. The start and settings buttons hide it, broadcast the event
 * that opens the level-select or settings pane, and pause the game timer. SHOW_INTRO_MENU or
 * GAME_RESUME brings the pane back and resumes the timer. An event whose Data holds a string is
 * instead forwarded under that event name. The class also fills the version label and shows an
 * optional pulsing button that loads the LevelBob level.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game.UI;
using Game.Domain;
using Game.Logic;
using Fly.Domain;
using Fly.Logic;

namespace Fly.UI {

    public class IntroMenuUI : UISupport {
        private Transform buttonPane;
        private GameTimer gameTimer;
        LevelManager levelManager;

        public IntroMenuUI() {
            gameTimer = BeanFactory.GetBean<GameTimer>();
            levelManager = BeanFactory.GetBean<LevelManager>();
            GetGameEventManager().AddListener(FlyGameEvent.SHOW_INTRO_MENU, OnShow);
            // LevelSelect's close button broadcasts SHOW_INTRO_MENU, which reaches OnShow here.
            GetGameEventManager().AddListener(GameEvent.GAME_RESUME, OnShow);
        }

        protected override void InitUI(GameEvent gameEvent = null) {
            var ui = UnityEngine.GameObject.Find("UI Canvas").transform;
            InitButtons(ui);
            InitVersion(ui);
        }

        private void InitVersion(Transform ui) {
            var version = ui.Find("Version").GetComponent<Text>();
            // The label reads as "V", the application version, a space and the channel string.
            version.text = "V" + Application.version + " " + Channel.GetChannel();
        }

        private void InitButtons(Transform ui) {
            buttonPane = ui.Find("ButtonPane");
            var startButton = buttonPane.Find("StartButton").GetComponent<Button>();
            startButton.onClick.AddListener(StartGame);
            var exitButton = buttonPane.Find("ExitButton").GetComponent<Button>();
            exitButton.onClick.AddListener(ExitGame);
            var settingButton = buttonPane.Find("SettingButton").GetComponent<Button>();
            settingButton.onClick.AddListener(ShowSetting);
            InitLevelBobButton();
        }

        private void InitLevelBobButton() {
            var levelButton = buttonPane.Find("LevelBobButton");
            var state = levelManager.IsLevelBobEnabled();
            if (state) {
                // value runs from 0 to π each second, so the scale goes 1 → 0.9 → 1. Unlike the
                // GameStartPane tweens, this one follows scaled time.
                var tweener = DOTween.To(value => {
                    value = 1 - 0.1f * Mathf.Sin(value);
                    levelButton.transform.localScale = new Vector3(value, value, 1);
                }, 0, Mathf.PI, 1);
                tweener.SetLoops(-1);
                var button = levelButton.GetComponent<Button>();
                button.onClick.AddListener(() => {
                    // The button is disabled and its pulse killed before the level loads, so
                    // further clicks cannot start a second load.
                    button.interactable = false;
                    tweener.Kill();
                    levelManager.LoadLevelBob();
                });
            }
            // This runs in both cases, so the button is hidden when the feature is off.
            SetVisible(levelButton, state, false);
        }

        private void ExitGame() {
            Application.Quit();
        }

        private void StartGame() {
            ShowPane(FlyGameEvent.SHOW_LEVEL_SELECT);
        }

        private void ShowSetting() {
            ShowPane(FlyGameEvent.SHOW_SETTING);
        }

        private void ShowPane(String eventType) {
            Hide(buttonPane, false);
            GetGameEventManager().Broadcast(eventType);
            // ShowPane pauses the timer, and OnShow resumes it when the menu comes back.
            gameTimer.Pause();
        }

        private void OnShow(GameEvent gameEvent = null) {
            // Here Data names another event, so the menu stays hidden and that event is broadcast,
            // routing straight to another pane.
            if (gameEvent != null && gameEvent.Data != null) {
                GetGameEventManager().Broadcast(gameEvent.Data as String);
            } else {
                Show(buttonPane, false);
                if (gameTimer.HasPaused()) {
                    gameTimer.Resume();
                }
            }
        }
    }
}
