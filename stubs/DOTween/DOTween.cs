// Stand-in for DOTween: float tweens and sequences that really advance with the frames, on scaled
// time or, after SetUpdate(true), on unscaled time, so that they go on while the game is paused.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// This stub has only two eases, while DOTween has many; in both, OutQuad is the default.
    /// </summary>
    public enum Ease
    {
        OutQuad,
        Linear
    }

    public abstract class Tween
    {
        public TweenCallback onComplete;
        internal float duration;
        internal bool killed;
        private float position;
        private int loops = 1;
        private int completedLoops;
        private bool unscaled;
        protected Ease ease = Ease.OutQuad;

        /// <summary>
        /// -1 loops for ever.
        /// </summary>
        public Tween SetLoops(int loops)
        {
            this.loops = loops;
            return this;
        }

        public Tween SetUpdate(bool isIndependentUpdate)
        {
            unscaled = isIndependentUpdate;
            return this;
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public void Kill(bool complete = false)
        {
            if (killed)
                return;
            killed = true;
            DOTween.tweens.Remove(this);
            if (complete)
            {
                Goto(duration);
                onComplete?.Invoke();
            }
        }

        /// <summary>
        /// Moves the tween on by one frame and tells whether it has ended.
        /// </summary>
        internal bool Advance(float deltaTime, float unscaledDeltaTime)
        {
            position += unscaled ? unscaledDeltaTime : deltaTime;
            if (position >= duration && (loops < 0 || ++completedLoops < loops))
            {
                position = duration > 0 ? position % duration : 0;
                Restart();
            }
            bool done = position >= duration;
            Goto(Math.Min(position, duration));
            if (done)
            {
                killed = true;
                onComplete?.Invoke();
            }
            return done;
        }

        internal virtual void Restart()
        {
        }

        internal abstract void Goto(float time);
    }

    public class Tweener : Tween
    {
        private readonly Action<float> setter;
        private readonly float startValue;
        private readonly float endValue;

        internal Tweener(Action<float> setter, float startValue, float endValue, float duration)
        {
            this.setter = setter;
            this.startValue = startValue;
            this.endValue = endValue;
            this.duration = duration;
        }

        internal override void Goto(float time)
        {
            float t = duration > 0 ? time / duration : 1;
            if (ease == Ease.OutQuad)
                t = 1 - (1 - t) * (1 - t);
            setter(startValue + (endValue - startValue) * t);
        }
    }

    public class Sequence : Tween
    {
        private readonly List<KeyValuePair<float, object>> items = new List<KeyValuePair<float, object>>();
        private float last = -1;

        public Sequence AppendInterval(float interval)
        {
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback)
        {
            items.Add(new KeyValuePair<float, object>(duration, callback));
            return this;
        }

        public Sequence Append(Tween tween)
        {
            DOTween.tweens.Remove(tween);
            items.Add(new KeyValuePair<float, object>(duration, tween));
            duration += tween.duration;
            return this;
        }

        internal override void Restart()
        {
            last = -1;
        }

        internal override void Goto(float time)
        {
            foreach (KeyValuePair<float, object> item in items)
            {
                Tween tween = item.Value as Tween;
                if (tween == null && item.Key > last && item.Key <= time)
                    ((TweenCallback)item.Value)();
                if (tween != null && item.Key <= time && last < item.Key + tween.duration)
                    tween.Goto(Math.Min(time - item.Key, tween.duration));
            }
            last = time;
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Tweener To(Action<float> setter, float startValue, float endValue, float duration)
        {
            Tweener tweener = new Tweener(setter, startValue, endValue, duration);
            tweens.Add(tweener);
            return tweener;
        }

        public static Sequence Sequence()
        {
            Sequence sequence = new Sequence();
            tweens.Add(sequence);
            return sequence;
        }

        /// <summary>
        /// Unlike DOTween's KillAll, this takes no complete flag and returns nothing, not the
        /// number of tweens killed.
        /// </summary>
        public static void KillAll()
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Kill();
            }
        }

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                if (!tween.killed && tween.Advance(deltaTime, unscaledDeltaTime))
                    tweens.Remove(tween);
            }
        }
    }
}
