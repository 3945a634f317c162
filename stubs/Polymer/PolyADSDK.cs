// Stands in for the Polymer ad SDK's PolyADSDK: the ad event callbacks the game assigns.
using System;

namespace Polymer
{
    public class PolyADSDK
    {
        public static Action<string, string> AvidlyBannerDidRemoveCallback;
        public static Action<string, string> AvidlyInterstitialDidShowCallback;
        public static Action<string, string> AvidlyInterstitialDidCloseCallback;
        public static Action<string, string> AvidlyRewardDidClickCallback;
        public static Action<string, string> AvidlyRewardDidOpenCallback;
        public static Action<string, string> AvidlyRewardDidCloseCallback;
        public static Action<string, string> AvidlyRewardDidGivenCallback;
        public static Action<string, string> AvidlyRewardDidAbandonCallback;
    }
}
