// Stand-in for the ad network: an ad is always loaded and always watched to the end at once; nothing is shown.
using System;

namespace Ads
{
    public static class AdNetwork
    {
        /// <summary>A test sets this to say that no ad is loaded.</summary>
        public static bool NoneLoaded;

        public static bool IsLoaded()
        {
            return !NoneLoaded;
        }

        /// <summary>Plays an ad; the callback gets true when it was watched to the end.</summary>
        public static void Show(Action<bool> onFinished)
        {
            onFinished(IsLoaded());
        }
    }
}
