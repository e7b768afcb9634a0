// Stand-in for the ad service: no ad is fetched or shown; it reports the ad watched to the end,
// then closed.
using System;

namespace Ads
{
    public static class AdService
    {
        public static void Show(Action onRewarded, Action onClosed)
        {
            Console.WriteLine("Ad shown and watched to the end");
            onRewarded();
            onClosed();
        }
    }
}
