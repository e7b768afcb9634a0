/*
 * Game clock and scheduler driven by TICK events. Each tick adds its float duration to the static
 * time, counts down pending callbacks and fires those whose time is up. Pause and Resume switch
 * Time.timeScale between 0 and 1 and broadcast GAME_PAUSE or GAME_RESUME, each only on a real
 * change. Adding a callback first removes a matching delegate and parameter, so re-adding restarts
 * its delay.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game.Logic
{
    public class GameTimer
    {
        private bool pause;
        private IList<CallbackItem> callbacks;
        private GameEventManager gameEventManager;

        /// <summary>
        /// Static so that code without a GameTimer instance, such as Bot.AddBuff, can read it. The
        /// constructor resets it to 0.
        /// </summary>
        public static float time { get; private set; }

        public GameTimer()
        {
            time = 0;
            callbacks = new List<CallbackItem>();
            gameEventManager = BeanFactory.GetBean<GameEventManager>();
            gameEventManager.AddListener(Domain.GameEvent.TICK, OnTick);
        }

        private void OnTick(Domain.GameEvent gameEvent)
        {
            float duration = (float)gameEvent.Data;
            time += duration;

            // check callback function, skipping those that an earlier callback removed
            foreach (CallbackItem item in new List<CallbackItem>(callbacks))
            {
                if (callbacks.Contains(item))
                    CheckCallback(item, duration);
            }
        }

        public void Pause()
        {
            if (pause)
                return;
            pause = true;
            Time.timeScale = 0;
            gameEventManager.Broadcast(Domain.GameEvent.GAME_PAUSE);
        }

        public void Resume()
        {
            if (!pause)
                return;
            pause = false;
            Time.timeScale = 1;
            gameEventManager.Broadcast(Domain.GameEvent.GAME_RESUME);
        }

        public float GetTime()
        {
            return time;
        }

        public bool HasPaused()
        {
            return pause;
        }

        public void AddCallback(System.Action callback, float delay, bool repeat = false)
        {
            AddCallback((System.Delegate)callback, delay, repeat);
        }

        public void AddCallback<T>(System.Action<T> callback, float delay, T param, bool repeat = false)
        {
            AddCallback((System.Delegate)callback, delay, (object)param, repeat);
        }

        public void AddCallback(System.Delegate callback, float delay, bool repeat = false)
        {
            // Re-adding a delegate that has no parameter replaces its earlier entry, so the delay
            // restarts instead of a second call being queued.
            RemoveCallback(callback);
            callbacks.Add(new CallbackItem(callback, delay, repeat));
        }

        public void AddCallback(System.Delegate callback, float delay, object param, bool repeat = false)
        {
            RemoveCallback(callback, param);
            callbacks.Add(new CallbackItem(callback, delay, param, repeat));
        }

        public void RemoveCallback(System.Action callback)
        {
            RemoveCallback((System.Delegate)callback);
        }

        public void RemoveCallback(System.Delegate callback, object param = null)
        {
            for (int i = 0; i < callbacks.Count; i++)
            {
                // Both comparisons use ==: delegates compare by target and method, and Param
                // compares by object reference. Only the first match is removed.
                if (callbacks[i].Callback == callback && callbacks[i].Param == param)
                {
                    callbacks.RemoveAt(i);
                    return;
                }
            }
        }

        private void CheckCallback(CallbackItem item, float deltaTime)
        {
            // For example, Delay 0.5 with ticks of 0.2 goes to 0.3, then 0.1, then -0.1, and fires
            // on the third tick.
            item.LeftTime -= deltaTime;
            if (item.LeftTime > 0)
                return;

            // A repeating item restarts at the full delay and drops the overshoot. A one-shot item
            // is removed before it runs, so its callback can re-add itself.
            if (item.Repeat)
                item.LeftTime = item.Delay;
            else
                callbacks.Remove(item);

            // DynamicInvoke calls through reflection, so an exception from the callback arrives
            // wrapped in TargetInvocationException.
            if (item.HasParam)
                item.Callback.DynamicInvoke(item.Param);
            else
                item.Callback.DynamicInvoke();
        }
    }
}
