/*
 * Wraps an ad SDK for banners, interstitials, rewarded ads and A/B config, and runs a
 * privacy-consent flow before the SDK starts. Start registers a GDPR callback that starts the SDK,
 * then checks the stored consent status. If the status is unknown or failed, the SDK is asked
 * whether the user is in the EU. EU users see a dialog whose answer updates the status and fires
 * the GDPR callbacks. Other users get a one-time dialog, and then the stored status decides the
 * result. The show methods route SDK events to the caller's CallbackInfo.
 */
using Polymer;
using System;
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

public class TJAvidly : MonoBehaviour
{
	private static string _id;

	private static bool _top;

	private static Action closeLastBanner = null;

	private void Start()
	{
		// The yes argument is not read, so the SDK starts whatever the user answered.
		GDPR.AddCallback(delegate (bool yes)
		{
			PolyBaseApi.initPolyAdSDK(0);
			int isPrivate = 0;
			// isPrivate becomes 1 when Player.Bo_NoAdv is set, otherwise 0.
			if (Player.Bo_NoAdv)
			{
				isPrivate = 1;
			}
			PolyBaseApi.initAbtConfigJson(TJGA.PlayerId, true, isPrivate, string.Empty, string.Empty, -1);
		});
		TJAvidly.CheckGDPR();
	}

	public static void ShowBanner(bool show, string id = "", bool top = false)
	{
		if (show)
		{
			if (top)
			{
				PolyBaseApi.showBannerAdAtTop(id);
			}
			else
			{
				PolyBaseApi.showBannerAdAtBottom(id);
			}
			// The last id and position are kept so that RemoveBannerAdAt hides the right edge.
			_id = id;
			_top = top;
			// Each show adds another handler, so after two shows a hide runs RemoveBannerAdAt
			// twice and removes only one of them.
			TJAvidly.closeLastBanner += RemoveBannerAdAt;
			Debug.Log("showBanner = " + id);
		}
		else if (TJAvidly.closeLastBanner != null)
		{
			TJAvidly.closeLastBanner();
			TJAvidly.closeLastBanner -= RemoveBannerAdAt;
			Debug.Log("removeBanner = " + id);
		}
	}

	private static void RemoveBannerAdAt()
	{
		if (_top)
		{
			PolyBaseApi.hideBannerAdAtTop();
		}
		else
		{
			PolyBaseApi.hideBannerAdAtBottom();
		}
	}

	public static bool IsInterstitialReady(string id)
	{
		return PolyBaseApi.isInterstitialReady(id);
	}

	public static void ShowInterstitial(CallbackInfo cbi, string id = "")
	{
		Debug.Log("TJAvidly ShowInterstitial = " + id);
		if (PolyBaseApi.isInterstitialReady(id))
		{
			Debug.Log("isInterstitialReady");
			// These SDK callbacks are static fields; assigning them replaces the handlers of any
			// earlier show, so only the newest cbi gets events.
			PolyADSDK.AvidlyInterstitialDidShowCallback = delegate (string placeId, string msg)
			{
				Debug.Log("placeId = " + placeId + " msg = " + msg);
				cbi.Run(EventType.曝光);
			};
			PolyADSDK.AvidlyInterstitialDidCloseCallback = delegate (string placeId, string msg)
			{
				Debug.Log("placeId = " + placeId + " msg = " + msg);
				cbi.Run(EventType.关闭);
			};
			PolyBaseApi.showIntersitialAd(id);
		}
		else
		{
			Debug.Log("not isInterstitialReady");
			// When no ad is ready, the caller learns this at once, without any show events.
			cbi.Run(EventType.没有广告);
		}
	}

	public static bool IsRewardReady()
	{
		return PolyBaseApi.isRewardReady();
	}

	public static void ShowReward(CallbackInfo cbi, string id = "")
	{
		Debug.Log("TJAvidly ShowReward = " + id);
		// The ready check takes no id, unlike the interstitial check.
		if (PolyBaseApi.isRewardReady())
		{
			Debug.Log("isRewardReady");
			PolyADSDK.AvidlyRewardDidClickCallback = delegate (string placeId, string msg)
			{
				Debug.Log("placeId = " + placeId + " msg = " + msg);
				cbi.Run(EventType.点击);
			};
			PolyADSDK.AvidlyRewardDidOpenCallback = delegate (string placeId, string msg)
			{
				Debug.Log("placeId = " + placeId + " msg = " + msg);
				cbi.Run(EventType.曝光);
			};
			PolyADSDK.AvidlyRewardDidCloseCallback = delegate (string placeId, string msg)
			{
				Debug.Log("placeId = " + placeId + " msg = " + msg);
				cbi.Run(EventType.关闭);
			};
			PolyADSDK.AvidlyRewardDidGivenCallback = delegate (string placeId, string msg)
			{
				Debug.Log("placeId = " + placeId + " msg = " + msg);
				cbi.Run(EventType.发放奖励);
			};
			PolyADSDK.AvidlyRewardDidAbandonCallback = delegate (string placeId, string msg)
			{
				Debug.Log("placeId = " + placeId + " msg = " + msg);
				cbi.Run(EventType.不发奖励);
			};
			PolyBaseApi.showRewardAd(id);
		}
		else
		{
			Debug.Log("not isRewardReady");
			cbi.Run(EventType.没有广告);
		}
	}

	public static string GetAbtConfig(string id)
	{
		return PolyBaseApi.getAbtConfig(id);
	}

	private static void RunResult()
	{
		// Only Accepted counts as consent; every other status gives false.
		if (PolyBaseApi.getAccessPrivacyInfoStatus() == UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusAccepted)
		{
			GDPR.RunCallback(result: true);
		}
		else
		{
			GDPR.RunCallback(result: false);
		}
	}

	private static void CheckGDPR()
	{
		switch (PolyBaseApi.getAccessPrivacyInfoStatus())
		{
		case UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusUnkown:
		case UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusFailed:
			Debug.Log("isEuropeanUserCallback异步回调对象");
			// The answer comes back later through isEuropeanUserCallback, which is what finally
			// runs the GDPR callbacks.
			PolyBaseApi.isEuropeanUnionUser(isEuropeanUserCallback);
			break;
		default:
			RunResult();
			break;
		}
	}

	private static void isEuropeanUserCallback(bool result, string msg)
	{
		if (result)
		{
			GDPRDialog component = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GDPRDialog")).GetComponent<GDPRDialog>();
			component.AddCallback(delegate (bool yes)
			{
				if (yes)
				{
					// A refusal is stored as Defined, so RunResult would later report false.
					PolyBaseApi.updateAccessPrivacyInfoStatus(UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusAccepted);
				}
				else
				{
					PolyBaseApi.updateAccessPrivacyInfoStatus(UPConstant.UPAccessPrivacyInfoStatusEnum.UPAccessPrivacyInfoStatusDefined);
				}
			});
			component.AddCallback(GDPR.RunCallback);
			component.Show();
			return;
		}
		// This PlayerPrefs flag lets the non-EU dialog appear only once, while RunResult still
		// runs on every start.
		if (PlayerPrefs.GetInt("GoogleDialogshow", 0) == 0)
		{
			UnityEngine.Object.Instantiate(Resources.Load<GameObject>("GoogleDialog"));
			PlayerPrefs.SetInt("GoogleDialogshow", 1);
		}
		RunResult();
	}
}
