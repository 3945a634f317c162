/*
 * Checks the native bridge classes against the test base's engine loop and captured log. On
 * Android, each bridge call should appear in the log as a Java call with its arguments. Apple
 * purchase results, fed in as the strings the native side sends, should reach the queued callbacks
 * in order. The Android test replaces a static handler and restores it, so later tests see the
 * original.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using VELMENEX.DevKit;
using Xunit;
using AccountManager = VELMENEX.DevKit.PlayerSetting.Account.Manager;
using EventType = VELMENEX.DevKit.EventType;

public class LibraryBridgeTests : LibraryEngineTests
{
    [Fact]
    public void AndroidBridgesCallTheJavaSide()
    {
        // Components are added while the TJSDK object is inactive, so their fields are set before
        // Unity runs their Awake on activation. The loop then runs 1.2 seconds before the checks.
        Application.platform = RuntimePlatform.Android;
        var sdk = new GameObject("TJSDK");
        sdk.SetActive(false);
        sdk.AddComponent<TJAPP>().AppId_android = "com.example.pkg";
        sdk.AddComponent<TJAndroid>();
        var receiver = sdk.AddComponent<TJAppReceiver>();
        sdk.AddComponent<TJAppsFlyer>().appKey = "flyer-key";
        sdk.AddComponent<AccountManager>().visitor = true;
        sdk.SetActive(true);
        EngineLoop.Run(1.2f);

        Assert.Equal("com.example.pkg", TJAPP.AppId);
        // AppUrl is the Google Play store page built from the package id.
        Assert.Equal("https://play.google.com/store/apps/details?id=com.example.pkg", TJAPP.AppUrl);
        TJAPP.ShowMessage("hello");
        TJAPP.ReviewApp();
        TJAndroid.SaveData("level", 3);
        // Reads give null, 0 or false here, even right after SaveData.
        Assert.Null(TJAndroid.GetMetaID("channel"));
        Assert.Null(TJAndroid.LoadDataString("name"));
        Assert.Equal(0, TJAndroid.LoadDataInt("level"));
        Assert.False(TJAndroid.LoadDataBoolean("sound"));
        TJAppsFlyer.PurchaseEvent("sku.coins", 0.99f);
        // An iOS call made on Android is only logged.
        TJiOS.ShowMessage("ios only");

        string said = log.ToString();
        Assert.DoesNotContain("Exception", said);
        Assert.Contains("Java com.tj.sdk.TJAppReceiver.Init()", said);
        Assert.Contains("Java com.tj.sdk.TJAppsFlyer.Init(flyer-key, com.example.pkg)", said);
        Assert.Contains("Java com.tj.sdk.TJAppsFlyer.SetCustomerUserId(" + SystemInfo.deviceUniqueIdentifier + ")", said);
        Assert.Contains("Java com.tj.sdk.TJAndroid.ShowMessage(hello)", said);
        Assert.Contains("Java com.tj.sdk.TJAndroid.ReviewApp(com.android.vending)", said);
        // The first SaveData argument is logged as null.
        Assert.Contains("Java com.tj.sdk.TJAndroid.SaveData(null, level, 3)", said);
        Assert.Contains("Java com.tj.sdk.TJAppsFlyer.PurchaseEvent(sku.coins, 0.99)", said);
        Assert.Contains("TJiOS ShowMessage = ios only", said);

        // The background handler is a static delegate, so it is swapped inside try and put back in
        // finally.
        Action saved = TJAppReceiver.ApplicationDidEnterBackground;
        int background = 0;
        try
        {
            TJAppReceiver.ApplicationDidEnterBackground = () => background++;
            // OnReceive dispatches by message name. Becoming active leaves the handler untouched,
            // and entering the background fires it once.
            receiver.TJAppReceiver_OnReceive("ApplicationDidBecomeActive");
            Assert.Equal(0, background);
            receiver.TJAppReceiver_OnReceive("ApplicationDidEnterBackground");
            Assert.Equal(1, background);
        }
        finally
        {
            TJAppReceiver.ApplicationDidEnterBackground = saved;
        }
    }

    [Fact]
    public void ApplePurchaseBridgeAnswersQueuedPurchasesInOrder()
    {
        var events = new List<string>();
        Func<string, CallbackInfo> track = name =>
        {
            var cbi = new CallbackInfo();
            foreach (EventType e in new[] { EventType.成功, EventType.失败, EventType.错误, EventType.结束, EventType.统计 })
            {
                cbi.Add(e, () => events.Add(name + " " + e));
            }
            return cbi;
        };
        var bridge = new GameObject("TJSDK").AddComponent<TJApplePurchase>();

        // Each Purchase is expected to throw TypeLoadException, yet its callbacks stay queued,
        // since the results below reach them.
        Assert.ThrowsAny<TypeLoadException>(() => TJApplePurchase.Purchase("pid.a", track("a1")));
        Assert.ThrowsAny<TypeLoadException>(() => TJApplePurchase.Purchase("pid.a", track("a2")));
        // Results for a product go to its oldest waiting callback. Purchased gives a1 成功 and 结束,
        // and LogPayment still gives a1 统计. The first Failed goes to a2; the second finds no
        // callback and adds nothing.
        bridge.TJApplePurchase_OnPayResult("pid.a|Purchase|Purchased");
        bridge.TJApplePurchase_OnPayResult("pid.a|LogPayment");
        bridge.TJApplePurchase_OnPayResult("pid.a|Purchase|Failed");
        bridge.TJApplePurchase_OnPayResult("pid.a|Purchase|Failed");
        Assert.ThrowsAny<TypeLoadException>(() => TJApplePurchase.Purchase("pid.b", track("b")));
        // A result with an empty product id reaches the pending b as 错误, then 结束.
        bridge.TJApplePurchase_OnPayResult("|Purchase|Error|Card declined");

        CallbackInfo restore = track("r");
        // A restore callback can carry per-product entries. Restored runs the pid.c entry, and
        // Restore Completed ends with r 成功 and no 结束.
        restore.Add("pid.c", () => events.Add("r pid.c"));
        Assert.ThrowsAny<TypeLoadException>(() => TJApplePurchase.Restore(restore));
        bridge.TJApplePurchase_OnPayResult("pid.c|Purchase|Restored");
        bridge.TJApplePurchase_OnPayResult("|Restore|Completed");

        Assert.Equal(new[] { "a1 成功", "a1 结束", "a1 统计", "a2 失败", "a2 结束", "b 错误", "b 结束", "r pid.c", "r 成功" }, events);
    }
}
