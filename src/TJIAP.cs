/*
 * Starts purchases and restores through the DevKit's IAP singletons, finding each product by its
 * PurchaseType name.
 */
using VELMENEX.DevKit;
using VELMENEX.DevKit.PlayerSetting.IAP;
using UnityEngine;

/// <summary>
/// 内购. A product's name in the IAP.Manager list is its PurchaseType name.
/// </summary>
public static class TJIAP
{
    public enum PurchaseType { noADs, _240coins, 礼包, _720coins, _1320coins, _2880coins, _6240coins, _18000coins }

    public static void Purchase(PurchaseType type, CallbackInfo cbi)
    {
        // The enum name is the lookup key, so _240coins looks up "_240coins".
        Data data = Manager.GetDataByName(type.ToString());
        // An unknown name logs and returns without passing cbi on.
        if (data == null)
        {
            Debug.LogError("No product named " + type);
            return;
        }
        APurchase.Instance.Purchase(new Param { data = data, cbi = cbi });
    }

    public static void Restore(CallbackInfo cbi)
    {
        AQueryAll.Instance.QueryAll(new Param { cbi = cbi });
    }
}
