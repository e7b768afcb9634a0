using DG.Tweening;
using Game.Domain;
using Game.Logic;
using UnityEngine;

namespace Game.UI
{
    /// <summary>
    /// Base of the screens: InitUI runs when the scene is loaded, so scene objects are looked up
    /// there rather than in the constructor.
    /// </summary>
    public class UISupport
    {
        private GameEventManager gameEventManager;

        public UISupport()
        {
            gameEventManager = BeanFactory.GetBean<GameEventManager>();
            gameEventManager.AddListener(GameEvent.SCENE_LOAD, InitUI);
        }

        protected virtual void InitUI(GameEvent gameEvent = null)
        {
        }

        protected virtual void UpdateUI(GameEvent gameEvent = null)
        {
        }

        protected void Show(Transform transform, bool animate = true)
        {
            SetVisible(transform, true, animate);
        }

        protected void Hide(Transform transform, bool animate)
        {
            SetVisible(transform, false, animate);
        }

        /// <summary>
        /// An animated show grows the object from 0.8 to full size on unscaled time, so it also
        /// plays while the game is paused.
        /// </summary>
        protected void SetVisible(Transform transform, bool visible, bool animate)
        {
            transform.gameObject.SetActive(visible);
            if (visible && animate)
            {
                DOTween.To(value => transform.localScale = new Vector3(value, value, 1), 0.8f, 1f, 0.2f).SetUpdate(true);
            }
        }

        public GameEventManager GetGameEventManager()
        {
            return gameEventManager;
        }
    }
}
