// Stand-in for the ads SDK's ad classes: no ad network is reached, and Show only says on the
// console which ad it was asked to show.
using System;

namespace VoodooSauceInternal
{
    public abstract class Ad
    {
        private readonly string name;

        protected Ad(string name)
        {
            this.name = name;
        }

        public void Show()
        {
            Console.WriteLine(GetType().Name + " shown: " + name);
        }
    }

    public class BannerAd : Ad
    {
        public BannerAd(string name) : base(name)
        {
        }
    }

    public class InterstitialAd : Ad
    {
        public InterstitialAd(string name) : base(name)
        {
        }
    }

    public class RewardedVideoAd : Ad
    {
        public RewardedVideoAd(string name) : base(name)
        {
        }
    }
}
