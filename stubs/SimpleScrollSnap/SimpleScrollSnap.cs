// Stand-in for the SimpleScrollSnap asset: pages are the children of the ScrollRect's content; it
// starts on startingPanel, and moving to another page (the host's swipe) raises onPanelChanged.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace DanielLochner.Assets.SimpleScrollSnap
{
    public class SimpleScrollSnap : MonoBehaviour
    {
        public enum SizeControl
        {
            Automatic,
            Manual
        }

        public SizeControl sizeControl;
        public Vector2 size;
        public int startingPanel;
        public UnityEvent onPanelChanged = new UnityEvent();

        public int CurrentPanel { get; private set; }

        private void Start()
        {
            CurrentPanel = startingPanel;
        }

        public void GoToPanel(int panel)
        {
            if (panel < 0 || panel >= GetComponent<ScrollRect>().content.childCount || panel == CurrentPanel)
                return;
            CurrentPanel = panel;
            onPanelChanged.Invoke();
        }
    }
}
