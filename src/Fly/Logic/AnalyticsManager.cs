/*
 * Forwards game events to the TalkingData analytics SDK. Initialize subscribes to game-status
 * changes and three ad events. The SDK is started lazily on the first status change. After that,
 * RUNNING, WIN and LOSE are reported as mission begin, completion and failure, keyed by the
 * current level's name. Ad events are forwarded as plain events named by their type.
 */
using System;
using Fly.Domain;
using Game.Domain;
using Game.Logic;
using UnityEngine;

namespace Fly.Logic
{
    public class AnalyticsManager: IInitialize
    {
        private static readonly String APP_ID = "YOUR_TALKINGDATA_APP_ID";
        /// <summary>
        /// Set when the first status change arrives. It is raised before InitSdk runs, so a failed
        /// start is logged but never retried.
        /// </summary>
        private bool sdkInited;
        private LevelManager levelManager;

        public AnalyticsManager()
        {
            sdkInited = false;
        }

        public virtual void Initialize()
        {
            levelManager = BeanFactory.GetBean<LevelManager>();
            GameEventManager gameEventManager = BeanFactory.GetBean<GameEventManager>();
            gameEventManager.AddListener(GameEvent.GAME_STATUS_CHANGE, OnStatusChange);
            gameEventManager.AddListener(FlyGameEvent.AD_SHOW, OnAdEvent);
            gameEventManager.AddListener(FlyGameEvent.AD_CLOSE, OnAdEvent);
            gameEventManager.AddListener(FlyGameEvent.AD_REWARD, OnAdEvent);
        }

        private void OnAdEvent(GameEvent gameEvent)
        {
            Debug.Log("ad event begin : " + gameEvent.Type);
            // The event type string is the analytics event name. No parameters are attached, so an
            // empty dictionary is passed.
            TalkingDataGA.OnEvent(gameEvent.Type, new System.Collections.Generic.Dictionary<string, object>());
        }

        private void OnStatusChange(GameEvent gameEvent)
        {
            if (!sdkInited)
            {
                sdkInited = true;
                InitSdk();
            }       
            
            // Data is expected to hold a GameStatus. Statuses other than the three below only
            // trigger the SDK start.
            GameStatus status = (GameStatus)gameEvent.Data;
            string name = levelManager.GetCurrentLevel().Name;
            if (status == GameStatus.RUNNING) {
                Debug.Log("mission begin : " + name);
                TDGAMission.OnBegin(name);
            }
            if (status == GameStatus.WIN) {
                Debug.Log("mission completed : " + name);
                TDGAMission.OnCompleted(name);
            }
            if (status == GameStatus.LOSE) {
                Debug.Log("mission failed : " + name);
                TDGAMission.OnFailed(name, "");
            }
        }

        private void InitSdk()
        {
            try
            {
                Debug.Log("TalkingData init begin");
                TalkingDataGA.OnStart(APP_ID, Game.Domain.Channel.GetChannel());
                TDGAAccount.SetAccount(TalkingDataGA.GetDeviceId());
                Debug.Log("TalkingData init completed");
            }
            catch (Exception e)
            {
                Debug.LogError("init AnalyticsManager error : " + e);
            }
        }
    }
}
