/*
 * Builds and fills the end-of-level panel. InitUI finds the panel under "UI Canvas", hides it and
 * wires the reset, next and main-menu buttons to LevelManager. On a WIN or LOSE status change it
 * fills the title, flag, HP and damage texts at once from ScoreManager's result. It then shows the
 * panel through GameTimer after 0.5 s on a win or 2 s on a loss. On a win the panel runs a DOTween
 * sequence that counts the score up with a looping sound and then reveals the star sprite. On a
 * loss it only plays the failure sound and keeps score and star at zero.
 */
using DG.Tweening;
using Fly.Domain;
using Fly.Logic;
using Fly.Render;
using Game.Domain;
using Game.Logic;
using Game.Render;
using Game.UI;
using Game.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Fly.UI
{
    public class GameFinishPane : UISupport
    {
        private Transform pane;
        private Text titleText;
        private Text flagText;
        private Image starImage;
        private Text playerHpText;
        private Text damageText;
        private Text scoreText;
        private Button resetButton;
        private Button nextButton;
        private Button returnButton;

        private EffectSupport effect;
        private GameTimer gameTimer;
        private LevelManager levelManager;
        private ScoreManager scoreManager;
        private LanguageManager languageManager;

        public GameFinishPane()
        {
            effect = BeanFactory.GetBean<EffectSupport>();
            gameTimer = BeanFactory.GetBean<GameTimer>();
            levelManager = BeanFactory.GetBean<LevelManager>();
            scoreManager = BeanFactory.GetBean<ScoreManager>();
            languageManager = BeanFactory.GetBean<LanguageManager>();
            GetGameEventManager().AddListener(GameEvent.GAME_STATUS_CHANGE, OnStatusChange);
        }

        protected override void InitUI(GameEvent gameEvent = null)
        {
            Transform canvas = GameObject.Find("UI Canvas").transform;
            pane = canvas.Find("GameFinishPane");
            titleText = pane.Find("Title").GetComponent<Text>();
            flagText = pane.Find("Flag/Value").GetComponent<Text>();
            // The panel starts hidden, and ShowPane is the only place here that shows it.
            Hide(pane, false);
            InitButtons();
            InitScorePane();
        }

        private void InitButtons()
        {
            Transform buttons = pane.Find("ButtonsPane");
            resetButton = buttons.Find("ResetButton").GetComponent<Button>();
            resetButton.onClick.AddListener(levelManager.Reset);
            nextButton = buttons.Find("NextButton").GetComponent<Button>();
            nextButton.onClick.AddListener(levelManager.Next);
            returnButton = buttons.Find("MainMenuButton").GetComponent<Button>();
            returnButton.GetComponent<Button>().onClick.AddListener(levelManager.IntroMenu);
        }

        private void InitScorePane()
        {
            Transform scorePane = pane.Find("ScorePane");
            starImage = scorePane.Find("Star/Image").GetComponent<Image>();
            playerHpText = scorePane.Find("PlayerHp/Value").GetComponent<Text>();
            damageText = scorePane.Find("Damage/Value").GetComponent<Text>();
            scoreText = scorePane.Find("Score/Value").GetComponent<Text>();
        }

        private void OnStatusChange(GameEvent gameEvent)
        {
            GameStatus status = (GameStatus)gameEvent.Data;
            // The texts are filled now but the panel is shown later, so it is complete when it
            // appears. Other statuses are ignored here.
            if (status == GameStatus.WIN)
            {
                UpdateStatus(true);
                // Next is offered only on a win when another level follows.
                nextButton.gameObject.SetActive(levelManager.HasNext());
                gameTimer.AddCallback<bool>(ShowPane, 0.5f, true);
            }
            if (status == GameStatus.LOSE)
            {
                UpdateStatus(false);
                nextButton.gameObject.SetActive(false);
                gameTimer.AddCallback<bool>(ShowPane, 2f, false);
            }
        }

        private void UpdateStatus(bool win)
        {
            titleText.text = GetTitleText(win);
            LevelResult result = GetResult(win);
            // For example, HpLeft 30 and HpTotal 100 give "30 / 100" inside the gold color tag.
            playerHpText.text = FormatScore(result.HpLeft + " / " + result.HpTotal);
            damageText.text = FormatScore(result.Damage + " / " + result.EnemyHpTotal); 
            // Star and score start at zero here. AnimateScore sets the real values later, and only
            // on a win.
            starImage.sprite = ResourceLoader.Load<Sprite>("UI/Star/0");
            scoreText.text = FormatScore(0);
            flagText.text = GetFlagText(win).ToUpper();
        }

        private void ShowPane(bool win)
        {
            Show(pane);
            AnimateScore(win);
        }

        private void AnimateScore(bool win)
        {
            if(!win)
            {
                effect.AddSound(EffectStore.AUDIO_FAILURE, null);
                return;
            }

            effect.AddSound(EffectStore.AUDIO_VICTORY, null);
            LevelResult result = GetResult(win);
            // Counting waits until one second before the victory clip ends, so a 3 s clip gives a
            // 2 s interval.
            Sequence seq = DOTween.Sequence().AppendInterval(EffectStore.AUDIO_VICTORY.length-1);

            // Shared by the two callbacks: the first stores the looping score sound, and the later
            // one removes it once the count-up ends.
            GameObject scoreSound = null;
            seq.AppendCallback(() =>
            {
                scoreSound = effect.AddSound(EffectStore.AUDIO_SCORE_CHANGE, null, 1f, -1f);
            });
            // Tweens from 0 to result.Score over 1 s and truncates each step to int. A score of
            // 1500 passes through whole numbers and ends on 1500.
            seq.Append(DOTween.To((value) => {
                scoreText.text = FormatScore((int)value);
            }, 0, result.Score, 1f));
            seq.AppendCallback(() =>
            {
                effect.RemoveEffect(scoreSound);
            });

            seq.AppendInterval(0.5f);
            seq.AppendCallback(() =>
            {
                effect.AddSound(EffectStore.AUDIO_SHOW_STAR, null);
                // The sprite path uses the star count, so 3 stars load "UI/Star/3". A loss keeps
                // "UI/Star/0".
                starImage.sprite = ResourceLoader.Load<Sprite>("UI/Star/" + result.Star);
            });
        }

        private string GetFlagText(bool win)
        {
            if (!win)
                return languageManager.GetValue("missionFail");
            // Win text depends on whether another level follows: "missionComplete" if one does,
            // "missionEnd" on the last level.
            return levelManager.HasNext() ? languageManager.GetValue("missionComplete") : languageManager.GetValue("missionEnd");
        }

        private LevelResult GetResult(bool win)
        {
            // A loss zeroes star and score on the returned result before use, so the panel shows 0
            // for both.
            LevelResult result = scoreManager.GetResult();
            if (!win)
            {
                result.Star = 0;
                result.Score = 0;
            }
            return result;
        }

        /// <summary>
        /// The title is the localized "mission" word plus the current level's name, the same for a
        /// win or a loss.
        /// </summary>
        private string GetTitleText(bool win)
        {
            return languageManager.GetValue("mission") + " " + levelManager.GetCurrentLevel().Name;
        }

        private string FormatScore(object value)
        {
            return string.Format("<color=#E7B41E>{0}</color>", value);
        }
    }
}
