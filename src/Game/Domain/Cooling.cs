/*
 * Cooldown countdown. Update lowers the remaining time toward zero, and CheckAndReset succeeds
 * only at zero, where it restarts the countdown at the duration. A new instance starts at zero and
 * is ready at once.
 */
using UnityEngine;

namespace Game.Domain
{
    public class Cooling
    {
        private float duration;
        private float time;

        public Cooling()
        {
            this.duration = 0f;
        }

        public Cooling(float duration)
        {
            this.duration = duration;
        }

        public void Update(float dt)
        {
            // Clamped at 0, so a long frame never leaves time negative.
            time = Mathf.Max(0, time - dt);
        }

        public bool IsReady()
        {
            return time <= 0;
        }

        public bool CheckAndReset()
        {
            if (time > 0)
                return false;
            time = duration;
            return true;
        }

        public void SetDuration(float duration)
        {
            this.duration = duration;
        }

        public float GetDuration()
        {
            return duration;
        }
    }
}
