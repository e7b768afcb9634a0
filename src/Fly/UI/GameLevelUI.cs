/*
 * Keeps the in-level HUD current. The constructor registers a timed callback and a GAME_PAUSE
 * listener, and both refresh the time and FPS labels. A TICK listener counts ticks between those
 * refreshes. InitUI looks up the labels and wires the lightning and shield buttons directly to the
 * player manager.
 */
using Game.Domain;
using Game.UI;
using Game.Logic;
using TMPro;
using Fly.Logic;

namespace Fly.UI {
    public class GameLevelUI : UISupport {
        /// <summary>
        /// Counts ticks since the last UpdateUI, which shows the count and then resets it to zero.
        /// </summary>
        private int frames = 0;
        private TextMeshProUGUI timeText;
        private UnityEngine.UI.Text debugText;
        LevelManager levelManager;
        GameTimer gameTimer;

        public GameLevelUI() : base() {
            gameTimer = BeanFactory.GetBean<GameTimer>();
            levelManager = BeanFactory.GetBean<LevelManager>();
            gameTimer.AddCallback<GameEvent>(UpdateUI, 1.0f, null, true);
            GetGameEventManager().AddListener(GameEvent.GAME_PAUSE, UpdateUI);
            GetGameEventManager().AddListener(GameEvent.TICK, OnTick);
        }

        protected override void InitUI(GameEvent gameEvent = null) {
            timeText = UnityEngine.GameObject.Find("UI Canvas/TimeLabel/Text").GetComponent<TextMeshProUGUI>();
            debugText = UnityEngine.GameObject.Find("UI Canvas/DebugLabel/Text").GetComponent<UnityEngine.UI.Text>();
            var missionLabel = UnityEngine.GameObject.Find("UI Canvas/MissionLabel/Text");
            // The mission label is optional, so the level name is written only when that object
            // exists.
            if (missionLabel != null) {
                missionLabel.GetComponent<TextMeshProUGUI>().text = levelManager.GetCurrentLevel().Name;
            }
            var playerManager = BeanFactory.GetBean<IPlayerManager>();
            UnityEngine.GameObject.Find("UI Canvas/LightningButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(playerManager.UseLightning);
            UnityEngine.GameObject.Find("UI Canvas/ShieldButton").GetComponent<UnityEngine.UI.Button>().onClick.AddListener(playerManager.UseShield);
        }

        private void OnTick(GameEvent gameEvent = null) {
            frames ++;
        }

        protected override void UpdateUI(GameEvent gameEvent = null) {
            base.UpdateUI(gameEvent);
            var timeStr = Game.Util.TimeFormater.Format((int) gameTimer.GetTime());
            timeText.text = timeStr;
            // Shows the tick count since the previous refresh. A refresh caused by GAME_PAUSE also
            // resets the count, so the next reading covers a shorter span.
            debugText.text = "FPS: " + frames;
            frames = 0;
        }
    }
}
