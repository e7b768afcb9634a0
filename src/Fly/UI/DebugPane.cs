/*
 * Registers its UpdateUI to run every 0.2 s of game time through the shared GameTimer, with a null
 * parameter and repeating. InitUI builds nothing and UpdateUI only defers to the base class.
 */
using Game.Domain;
using Game.Logic;
using Game.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Fly.UI
{
    public class DebugPane : UISupport
    {
        private Transform panel;

        public DebugPane()
        {
            BeanFactory.GetBean<GameTimer>().AddCallback<GameEvent>(UpdateUI, 0.2f, null, true);
        }

        protected override void InitUI(GameEvent gameEvent = null)
        {
        }

        protected override void UpdateUI(GameEvent gameEvent = null)
        {
            base.UpdateUI(gameEvent);
        }
    }
}
