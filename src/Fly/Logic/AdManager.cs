/*
 * Broadcasts AD_SHOW, then gives AdService two callbacks. The reward callback runs the boost
 * before broadcasting AD_REWARD, and the close callback broadcasts AD_CLOSE. Initialize must come
 * first, since it fetches both beans.
 */
using Ads;
using Fly.Domain;
using Game.Logic;

namespace Fly.Logic
{
    /// <summary>
    /// Shows a rewarded ad; its reward is the one-time boost of EnhanceManager.
    /// </summary>
    public class AdManager : IInitialize
    {
        private GameEventManager gameEventManager;
        private EnhanceManager enhanceManager;

        public void Initialize()
        {
            gameEventManager = BeanFactory.GetBean<GameEventManager>();
            enhanceManager = BeanFactory.GetBean<EnhanceManager>();
        }

        public void ShowAd()
        {
            gameEventManager.Broadcast(FlyGameEvent.AD_SHOW);
            AdService.Show(() =>
            {
                enhanceManager.Execute();
                gameEventManager.Broadcast(FlyGameEvent.AD_REWARD);
            }, () =>
            {
                gameEventManager.Broadcast(FlyGameEvent.AD_CLOSE);
            });
        }
    }
}
