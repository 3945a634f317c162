// Stands in for the Polymer ad SDK's PolyBaseApi: no ad network is reachable, so no ad is ever ready.
using System;
using UnityEngine;

namespace Polymer
{
    public class PolyBaseApi
    {
        static UPConstant.UPAccessPrivacyInfoStatusEnum privacyStatus = UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusUnkown;

        public static void initPolyAdSDK(int zone)
        {
            Debug.Log("PolyBaseApi.initPolyAdSDK " + zone);
        }

        public static void initAbtConfigJson(string gameAccountId, bool completeTask, int isPaid, string channel, string installChannel, int age)
        {
            Debug.Log("PolyBaseApi.initAbtConfigJson " + gameAccountId + " paid=" + isPaid);
        }

        public static string getAbtConfig(string placementId)
        {
            return null;
        }

        public static void showBannerAdAtTop(string placementId)
        {
            Debug.Log("PolyBaseApi.showBannerAdAtTop " + placementId);
        }

        public static void showBannerAdAtBottom(string placementId)
        {
            Debug.Log("PolyBaseApi.showBannerAdAtBottom " + placementId);
        }

        public static void hideBannerAdAtBottom()
        {
            Debug.Log("PolyBaseApi.hideBannerAdAtBottom");
        }

        public static void hideBannerAdAtTop()
        {
            Debug.Log("PolyBaseApi.hideBannerAdAtTop");
        }

        public static bool isInterstitialReady(string placementId)
        {
            return false;
        }

        public static void showIntersitialAd(string placementId)
        {
            Debug.Log("PolyBaseApi.showIntersitialAd " + placementId);
        }

        public static bool isRewardReady()
        {
            return false;
        }

        public static void showRewardAd(string placementId)
        {
            Debug.Log("PolyBaseApi.showRewardAd " + placementId);
        }

        public static UPConstant.UPAccessPrivacyInfoStatusEnum getAccessPrivacyInfoStatus()
        {
            return privacyStatus;
        }

        public static void updateAccessPrivacyInfoStatus(UPConstant.UPAccessPrivacyInfoStatusEnum status)
        {
            privacyStatus = status;
        }

        public static void isEuropeanUnionUser(Action<bool, string> callback)
        {
            callback(false, "not a European Union user");
        }
    }
}
