/*
 * Drives the enhance button and tip text on "GameStartPane", but only when the current level index
 * is above zero. It wires the button, fills the tip's four prop values from EnhanceManager.GetProp
 * and keeps the button in sync with enhance, ad-close and status events. A click disables the
 * button, shows the "loading" text and asks AdManager for an ad. The button's looping pulse tween
 * is shared by the click handler and UpdateStatus, which switch its time mode or kill it.
 */
using DG.Tweening;
using Fly.Domain;
using Fly.Logic;
using Game.Domain;
using Game.Logic;
using Game.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Fly.UI
{
    public class EnhancePane : UISupport
    {
        private Button enhanceButton;
        private Transform tipPane;
        private Text tipText;
        private Tweener tweener;

        private AdManager adManager;
        private EnhanceManager enhanceManager;
        private LanguageManager languageManager;
        private LevelManager levelManager;

        public EnhancePane()
        {
            adManager = BeanFactory.GetBean<AdManager>();
            enhanceManager = BeanFactory.GetBean<EnhanceManager>();
            languageManager = BeanFactory.GetBean<LanguageManager>();
            levelManager = BeanFactory.GetBean<LevelManager>();
        }

        protected override void InitUI(GameEvent gameEvent = null)
        {
            // At index zero or below the method returns before any field is set or listener added,
            // so UpdateStatus never runs for that level.
            if (levelManager.GetCurrentLevelIndex() <= 0)
                return;
            Transform pane = GameObject.Find("UI Canvas").transform.Find("GameStartPane").transform;
            InitEnhanceButton(pane);
            InitTipPane(pane);
            // Called once directly so the first state matches EnhanceManager before any event
            // arrives. It needs the button, tweener, tip pane and tip text set by the two calls
            // above.
            UpdateStatus();

            GetGameEventManager().AddListener(FlyGameEvent.ENHANCE, UpdateStatus);
            GetGameEventManager().AddListener(FlyGameEvent.AD_CLOSE, UpdateStatus);
            GetGameEventManager().AddListener(GameEvent.GAME_STATUS_CHANGE, UpdateStatus);
        }

        private void InitEnhanceButton(Transform pane)
        {
            enhanceButton = pane.Find("EnhanceButton").GetComponent<Button>();
            enhanceButton.onClick.AddListener(() =>
            {
                enhanceButton.interactable = false;
                tipText.text = languageManager.GetValue("loading");
                // With SetUpdate(false) the pulse follows Time.timeScale again, so it freezes
                // while GameTimer.Pause holds timeScale at 0. UpdateStatus switches it back to
                // timescale-independent.
                tweener.SetUpdate(false);
                adManager.ShowAd();
            });

            // The value tweens from 0 to π over 1 s and the scale is 1 − 0.1·sin(value). At π/2
            // that gives 1 − 0.1·1 = 0.9, and both ends give 1, so each loop starts and ends at
            // full size.
            tweener = DOTween.To((value) =>
            {
                value = 1f - 0.1f * Mathf.Sin(value);
                enhanceButton.transform.localScale = new Vector3(value, value, 1f);
            }, 0, Mathf.PI, 1f);
            // A loop count of -1 repeats forever, so the tween runs until UpdateStatus kills it.
            tweener.SetLoops(-1);
        }

        private void InitTipPane(Transform pane)
        {
            tipPane = pane.Find("EnhanceTip");
            tipText = tipPane.Find("Text").GetComponent<Text>();

            Token token = enhanceManager.GetProp();
            // Each value is wrapped by FormatCount. For example, an HP of 2 shows as a red "+2".
            tipPane.Find("PropPane/Hp/Value").GetComponent<Text>().text = FormatCount(token.HP);
            tipPane.Find("PropPane/Missile/Value").GetComponent<Text>().text = FormatCount(token.Missile);
            tipPane.Find("PropPane/Shield/Value").GetComponent<Text>().text = FormatCount(token.Shield);
            tipPane.Find("PropPane/Lightning/Value").GetComponent<Text>().text = FormatCount(token.Lightning);
        }

        private void UpdateStatus(GameEvent gameEvent = null)
        {
            // Once the enhancement is used, the button stays disabled and the pulse is killed. A
            // killed DOTween tween does not play again.
            if (enhanceManager.HasUsed())
            {
                enhanceButton.interactable = false;
                tweener.Kill(false);
                Hide(tipPane, false);
            }
            else
            {   
                enhanceButton.interactable = true;
                tipText.text = languageManager.GetValue("enhanceTip");
                tweener.SetUpdate(true);
            }

            // Whatever the used state, the pulse is killed once the level runs, so it only
            // animates before play starts.
            if(levelManager.IsRunning())
            {
                tweener.Kill(false);
            }    
        }

        private string FormatCount(object value)
        {
            // Unity rich-text color tag around a leading plus sign.
            return string.Format("<color=#E61E1E>+{0}</color>", value);
        }
    }
}
