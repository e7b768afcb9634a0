/*
 * Shows the guide pane at once when the current level index is 0, and again whenever a SHOW_GUIDE
 * event arrives. Its close button hides it and starts the level, the step GameStartPane skips for
 * index 0.
 */
using UnityEngine.UI;
using Game.UI;
using Game.Domain;
using Game.Logic;
using Fly.Logic;
using Fly.Domain;

namespace Fly.UI {

    public class GuidePane : UISupport {
        private UnityEngine.Transform pane;
        private Button closeButton;
        LevelManager levelManager;

        public GuidePane() : base() {
            levelManager = BeanFactory.GetBean<LevelManager>();
        }

        protected override void InitUI(GameEvent gameEvent = null) {
            var ui = UnityEngine.GameObject.Find("UI Canvas").transform;
            pane = ui.Find("GuidePane");
            Hide(pane, false);
            InitButtons();
            var gameEventManager = GetGameEventManager();
            gameEventManager.AddListener(FlyGameEvent.SHOW_GUIDE, _ => Show(pane, false));
            if (levelManager.GetCurrentLevelIndex() == 0) {
                Show(pane, false);
            }
        }

        private void InitButtons() {
            closeButton = pane.Find("CloseButton").GetComponent<Button>();
            closeButton.onClick.AddListener(StartGame);
        }
        
        private void StartGame() {
            // The pane is hidden before the level starts, the same order GameStartPane.StartGame
            // uses.
            Hide(pane, false);
            levelManager.Start();
        }

    }
}
