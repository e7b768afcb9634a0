/*
 * Runs the settings pane once the scene has loaded. The pane starts hidden, opens on SHOW_SETTING,
 * and closing it sends SHOW_INTRO_MENU. Both labels are refreshed on LANGUAGE_CHANGE and when the
 * pane is built.
 */
using UnityEngine;
using UnityEngine.UI;
using Game.UI;
using Game.Domain;
using Game.Logic;
using Fly.Domain;

namespace Fly.UI {

    /// <summary>
    /// Settings: shows the current language and switches to the other one.
    /// </summary>
    public class SettingPane : UISupport {
        private Transform pane;
        LanguageManager languageManager;

        /// <summary>
        /// The base constructor has already subscribed InitUI to SCENE_LOAD, so pane is found only
        /// when the scene loads.
        /// </summary>
        public SettingPane() {
            languageManager = BeanFactory.GetBean<LanguageManager>();
            GetGameEventManager().AddListener(FlyGameEvent.SHOW_SETTING, OnShow);
            GetGameEventManager().AddListener(GameEvent.LANGUAGE_CHANGE, UpdateUI);
        }

        protected override void InitUI(GameEvent gameEvent = null) {
            var ui = UnityEngine.GameObject.Find("UI Canvas").transform;
            pane = ui.Find("SettingPane");
            Hide(pane, false);
            var languageButton = pane.Find("LanguageButton").GetComponent<Button>();
            // The target language is looked up at click time, so with two languages the button
            // keeps toggling between them.
            languageButton.onClick.AddListener(() => languageManager.SetLanguage(GetOtherLanguage()));
            var closeButton = pane.Find("CloseButton").GetComponent<Button>();
            closeButton.onClick.AddListener(OnHide);
            UpdateUI();
        }

        protected override void UpdateUI(GameEvent gameEvent = null) {
            pane.Find("Language/Value").GetComponent<Text>().text = languageManager.GetLanguage();
            pane.Find("LanguageButton/Text").GetComponent<Text>().text = GetOtherLanguage();
        }

        /// <summary>
        /// With two languages this gives the other one; with more, the first in list order that
        /// differs from the current one; with only the current one or none, null.
        /// </summary>
        private string GetOtherLanguage() {
            foreach (var item in languageManager.GetLanguages()) {
                if (!item.name.Equals(languageManager.GetLanguage())) {
                    return item.name;
                }
            }
            return null;
        }

        private void OnShow(GameEvent gameEvent = null) {
            // Shown without the grow animation.
            Show(pane, false);
        }

        private void OnHide() {
            Hide(pane, false);
            GetGameEventManager().Broadcast(FlyGameEvent.SHOW_INTRO_MENU);
        }
    }
}
