/*
 * Start initialises Player, then builds the SDK object and its components, creates the sound
 * controller, and loads the templates. MainPanel opens only when TemplateManager.Init calls back.
 */
using UnityEngine;
using VELMENEX.SDK.AmazonIapV2;
using Account = VELMENEX.DevKit.PlayerSetting.Account;
using Apple = VELMENEX.SDK.ApplePurchase;
using IAP = VELMENEX.DevKit.PlayerSetting.IAP;

/// <summary>
/// The scene's start script.
/// </summary>
public class Launch : MonoBehaviour
{
    /// <summary>
    /// These JSON product entries go to IAP.Manager.dataList. Each gives a store id and a name, and
    /// only noads sets restore.
    /// </summary>
    static readonly string[] Products =
    {
        "{\"id\":\"noads\",\"name\":\"noADs\",\"restore\":true}",
        "{\"id\":\"coins240\",\"name\":\"_240coins\"}",
        "{\"id\":\"gift\",\"name\":\"礼包\"}",
        "{\"id\":\"coins720\",\"name\":\"_720coins\"}",
        "{\"id\":\"coins1320\",\"name\":\"_1320coins\"}",
        "{\"id\":\"coins2880\",\"name\":\"_2880coins\"}",
        "{\"id\":\"coins6240\",\"name\":\"_6240coins\"}",
        "{\"id\":\"coins18000\",\"name\":\"_18000coins\"}",
    };

    void Start()
    {
        Player.Init();

        // Built inactive so every field is set before the scripts' Awake runs.
        var sdk = new GameObject("TJSDK");
        sdk.SetActive(false);
        sdk.AddComponent<TJAD>();
        sdk.AddComponent<TJAPP>().AppId_android = Application.identifier;
        sdk.AddComponent<TJAvidly>();
        sdk.AddComponent<TJAppReceiver>();
        sdk.AddComponent<TJAppsFlyer>();
        sdk.AddComponent<TJApplePurchase>();
        sdk.AddComponent<TJAndroid>();
        sdk.AddComponent<Account.Manager>().visitor = true;
        sdk.AddComponent<IAP.Manager>().dataList = Products;
        // iPhone gets the Apple purchase components. Every other platform gets Manager, OPurchase
        // and OQueryAll from VELMENEX.SDK.AmazonIapV2.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            sdk.AddComponent<Apple.Manager>();
            sdk.AddComponent<Apple.OPurchase>();
            sdk.AddComponent<Apple.OQueryAll>();
        }
        else
        {
            sdk.AddComponent<Manager>();
            sdk.AddComponent<OPurchase>();
            sdk.AddComponent<OQueryAll>();
        }
        sdk.SetActive(true);

        new GameObject("SoundControl").AddComponent<SoundControl>().Init();

        TemplateManager.Init(() => UIManager.CreatePanel<MainPanel>());
    }
}
