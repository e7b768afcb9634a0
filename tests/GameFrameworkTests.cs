/*
 * Exercises the shared framework: the BeanFactory that builds and caches one instance per type,
 * the GameEventManager's delivery order, the GameTimer, the LanguageManager, bot buffs, cooldowns
 * and agent attributes. Tests move the timer forward by broadcasting TICK events themselves, so
 * each expected time is a sum of tick lengths.
 */
using System;
using System.Collections.Generic;
using Game.Domain;
using Game.Logic;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GameFrameworkTests
    {
        private GameEventManager events;

        /// <summary>
        /// xUnit builds a new instance per test, so these resets run before every test; the event
        /// manager is fetched after Reset so it belongs to the fresh beans.
        /// </summary>
        public GameFrameworkTests()
        {
            BeanFactory.Reset();
            PlayerPrefs.DeleteAll();
            Time.timeScale = 1;
            events = BeanFactory.GetBean<GameEventManager>();
        }

        /// <summary>
        /// The seconds carried by the TICK event are what the timer adds to its time.
        /// </summary>
        private void Tick(float seconds)
        {
            events.Broadcast(new GameEvent(GameEvent.TICK, seconds), false);
        }

        [Fact]
        public void GameTimerCountsTicksAndRunsCallbacks()
        {
            GameTimer timer = BeanFactory.GetBean<GameTimer>();
            int once = 0, repeated = 0;
            string param = null;
            // Five ticks of 0.25 s reach 1.25 s: the 1 s callback runs at the fourth tick, the
            // repeating 0.5 s one at 0.5 and 1.0 s, and the 0.2 s one on the first tick with its
            // parameter.
            timer.AddCallback(() => once++, 1f);
            timer.AddCallback(() => repeated++, 0.5f, true);
            timer.AddCallback<string>(p => param = p, 0.2f, "hit");
            for (int i = 0; i < 5; i++)
            {
                Tick(0.25f);
            }
            Assert.Equal(1.25f, timer.GetTime(), 3);
            Assert.Equal(1, once);
            Assert.Equal(2, repeated);
            Assert.Equal("hit", param);
            Assert.Equal(0f, new GameTimer().GetTime());
        }

        [Fact]
        public void GameTimerReplacesAndRemovesCallbacks()
        {
            GameTimer timer = BeanFactory.GetBean<GameTimer>();
            int calls = 0;
            Action callback = () => calls++;
            timer.AddCallback(callback, 1f);
            Tick(0.6f);
            // Adding the same callback again restarts its delay: the old one was due at 1.0 s, the
            // new one at 1.6 s, so nothing runs by 1.2 s and one call comes by 1.8 s.
            timer.AddCallback(callback, 1f);
            Tick(0.6f);
            Assert.Equal(0, calls);
            Tick(0.6f);
            Assert.Equal(1, calls);
            timer.AddCallback(callback, 0.1f, true);
            timer.RemoveCallback(callback);
            Tick(1f);
            Assert.Equal(1, calls);
            // Both are due in the same tick; the remover was added first, runs first and takes
            // callback out before its turn, so calls stay at 1.
            timer.AddCallback(() => timer.RemoveCallback(callback), 0.1f);
            timer.AddCallback(callback, 0.1f);
            Tick(0.1f);
            Assert.Equal(1, calls);
        }

        [Fact]
        public void GameTimerPausesUnityTimeOnce()
        {
            GameTimer timer = BeanFactory.GetBean<GameTimer>();
            List<string> heard = new List<string>();
            events.AddListener(GameEvent.GAME_PAUSE, e => heard.Add(e.Type));
            events.AddListener(GameEvent.GAME_RESUME, e => heard.Add(e.Type));
            // A second Pause or Resume does nothing, so each event is heard once.
            timer.Pause();
            timer.Pause();
            Assert.True(timer.HasPaused());
            Assert.Equal(0, Time.timeScale);
            timer.Resume();
            timer.Resume();
            Assert.Equal(1, Time.timeScale);
            Assert.Equal(new[] { GameEvent.GAME_PAUSE, GameEvent.GAME_RESUME }, heard);
        }

        [Fact]
        public void LanguageManagerSwitchesAndKeepsTheChoice()
        {
            LanguageManager languages = BeanFactory.GetBean<LanguageManager>();
            int changes = 0;
            events.AddListener(GameEvent.LANGUAGE_CHANGE, e => changes++);
            Assert.Equal("English", languages.GetLanguage());
            Assert.Equal("Mission failed", languages.GetValue("missionFail"));
            Assert.Null(languages.GetValue("no such key"));

            languages.SetLanguage("中文");
            Assert.Equal("任务失败", languages.GetValue("missionFail"));
            Assert.Equal(1, changes);
            // The thrown type must be exactly Exception, since Assert.Throws does not accept
            // subclasses.
            Assert.Throws<Exception>(() => languages.SetLanguage("Klingon"));

            // The choice outlives BeanFactory.Reset, and the language name is matched regardless
            // of case.
            BeanFactory.Reset();
            Assert.Equal("中文", BeanFactory.GetBean<LanguageManager>().GetLanguage());
            BeanFactory.GetBean<LanguageManager>().SetLanguage("ENGLISH");
            Assert.Equal("English", BeanFactory.GetBean<LanguageManager>().GetLanguage());
        }

        [Fact]
        public void BotDamageStopsAtZeroAndBuffsMultiply()
        {
            Bot bot = new Bot();
            // Damage beyond the health left stops at zero rather than going negative.
            bot.Damage(5);
            Assert.Equal(0, bot.Health);
            Assert.False(bot.IsAlive());

            BaseBuff fast = new BaseBuff { Factor = 1.5f };
            bot.AddBuff(fast);
            // The same buff instance added twice is kept once, so the buffs multiply to 1.5 × 0.8
            // = 1.2; removing the fast one leaves 0.8.
            bot.AddBuff(fast);
            bot.AddBuff(new BaseBuff { Factor = 0.8f });
            Assert.Equal(2, bot.GetBuffs<BaseBuff>().Count);
            Assert.Equal(1.2f, bot.GetBuffFactor<BaseBuff>(), 4);
            bot.RemoveBuff(fast);
            Assert.Equal(0.8f, bot.GetBuffFactor<BaseBuff>(), 4);
        }

        [Fact]
        public void CoolingIsReadyOnceItsTimeHasPassed()
        {
            Cooling cooling = new Cooling(1f);
            // A new cooling starts ready; CheckAndReset reports readiness and restarts the wait
            // when it was ready.
            Assert.True(cooling.CheckAndReset());
            Assert.False(cooling.CheckAndReset());
            cooling.Update(0.6f);
            Assert.False(cooling.IsReady());
            cooling.Update(5f);
            Assert.True(cooling.CheckAndReset());
            // Time past the duration is not carried over: 5.6 s had passed before the reset, yet
            // 0.5 s after it the cooling is not ready.
            cooling.Update(0.5f);
            Assert.False(cooling.IsReady());
        }

        [Fact]
        public void AgentAttributesAreKeptByNameAndExactType()
        {
            Agent agent = new Agent();
            agent.SetAttr("speed", 1);
            agent.SetAttr("speed", 2);
            Assert.Equal(2, agent.GetAttr("speed"));
            agent.RemoveAttr("speed");
            Assert.Null(agent.GetAttr("speed"));

            agent.SetAttr(new Cooling(3f));
            Assert.Equal(3f, agent.GetAttr<Cooling>().GetDuration());
            // Typed attributes are keyed by their exact type, so a Cooling is not found as object.
            Assert.Null(agent.GetAttr<object>());
            Assert.Equal(32, agent.ID.Length);
            Assert.NotEqual(agent.ID, new Agent().ID);
        }

        [Fact]
        public void ChannelFallsBackToTestWithoutItsResource()
        {
            Assert.Equal("test", Channel.GetChannel());
        }

        [Fact]
        public void EventsReachListenersInOrderAndLaterListenersWait()
        {
            List<string> heard = new List<string>();
            events.AddListener("e", e => heard.Add("first " + e.Data));
            events.AddListener("e", e =>
            {
                heard.Add("second " + e.Data);
                // A listener added during a broadcast misses that broadcast and hears the next
                // one; otherwise listeners run in the order added.
                events.AddListener("e", late => heard.Add("late " + late.Data));
            });
            events.Broadcast("e", 1);
            events.Broadcast(new GameEvent("e", 2), false);
            Assert.Equal(new[] { "first 1", "second 1", "first 2", "second 2", "late 2" }, heard);
        }

        /// <summary>
        /// Chicken and Egg ask the factory for each other inside Initialize, a cycle; Initialized
        /// counts the Initialize calls.
        /// </summary>
        public class Chicken : IInitialize
        {
            public Egg Egg;
            public int Initialized;

            public void Initialize()
            {
                Initialized++;
                Egg = BeanFactory.GetBean<Egg>();
            }
        }

        public class Egg : IInitialize
        {
            public Chicken Chicken;

            public void Initialize()
            {
                Chicken = BeanFactory.GetBean<Chicken>();
            }
        }

        [Fact]
        public void BeanFactoryBuildsEachBeanOnceEvenWhenBeansAskForEachOther()
        {
            Chicken chicken = BeanFactory.GetBean<Chicken>();
            // The cycle resolves to the same instances with one Initialize each, so the factory
            // hands out a bean before its Initialize has finished.
            Assert.Same(chicken, chicken.Egg.Chicken);
            Assert.Same(chicken, BeanFactory.GetBean<Chicken>());
            Assert.Equal(1, chicken.Initialized);

            // Register maps an interface to the class built for it; Reset drops the cached beans,
            // so the next GetBean builds a new one.
            BeanFactory.Register<IInitialize, Egg>();
            Assert.IsType<Egg>(BeanFactory.GetBean<IInitialize>());
            BeanFactory.Reset();
            Assert.NotSame(chicken, BeanFactory.GetBean<Chicken>());
        }
    }
}
