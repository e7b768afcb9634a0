using System;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    /// <summary>
    /// Runs the action after five clicks on the button, each within half a second of the last.
    /// </summary>
    public class HackButtonHandler
    {
        private static readonly int CLICK_COUNT = 5;
        private static readonly float CLICK_INTERVAL = 0.5f;
        private int clicks;
        private float lastClickTime;

        public HackButtonHandler(Transform button, Action action)
        {
            button.GetComponent<Button>().onClick.AddListener(() =>
            {
                // Real time, since the menus pause the game.
                clicks = Time.unscaledTime - lastClickTime <= CLICK_INTERVAL ? clicks + 1 : 1;
                lastClickTime = Time.unscaledTime;
                if (clicks >= CLICK_COUNT)
                {
                    clicks = 0;
                    action();
                }
            });
        }
    }
}
