// Stand-ins for the ad SDKs (AdMob, Unity Ads, Heyzap, StartApp): not the SDKs, no network. Each
// prints one line for each banner shown or removed and each interstitial shown. An interstitial is
// ready after Initialize, Fetch or loadAd, and used up by Show; a test may set its readiness itself.
using System;
using System.Collections.Generic;

namespace admob
{
    public class Admob
    {
        static readonly Admob instance = new Admob();
        /// <summary>The banners shown now, by name.</summary>
        public readonly HashSet<string> banners = new HashSet<string>();

        public static Admob Instance() => instance;

        public void initAdmob(string bannerId, string interstitialId) { }

        public void showBannerRelative(AdSize size, int position, int marginY, string name)
        {
            banners.Add(name);
            Console.WriteLine($"AdMob: banner {name} shown ({size.width}x{size.height})");
        }

        public void removeBanner(string name)
        {
            if (banners.Remove(name)) Console.WriteLine($"AdMob: banner {name} removed");
        }
    }

    public class AdSize
    {
        public readonly int width, height;
        public AdSize(int width, int height) => (this.width, this.height) = (width, height);
    }

    public static class AdPosition
    {
        public const int TOP_CENTER = 1, BOTTOM_CENTER = 7;
    }
}

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static bool ready;
        public static void Initialize(string gameId) => ready = true;
        public static bool IsReady() => ready;

        public static void Show()
        {
            if (!ready) return;
            ready = false;
            Console.WriteLine("Unity Ads: interstitial shown");
        }
    }
}

namespace Heyzap
{
    public static class HeyzapAds
    {
        public const int FLAG_NO_OPTIONS = 0;
        public static void Start(string publisherId, int flags) { }
    }

    public static class HZInterstitialAd
    {
        public static bool available;
        public static void Fetch() => available = true;
        public static bool IsAvailable() => available;

        public static void Show()
        {
            if (!available) return;
            available = false;
            Console.WriteLine("Heyzap: interstitial shown");
        }
    }
}

namespace StartApp
{
    public static class StartAppWrapper
    {
        public static bool loaded;
        public static void init() { }
        public static void loadAd() => loaded = true;

        public static void showAd()
        {
            if (!loaded) return;
            loaded = false;
            Console.WriteLine("StartApp: interstitial shown");
        }
    }
}
