/*
 * Exercises the SDK's shared pieces: CallbackInfo dispatch, TJDK's single TJSDK host object,
 * singleton lookup, namespace listing, the JSON catalogs, and the Amazon and Apple purchase
 * managers. Sdk builds an inactive TJSDK object holding the product catalog, so a test can add
 * managers before activation. Track wraps a catalog entry in a Param whose callbacks record every
 * event fired. Amazon results arrive only as the engine loop runs. Apple results are pushed in as
 * callback strings, keyed by the id CallbackManager.Set returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.amazon.device.iap.cpt;
using UnityEngine;
using VELMENEX.DevKit;
using VELMENEX.DevKit.PlayerSetting.IAP;
using Xunit;
using AchievementCatalog = VELMENEX.DevKit.PlayerSetting.Game.Achievement.Manager;
using AmazonManager = VELMENEX.SDK.AmazonIapV2.Manager;
using AppleManager = VELMENEX.SDK.ApplePurchase.Manager;
using AppManager = VELMENEX.DevKit.PlayerSetting.APP.Manager;
using EventType = VELMENEX.DevKit.EventType;
using IapCatalog = VELMENEX.DevKit.PlayerSetting.IAP.Manager;
using LeaderboardCatalog = VELMENEX.DevKit.PlayerSetting.Game.Leaderboard.Manager;

public class LibraryDevKitTests : LibraryEngineTests
{
    /// <summary>
    /// The middle entry is not JSON and must be skipped. The third is marked restore, and the
    /// Amazon restore test expects it not to be consumed.
    /// </summary>
    static readonly string[] Products =
    {
        "{\"id\":\"sku.coins\",\"name\":\"_240coins\"}",
        "not json",
        "{\"id\":\"sku.noads\",\"name\":\"noADs\",\"restore\":true}"
    };

    static readonly EventType[] Tracked = { EventType.成功, EventType.失败, EventType.错误, EventType.结束 };

    /// <summary>
    /// A do-nothing subclass, so AShare.Instance has a concrete component to find.
    /// </summary>
    class ShareForTest : VELMENEX.DevKit.PlayerSetting.Social.AShare
    {
        public override void Share(VELMENEX.DevKit.PlayerSetting.Social.Param param)
        {
        }
    }

    static GameObject Sdk()
    {
        // Kept inactive so components the test adds can be set up before activation.
        var sdk = new GameObject("TJSDK");
        sdk.SetActive(false);
        sdk.AddComponent<IapCatalog>().dataList = Products;
        return sdk;
    }

    static Param Track(string product, List<string> events)
    {
        var param = new Param { data = IapCatalog.GetDataById(product) };
        foreach (EventType e in Tracked)
        {
            // e.ToString() records the enum member's own name, matching the expected event lists.
            param.cbi.Add(e, () => events.Add(e.ToString()));
        }
        // Both a string and a no-argument 统计 callback are added. Run picks by argument count, so
        // the Amazon path logs the receipt and the Apple path logs plain 统计.
        param.cbi.Add<string>(EventType.统计, receipt => events.Add("统计 " + receipt));
        param.cbi.Add(EventType.统计, () => events.Add("统计"));
        return param;
    }

    [Fact]
    public void CallbackInfoRunsEveryCallbackPastAThrowingOne()
    {
        var cbi = new CallbackInfo();
        var ran = new List<string>();
        // Each arity gets a throwing callback before a recording one. Every record still appears,
        // so a throw neither stops the list nor escapes Run.
        cbi.Add(EventType.成功, () => throw new InvalidOperationException());
        cbi.Add(EventType.成功, () => ran.Add("0"));
        cbi.Add<int>(EventType.成功, a => throw new InvalidOperationException());
        cbi.Add<int>(EventType.成功, a => ran.Add("1:" + a));
        cbi.Add<int, string>(EventType.成功, (a, b) => throw new InvalidOperationException());
        cbi.Add<int, string>(EventType.成功, (a, b) => ran.Add("2:" + a + b));
        cbi.Add<int, string, bool>(EventType.成功, (a, b, c) => throw new InvalidOperationException());
        cbi.Add<int, string, bool>(EventType.成功, (a, b, c) => ran.Add("3:" + a + b + c));
        cbi.Add<int, string, bool, char>(EventType.成功, (a, b, c, d) => throw new InvalidOperationException());
        cbi.Add<int, string, bool, char>(EventType.成功, (a, b, c, d) => ran.Add("4:" + a + b + c + d));

        // Run(失败) has nothing registered and adds nothing. Each later Run calls only callbacks of
        // its own argument count: Run(成功, 5) gives just 1:5.
        cbi.Run(EventType.失败);
        cbi.Run(EventType.成功);
        cbi.Run(EventType.成功, 5);
        cbi.Run(EventType.成功, 5, "x");
        cbi.Run(EventType.成功, 5, "x", true);
        cbi.Run(EventType.成功, 5, "x", true, 'c');
        Assert.Equal(new[] { "0", "1:5", "2:5x", "3:5xTrue", "4:5xTruec" }, ran);

        // Set leaves the new callback as the only no-argument one for 成功. A null event key works
        // for both adding and running.
        cbi.Set(EventType.成功, () => ran.Add("set"));
        cbi.Add(null, () => ran.Add("null"));
        cbi.Add<int>(null, a => ran.Add("null:" + a));
        ran.Clear();
        cbi.Run(EventType.成功);
        cbi.Run(null);
        cbi.Run<int>(null, 1);
        Assert.Equal(new[] { "set", "null", "null:1" }, ran);
    }

    [Fact]
    public void TJDKKeepsComponentsOnTheTJSDKObject()
    {
        // GetComponent creates the TJSDK object when none exists.
        var app = TJDK.GetComponent<TJAPP>();
        Assert.Equal("TJSDK", app.gameObject.name);
        UnityEngine.Object.DestroyImmediate(app.gameObject);

        // With the old object destroyed, My TJSDK (clone) is adopted and renamed TJSDK, and
        // repeated lookups reuse one component.
        var sdk = new GameObject("My TJSDK (clone)");
        app = TJDK.GetComponent<TJAPP>();
        Assert.Same(sdk, app.gameObject);
        Assert.Equal("TJSDK", sdk.name);
        Assert.Same(app, TJDK.GetComponent<TJAPP>());
        Assert.Single(TJDK.GetComponents<TJAPP>());

        // After RemoveComponent, the next GetComponent adds a fresh component.
        TJDK.RemoveComponent<TJAPP>();
        Assert.Empty(TJDK.GetComponents<TJAPP>());
        Assert.NotSame(app, TJDK.GetComponent<TJAPP>());
    }

    [Fact]
    public void MBIInstanceIsTheComponentOnTheTJSDKObject()
    {
        var sdk = new GameObject("TJSDK");
        // Instance returns the component already on the TJSDK object.
        var share = sdk.AddComponent<ShareForTest>();
        Assert.Same(share, VELMENEX.DevKit.PlayerSetting.Social.AShare.Instance);

        AppManager app = AppManager.Instance;
        Assert.Same(sdk, app.gameObject);
        // The static AppId reads the instance's appid field.
        app.appid = "42";
        Assert.Equal("42", AppManager.AppId);
    }

    [Fact]
    public void NamespaceClassListsTheGameTypesOfOneNamespace()
    {
        // Matching is on the exact namespace, so the catalog in a nested namespace is left out.
        // Types with no namespace come under "global", and no engine types are listed.
        List<Type> devKit = NamespaceClass.Get("VELMENEX.DevKit");
        Assert.Contains(typeof(CallbackInfo), devKit);
        Assert.Contains(typeof(TJDK), devKit);
        Assert.DoesNotContain(typeof(IapCatalog), devKit);
        Assert.Contains(typeof(Player), NamespaceClass.Get("global"));
        Assert.Empty(NamespaceClass.Get("UnityEngine"));

        // Clearing the returned list doesn't change what a later call returns.
        devKit.Clear();
        Assert.Contains(typeof(CallbackInfo), NamespaceClass.Get("VELMENEX.DevKit"));
    }

    [Fact]
    public void CatalogsReadTheirJsonListsAndSkipBadEntries()
    {
        GameObject sdk = Sdk();
        // Unparseable entries such as "{" and "[" are skipped, leaving one entry in each of these
        // catalogs.
        sdk.AddComponent<AchievementCatalog>().dataList = new[] { "{\"id\":\"a1\",\"name\":\"First\"}", "{" };
        sdk.AddComponent<LeaderboardCatalog>().dataList = new[] { "[", "{\"id\":\"b1\",\"name\":\"Stars\"}" };
        sdk.SetActive(true);

        Assert.Equal(new[] { "sku.coins", "sku.noads" }, IapCatalog.GetProducts.Select(d => d.id));
        Assert.Equal("sku.coins", IapCatalog.GetDataByName("_240coins").id);
        Assert.True(IapCatalog.GetDataById("sku.noads").restore);
        // An unknown id gives null.
        Assert.Null(IapCatalog.GetDataById("sku.none"));
        Assert.Equal("First", AchievementCatalog.GetDataById("a1").name);
        Assert.Single(AchievementCatalog.GetProducts);
        Assert.Equal("b1", LeaderboardCatalog.GetDataByName("Stars").id);
        Assert.Single(LeaderboardCatalog.GetProducts);
    }

    [Fact]
    public void AmazonPurchaseSucceedsOnlyWhenTheStoreSaysPaid()
    {
        GameObject sdk = Sdk();
        sdk.AddComponent<AmazonManager>();
        sdk.SetActive(true);
        EngineLoop.Step();

        var events = new List<string>();
        AmazonManager.Purchase(Track("sku.coins", events));
        // No answer comes synchronously. After 0.2 s of engine time, an unpaid product reports 失败,
        // then 结束.
        Assert.Empty(events);
        EngineLoop.Run(0.2f);
        Assert.Equal(new[] { "失败", "结束" }, events);

        events.Clear();
        // Marking the product paid makes the same call succeed, with receipt.sku.coins passed to
        // 统计. The mark is cleared in finally so later purchases start unpaid.
        AmazonIapV2Impl.MarkPaidForTest("sku.coins");
        try
        {
            AmazonManager.Purchase(Track("sku.coins", events));
            EngineLoop.Run(0.2f);
        }
        finally
        {
            AmazonIapV2Impl.MarkPaidForTest("sku.coins", false);
        }
        Assert.Equal(new[] { "成功", "统计 receipt.sku.coins", "结束" }, events);
    }

    [Fact]
    public void AmazonRestoreListsOnlyPaidProductsAndConsumesConsumables()
    {
        GameObject sdk = Sdk();
        sdk.AddComponent<AmazonManager>();
        sdk.SetActive(true);
        EngineLoop.Step();

        List<Data> restored = null;
        var query = new Param { consume = true };
        query.cbi.Add<List<Data>>(EventType.结束, list => restored = list);
        AmazonManager.GetPurchaseUpdates(query);
        EngineLoop.Run(0.2f);
        // With nothing paid, 结束 still fires, with an empty list.
        Assert.Empty(restored);

        restored = null;
        AmazonIapV2Impl.MarkPaidForTest("sku.noads");
        AmazonIapV2Impl.MarkPaidForTest("sku.coins");
        // sku.other is paid but not in the catalog, so it is left out of the result.
        AmazonIapV2Impl.MarkPaidForTest("sku.other");
        try
        {
            AmazonManager.GetPurchaseUpdates(query);
            EngineLoop.Run(0.2f);
        }
        finally
        {
            AmazonIapV2Impl.MarkPaidForTest("sku.noads", false);
            AmazonIapV2Impl.MarkPaidForTest("sku.coins", false);
            AmazonIapV2Impl.MarkPaidForTest("sku.other", false);
        }
        Assert.Equal(new[] { "sku.coins", "sku.noads" }, restored.Select(d => d.id).OrderBy(id => id));
        // Only the consumable sku.coins is fulfilled; sku.noads, marked restore, is not.
        Assert.Contains("NotifyFulfillment receipt.sku.coins", log.ToString());
        Assert.DoesNotContain("NotifyFulfillment receipt.sku.noads", log.ToString());
    }

    [Fact]
    public void ApplePurchaseManagerAnswersWhatTheNativeSideReports()
    {
        GameObject sdk = Sdk();
        var apple = sdk.AddComponent<AppleManager>();
        sdk.SetActive(true);

        var events = new List<string>();
        // Purchase is expected to throw TypeLoadException. Three more callbacks are then
        // registered directly and answered by key|state strings.
        Assert.ThrowsAny<TypeLoadException>(() => AppleManager.Purchase(Track("sku.coins", events)));
        string failed = CallbackManager.Set(Track("sku.coins", events).cbi);
        string bought = CallbackManager.Set(Track("sku.coins", events).cbi);
        string erred = CallbackManager.Set(Track("sku.coins", events).cbi);
        // Purchasing adds nothing and Failed gives 失败, 结束. Purchased gives 统计 before 成功 and 结束,
        // and Purchase|Error gives 错误, 结束.
        apple.TJApplePurchase_OnCallback(failed + "|SKPaymentTransactionStatePurchasing");
        apple.TJApplePurchase_OnCallback(failed + "|SKPaymentTransactionStateFailed");
        apple.TJApplePurchase_OnCallback(bought + "|SKPaymentTransactionStatePurchased");
        apple.TJApplePurchase_OnCallback(erred + "|Purchase|Error");
        Assert.Equal(new[] { "失败", "结束", "统计", "成功", "结束", "错误", "结束" }, events);

        List<Data> restored = null;
        var query = new Param();
        query.cbi.Add<List<Data>>(EventType.结束, list => restored = list);
        Assert.ThrowsAny<TypeLoadException>(() => AppleManager.QueryAll(query));
        // Restored entries carry no key and are collected; unknown ids are dropped. The list
        // reaches 结束 only when the restore finishes.
        apple.TJApplePurchase_OnCallback("|SKPaymentTransactionStateRestored|sku.noads");
        apple.TJApplePurchase_OnCallback("|SKPaymentTransactionStateRestored|sku.unknown");
        Assert.Null(restored);
        apple.TJApplePurchase_OnCallback("|Restore|Finished");
        Assert.Equal(new[] { "sku.noads" }, restored.Select(d => d.id));

        Assert.ThrowsAny<TypeLoadException>(() => AppleManager.QueryAll(query));
        // A failed restore still calls 结束, with an empty list.
        apple.TJApplePurchase_OnCallback("|Restore|Failed");
        Assert.Empty(restored);
    }
}
