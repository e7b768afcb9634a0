/*
 * Builds the level-select carousel, with one prefab pane per level inside a SimpleScrollSnap view
 * and one pagination toggle per level. levelInfos and levelPanes are parallel lists indexed by
 * level position. Thumbnails load lazily for the current panel and its two neighbours as the
 * player scrolls. SHOW_LEVEL_SELECT shows the pane, and the close button hides it and broadcasts
 * SHOW_INTRO_MENU back to the intro menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DanielLochner.Assets.SimpleScrollSnap;
using UnityEngine.UI;
using Game.UI;
using Game.Logic;
using Game.Domain;
using Game.Render;
using Game.Util;
using Fly.Domain;
using Fly.Logic;

namespace Fly.UI {

    public class LevelSelect : UISupport {
        Transform pane;
        /// <summary>
        /// This list has the same order and count as levelPanes, and LoadThumbImage indexes both
        /// with one index.
        /// </summary>
        IList<LevelInfo> levelInfos;
        IList<Transform> levelPanes;
        PrefabFactory prefabFactory;
        LevelManager levelManager;
        LanguageManager languageManager;

        public LevelSelect() {
            prefabFactory = BeanFactory.GetBean<PrefabFactory>();
            levelManager = BeanFactory.GetBean<LevelManager>();
            languageManager = BeanFactory.GetBean<LanguageManager>();
            GetGameEventManager().AddListener(FlyGameEvent.SHOW_LEVEL_SELECT, OnShow);
        }

        protected override void InitUI(GameEvent gameEvent = null) {
            var ui = UnityEngine.GameObject.Find("/UI Canvas").transform;
            pane = ui.Find("LevelSelect");
            Hide(pane, false);
            InitCloseButton(pane);
            InitScrollView(pane);
        }

        private void InitScrollView(Transform pane) {
            var scrollView = pane.Find("CenterPane/ScrollView") as RectTransform;
            // The panes must exist before InitScrollSnap runs, because its first LoadThumbImage
            // call reads levelPanes and levelInfos.
            InitLevelPanes(scrollView.GetComponent<ScrollRect>().content);
            InitScrollSnap(scrollView);
            InitPagination(pane);
        }

        private void InitScrollSnap(RectTransform scrollView) {
            var scrollSnap = scrollView.GetComponent<SimpleScrollSnap>();
            scrollSnap.sizeControl = SimpleScrollSnap.SizeControl.Manual;
            // Panels are 70% of the view's width and its full height, so a 1000 by 600 view gives
            // 700 by 600 panels.
            scrollSnap.size = new Vector2(scrollView.rect.width * 0.7f, scrollView.rect.height);
            scrollSnap.onPanelChanged.AddListener(() => {
                LoadThumbImage(scrollSnap.CurrentPanel);
            });
            var lastLevelIndex = levelManager.GetLastLevelIndex();
            // The carousel opens on the last level's panel, and that thumbnail and its neighbours
            // are loaded right away.
            scrollSnap.startingPanel = lastLevelIndex;
            LoadThumbImage(lastLevelIndex);
        }

        private void InitLevelPanes(Transform container) {
            levelInfos = levelManager.GetLevels();
            levelPanes = new List<Transform>();
            var prefab = prefabFactory.GetPrefab("Prefabs/UI/LevelSelectItem");
            for (int i = 0; i < levelInfos.Count; i++) {
                var level = levelInfos[i];
                var levelPane = UnityEngine.Object.Instantiate(prefab, container) as GameObject;
                levelPanes.Add(levelPane.transform);
                InitLevelPane(levelPane.transform, level);
            }
        }

        private void InitPagination(Transform pane) {
            var container = pane.Find("CenterPane/Pagination");
            // The child named "0" is a template. It is cloned once per level as toggles "1" to "n"
            // and then destroyed, so 4 levels leave children 1, 2, 3 and 4.
            var toggle = container.Find("0").gameObject;
            var levels = levelManager.GetLevels();
            for (int i = 0; i < levels.Count; i++) {
                var toggleObj = UnityEngine.Object.Instantiate(toggle, container) as GameObject;
                toggleObj.name = (i + 1) + "";
            }
            UnityEngine.Object.Destroy(toggle);
        }

        private void InitCloseButton(Transform pane) {
            var closeButton = pane.Find("CloseButton").GetComponent<Button>();
            closeButton.onClick.AddListener(OnHide);
        }

        private void InitLevelPane(Transform levelPane, LevelInfo level) {
            InitThumb(levelPane, level);
            InitMissionName(levelPane, level);
            InitScorePane(levelPane, level);
            var loading = levelPane.Find("Loading");
            var playButton = levelPane.Find("PlayButton");
            var lockMask = levelPane.Find("LockMask");
            var lockButton = lockMask.Find("LockButton");
            // The play button is swapped for the loading indicator before the level load begins.
            playButton.GetComponent<Button>().onClick.AddListener(() => {
                Hide(playButton, false);
                Show(loading, false);
                levelManager.LoadLevel(level.ID);
            });
            // The callback lifts the lock mask and reveals the play button, the same state an
            // unlocked level starts in.
            new HackButtonHandler(lockButton, () => {
                Hide(lockMask, false);
                Show(playButton, false);
            });
            if (!levelManager.IsUnlocked(level)) {
                Show(lockMask, false);
                Hide(playButton, false);
            } else {
                Hide(lockMask, false);
                Show(playButton, false);
            }
        }

        private void InitScorePane(Transform levelPane, LevelInfo level) {
            var scorePane = levelPane.Find("ScorePane");
            var levelResult = level.BestResult;
            if (levelResult == null) {
                Hide(scorePane, false);
            } else {
                var starIcon = scorePane.Find("Star").GetComponent<Image>();
                if (starIcon != null) {
                    starIcon.sprite = ResourceLoader.Load<Sprite>("UI/Star/" + levelResult.Star);
                }
                var scoreLabel = scorePane.Find("ScoreValue").GetComponent<Text>();
                if (scoreLabel != null) {
                    // A score of 0 or less shows "--". The star sprite path is "UI/Star/" plus the
                    // star value, for example "UI/Star/2".
                    scoreLabel.text = FormatScore(levelResult.Score > 0 ? levelResult.Score + "" : "--");
                }
            }
        }

        private void LoadThumbImage(int index) {
            // Out-of-range indices, such as a starting panel past the last level, are ignored.
            if (index < 0 || index >= levelInfos.Count) {
                return;
            }
            Debug.Log("load thumb image : " + index);
            var levelPane = levelPanes[index];
            var level = levelInfos[index];
            LoadThumbImage(levelPane, level);
            // Neighbours are loaded too. With 3 levels, index 0 loads panes 0 and 1, and index 1
            // loads all three.
            if (index > 0) {
                LoadThumbImage(levelPanes[index - 1], levelInfos[index - 1]);
            }
            if (index < levelInfos.Count - 1) {
                LoadThumbImage(levelPanes[index + 1], levelInfos[index + 1]);
            }
        }

        private void LoadThumbImage(Transform levelPane, LevelInfo level) {
            var thumb = levelPane.Find("Thumb/Image").GetComponent<Image>();
            // A sprite that is already set means the thumbnail is loaded. InitThumb clears it
            // first, so each pane loads its thumbnail only once.
            if (thumb.sprite != null) {
                // thumb loaded
                return;
            }
            var sprite = ResourceLoader.Load<Sprite>("UI/Levels/" + level.ID);
            thumb.sprite = sprite;
            // The resize component is added together with the sprite, and its level field is used
            // only in its log line.
            thumb.gameObject.AddComponent<ThumbAutoResize>().level = level;
        }

        private void InitThumb(Transform levelPane, LevelInfo level) {
            var thumb = levelPane.Find("Thumb/Image").GetComponent<Image>();
            thumb.sprite = null;
        }

        private void InitMissionName(Transform levelPane, LevelInfo level) {
            var label = levelPane.Find("Title/Text").GetComponent<Text>();
            label.text = level.Name;
        }

        private String FormatScore(object value) {
            return "<color=#E7B41E>" + value + "</color>";
        }

        private void OnShow(GameEvent gameEvent = null) {
            Show(pane, false);
        }

        private void OnHide() {
            Hide(pane, false);
            GetGameEventManager().Broadcast(FlyGameEvent.SHOW_INTRO_MENU);
        }
    }

    /// <summary>
    /// Scales a thumbnail's rect once, at Start, by how far the sprite's aspect ratio differs from
    /// the rect's.
    /// </summary>
    class ThumbAutoResize : MonoBehaviour {
        public LevelInfo level;

        void Start() {
            var thumb = GetComponent<Image>().sprite;
            Resize(thumb);
        }

        private void Resize(Sprite sprite) {
            if (sprite == null) {
                return;
            }
            var rect = transform as RectTransform;
            Debug.Log("resize thumb : level=" + level.Name + ", sprite=" + sprite.rect.ToString()
                + ", transform=" + rect.rect.ToString());
            // scaleX is the height the sprite would take at the rect's width, and scaleY is the
            // width it would take at the rect's height.
            var scaleX = rect.rect.width * sprite.rect.height / sprite.rect.width;
            var scaleY = rect.rect.height * sprite.rect.width / sprite.rect.height;
            // The two ratios are reciprocals, so factor is at least 1 and equals 1 only when the
            // aspect ratios match. A 400 by 300 rect with an 800 by 400 sprite gives scaleX 200
            // and scaleY 600, so the ratios are 1.5 and 0.67 and factor is 1.5.
            var factor = Mathf.Max(rect.rect.height / scaleX, rect.rect.width / scaleY);
            if (factor > 1) {
                rect.localScale = new Vector3(factor, factor, 1);
            }
        }
    }
}
