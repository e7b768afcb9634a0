/*
 * Shows the pre-level briefing pane for level indices of 1 or more. It holds the title, the
 * player's four prop counts, the enemy total and boss icon, and an animated parallax background.
 * Its tweens run on unscaled time, so they play whatever Time.timeScale is. The start button stops
 * the background loops and calls LevelManager.Start, and the return button goes to the intro menu.
 * Each ENHANCE event replays the prop counts rising to their full values.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Game.UI;
using Game.Domain;
using Game.Logic;
using Game.Render;
using Fly.Logic;
using Fly.Domain;
using Fly.Render;

namespace Fly.UI {

    public class GameStartPane : UISupport {
        private Transform pane;
        private Tweener farTweener;
        private Tweener frontTweener;
        private Tweener landTweener;
        private Text hpText;
        private Text missileText;
        private Text shieldText;
        private Text lightningText;
        private EffectSupport effect;
        private IPlayerManager playerManager;
        LevelManager levelManager;
        LanguageManager languageManager;

        public GameStartPane() : base() {
            effect = BeanFactory.GetBean<EffectSupport>();
            levelManager = BeanFactory.GetBean<LevelManager>();
            languageManager = BeanFactory.GetBean<LanguageManager>();
            playerManager = BeanFactory.GetBean<IPlayerManager>();
        }

        protected override void InitUI(GameEvent gameEvent = null) {
            // Index 0 is left to GuidePane, which shows itself and starts the level. For such
            // levels every field built below stays null.
            if (levelManager.GetCurrentLevelIndex() < 1) {
                return;
            }
            var ui = UnityEngine.GameObject.Find("UI Canvas").transform;
            pane = ui.Find("GameStartPane");
            Show(pane, false);
            InitTitle();
            InitPropPane();
            InitEnemyPane();
            InitButtons();
            InitBackground();
            effect.AddSound(EffectStore.AUDIO_PLANE_FLY, null, 1, 1.5f);
        }

        private void InitBackground() {
            var far = pane.Find("Background/Far").transform as RectTransform;
            if (far != null && far.gameObject.activeSelf) {
                // Slides the far layer left from 0 to half its width over 32 seconds, then
                // restarts. With a width of 2000, x moves from 0 to -1000.
                farTweener = DOTween.To(value => {
                    var distance = far.sizeDelta.x;
                    var pos = far.anchoredPosition;
                    pos.x = -distance * value;
                    far.anchoredPosition = pos;
                }, 0, 0.5f, 32);
                farTweener.SetUpdate(true);
                farTweener.SetLoops(-1);
                farTweener.SetEase(Ease.Linear);
            }
            var land = pane.Find("Background/Land").transform as RectTransform;
            if (land != null && land.gameObject.activeSelf) {
                // This is the same slide as the far layer but over 16 seconds, so the land moves
                // twice as fast and gives a parallax effect.
                landTweener = DOTween.To(value => {
                    var distance = land.sizeDelta.x;
                    var pos = land.anchoredPosition;
                    pos.x = -distance * value;
                    land.anchoredPosition = pos;
                }, 0, 0.5f, 16);
                landTweener.SetUpdate(true);
                landTweener.SetLoops(-1);
                landTweener.SetEase(Ease.Linear);
            }
            var front = pane.Find("Background/Front").transform as RectTransform;
            if (front != null && front.gameObject.activeSelf) {
                // value runs from 0 to π every 2 seconds, so y dips from 0 to -5 and returns to 0,
                // a gentle bob.
                frontTweener = DOTween.To(value => {
                    var pos = front.anchoredPosition;
                    pos.y = -5 * Mathf.Sin(value);
                    front.anchoredPosition = pos;
                }, 0, Mathf.PI, 2);
                frontTweener.SetUpdate(true);
                frontTweener.SetLoops(-1);
                frontTweener.SetEase(Ease.Linear);
            }
        }

        private void InitTitle() {
            var title = pane.Find("Title").GetComponent<Text>();
            title.text = languageManager.GetValue("mission") + " " + levelManager.GetCurrentLevel().Name;
        }

        private void InitButtons() {
            var startButton = pane.Find("StartButton").GetComponent<Button>();
            startButton.onClick.AddListener(StartGame);
            var returnButton = pane.Find("ReturnButton").GetComponent<Button>();
            returnButton.onClick.AddListener(levelManager.IntroMenu);
        }

        private void InitEnemyPane() {
            var enemyPane = pane.Find("CenterPane/EnemyPane");
            var enemyCount = enemyPane.Find("Count/Value").GetComponent<Text>();
            var bossIcon = enemyPane.Find("Boss").GetComponent<Image>();
            var enemyManager = BeanFactory.GetBean<EnemyManager>();
            enemyCount.text = enemyManager.GetTotalCount() + "";
            var boss = enemyManager.GetFinalBoss();
            if (boss != null) {
                var renderer = BeanFactory.GetBean<EnemyRenderer>();
                bossIcon.sprite = renderer.GetSprite(boss);
                var iconRect = bossIcon.transform as RectTransform;
                // This is the target icon width, multiplied by the boss body width.
                var maxIconWidth = 100;
                float iconFactor = maxIconWidth * boss.BodyWidth / iconRect.rect.width;
                // The icon is only ever shrunk. With BodyWidth 0.5 and a 200-wide rect the factor
                // is 0.25, so the icon is scaled to a quarter; a factor of 1 or more leaves it
                // unchanged.
                if (iconFactor < 1) {
                    iconRect.localScale = iconRect.localScale * iconFactor;
                }
            }
        }

        private void InitPropPane() {
            var propPane = pane.Find("CenterPane/PropPane");
            hpText = propPane.Find("Hp/Value").GetComponent<Text>();
            missileText = propPane.Find("Missile/Value").GetComponent<Text>();
            shieldText = propPane.Find("Shield/Value").GetComponent<Text>();
            lightningText = propPane.Find("Lightning/Value").GetComponent<Text>();
            UpdateProps();
            AnimatePropShow(propPane);
            // Each ENHANCE event replays the count-up in UseMedal.
            GetGameEventManager().AddListener(FlyGameEvent.ENHANCE, UseMedal);
        }

        private void AnimatePropShow(Transform propPane) {
            var hp = propPane.Find("Hp");
            var missile = propPane.Find("Missile");
            var shield = propPane.Find("Shield");
            var lightning = propPane.Find("Lightning");
            Hide(hp, false);
            Hide(missile, false);
            Hide(shield, false);
            Hide(lightning, false);
            var sequence = DOTween.Sequence();
            // The prop lines appear at 0.6, 0.8, 1.0 and 1.2 seconds after this runs, each with
            // its own sound.
            sequence.AppendInterval(0.6f)
                .AppendCallback(() => ShowPropLine(hp))
                .AppendInterval(0.2f)
                .AppendCallback(() => ShowPropLine(missile))
                .AppendInterval(0.2f)
                .AppendCallback(() => ShowPropLine(shield))
                .AppendInterval(0.2f)
                .AppendCallback(() => ShowPropLine(lightning));
            sequence.SetUpdate(true);
        }

        private void ShowPropLine(Transform prop) {
            effect.AddSound(EffectStore.AUDIO_SHOW_LINE, null, 1, 1.5f);
            Show(prop, false);
        }

        private void StartGame() {
            Hide(pane, false);
            // Each tweener is created only when its layer is active, hence the null checks.
            if (frontTweener != null) {
                frontTweener.Kill();
            }
            if (landTweener != null) {
                landTweener.Kill();
            }
            if (farTweener != null) {
                farTweener.Kill();
            }
            levelManager.Start();
        }

        /// <summary>
        /// factor scales every shown count and truncates the result. Health 80 at factor 0.5 shows
        /// 40, and factor 1 shows the real values.
        /// </summary>
        private void UpdateProps(float factor = 1) {
            var player = playerManager.GetPlayer();
            hpText.text = FormatCount((int) (player.Health * factor));
            missileText.text = FormatCount((int) (player.MissileCount * factor));
            shieldText.text = FormatCount((int) (player.ShieldCount * factor));
            lightningText.text = FormatCount((int) (player.LightningCount * factor));
            // A disabled prop shows "--" in place of the count written above.
            if (!player.ShieldEnabled) {
                shieldText.text = "--";
            }
            if (!player.LightningEnabled) {
                lightningText.text = "--";
            }
        }

        private void UseMedal(GameEvent gameEvent) {
            // The sound handle is kept so the sound can be removed when the count-up ends.
            var soundEffect = effect.AddSound(EffectStore.AUDIO_SCORE_CHANGE, null, 1, -1);
            // The counts rise from 20% to full over one second, so a MissileCount of 10 goes from
            // 2 to 10.
            var tween = DOTween.To(value => {
                UpdateProps(value);
            }, 0.2f, 1f, 1);
            tween.onComplete = () => {
                effect.RemoveEffect(soundEffect);
                effect.AddSound(EffectStore.AUDIO_TOKEN_COLLECT, null, 1, 1.5f);
            };
            tween.SetUpdate(true);
        }

        /// <summary>
        /// Wraps the value in a rich-text colour tag, as LevelSelect.FormatScore does.
        /// </summary>
        private String FormatCount(object value) {
            return "<color=#E7B41E>" + value + "</color>";
        }
    }
}
