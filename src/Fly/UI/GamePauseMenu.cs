/*
 * Builds the pause overlay. InitUI finds the menu under the UI canvas, hides it, sets its
 * localized title and wires its buttons, and the pause button opens it. Opening broadcasts
 * UI_CLICK and pauses the game timer, while closing broadcasts UI_BACK and resumes it, so ShowMenu
 * and HideMenu keep the two calls paired. The reset and main-menu buttons hand off directly to the
 * level manager.
 */
using UnityEngine.UI;
using Game.Domain;
using Game.UI;
using Game.Logic;
using Fly.Logic;

namespace Fly.UI {
    public class GamePauseMenu : UISupport {
        private UnityEngine.Transform menu;
        private Button resumeButton;
        LevelManager levelManager;
        GameTimer gameTimer;
        LanguageManager languageManager;

        public GamePauseMenu() : base() {
            gameTimer = BeanFactory.GetBean<GameTimer>();
            levelManager = BeanFactory.GetBean<LevelManager>();
            languageManager = BeanFactory.GetBean<LanguageManager>();
        }

        protected override void InitUI(GameEvent gameEvent = null) {
            var ui = UnityEngine.GameObject.Find("UI Canvas").transform;
            var pauseBtn = ui.Find("PauseButton").GetComponent<Button>();
            pauseBtn.onClick.AddListener(ShowMenu);
            menu = ui.Find("GamePauseMenu");
            // The menu starts hidden, so it only appears after the pause button is pressed.
            Hide(menu, false);
            InitTitle();
            InitButtons();
        }

        private void InitTitle() {
            var title = menu.Find("Title").GetComponent<Text>();
            // The title reads as the localized word for "mission", then a space, then the current
            // level's name.
            title.text = languageManager.GetValue("mission") + " " + levelManager.GetCurrentLevel().Name;
        }

        private void InitButtons() {
            var buttonPane = menu.Find("ButtonsPane");
            resumeButton = buttonPane.Find("ResumeButton").GetComponent<Button>();
            resumeButton.onClick.AddListener(HideMenu);
            var resetButton = buttonPane.Find("ResetButton").GetComponent<Button>();
            resetButton.onClick.AddListener(levelManager.Reset);
            var menuButton = buttonPane.Find("MainMenuButton").GetComponent<Button>();
            menuButton.onClick.AddListener(levelManager.IntroMenu);
        }

        private void ShowMenu() {
            Show(menu, true);
            GetGameEventManager().Broadcast(GameEvent.UI_CLICK);
            // The broadcast happens before the pause, and HideMenu mirrors this order with UI_BACK
            // and then Resume.
            gameTimer.Pause();
        }

        private void HideMenu() {
            Hide(menu, true);
            GetGameEventManager().Broadcast(GameEvent.UI_BACK);
            gameTimer.Resume();
        }

    }

}
