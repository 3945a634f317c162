/*
 * Bridges the kit's IAP hooks to native iOS purchase code linked into the app. Purchase registers
 * the Param's CallbackInfo with CallbackManager and hands the returned key to native code. The
 * native code reports back through TJApplePurchase_OnCallback with that key as the first field.
 * Restores gather product ids in RestoreProductList until a Restore message arrives; then every
 * waiting query callback receives a copy and both lists are cleared. OPurchase and OQueryAll are
 * the components that APurchase and AQueryAll resolve to.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VELMENEX.DevKit;
using VELMENEX.DevKit.PlayerSetting.IAP;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.ApplePurchase
{
    public class Manager : MBI<Manager>
    {
        /// <summary>
        /// 回调列表
        /// </summary>
        private static List<Action<List<string>>> QueryCallbackList = new List<Action<List<string>>>();
        /// <summary>
        /// Product ids from restored transactions, kept until the next Restore message hands them
        /// to the waiting callbacks.
        /// </summary>
        private static List<string> RestoreProductList = new List<string>();

        [DllImport("__Internal")] private static extern void TJApplePurchase_Purchase(string cbk, string pid);
        [DllImport("__Internal")] private static extern void TJApplePurchase_Restore();

        #region 逻辑

        /// <summary>
        /// A null action is ignored and triggers no restore.
        /// </summary>
        private static void QueryAll(Action<List<string>> action)
        {
            if (action != null)
            {
                QueryCallbackList.Add(action);
                TJApplePurchase_Restore();
            }

        }

        public void TJApplePurchase_OnCallback(string param)
        {
            Debug.Log("TJApplePurchase_OnCallback = " + param);
            // The message is pipe separated: the key, then the kind, then an optional detail. For
            // example, "k|SKPaymentTransactionStateRestored|p1" adds p1 to RestoreProductList. The
            // kinds Purchase, Restore and SKPaymentTransactionStateRestored need the third field,
            // and every message needs at least two.
            var rs = param.Split('|');
            string cbk = rs[0];
            switch (rs[1])
            {
                case "Purchase":
                    {
                        switch (rs[2])
                        {
                            case "Error":
                                // Only an Error detail is acted on: it fires 错误 and then 结束 on the
                                // callbacks stored under the key.
                                CallbackManager.Get(cbk).Run(EventType.错误);
                                CallbackManager.Get(cbk).Run(EventType.结束);
                                break;
                        }
                    }
                    break;
                case "Restore":
                    {
                        // Finished and Failed are handled alike, and the collected ids are
                        // delivered either way.
                        switch (rs[2])
                        {
                            case "Finished":
                                break;
                            case "Failed":
                                break;
                        }

                        foreach (var item in QueryCallbackList)
                        {
                            // Each callback gets its own copy, so one callback changing its list
                            // does not affect the others.
                            var pds = new List<string>();
                            foreach (var item2 in RestoreProductList)
                            {
                                pds.Add(item2);
                            }
                            item(pds);
                        }
                        RestoreProductList.Clear();
                        QueryCallbackList.Clear();
                    }
                    break;
                case "SKPaymentTransactionStatePurchased":
                    {
                        // 统计 runs here without arguments, unlike in the Amazon adapter.
                        CallbackManager.Get(cbk).Run(EventType.统计);
                        CallbackManager.Get(cbk).Run(EventType.成功);
                        CallbackManager.Get(cbk).Run(EventType.结束);
                        break;
                    }
                case "SKPaymentTransactionStateFailed":
                    {
                        CallbackManager.Get(cbk).Run(EventType.失败);
                        CallbackManager.Get(cbk).Run(EventType.结束);
                        break;
                    }
                case "SKPaymentTransactionStateRestored":
                    {
                        RestoreProductList.Add(rs[2]);
                        break;
                    }
                // In-progress and deferred states produce no events.
                case "SKPaymentTransactionStatePurchasing":
                    {
                        break;
                    }
                case "SKPaymentTransactionStateDeferred":
                    {
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        #region 对外

        public static void Purchase(Param param)
        {
            Debug.Log("Purchase = " + param.data.id);
            // The key returned by CallbackManager.Set comes back as the first field of each native
            // callback for this purchase.
            TJApplePurchase_Purchase(CallbackManager.Set(param.cbi), param.data.id);
        }

        public static void QueryAll(Param param)
        {
            // Configured products matching the restored ids are collected and sent with 结束 as a
            // List<IAP.Data>. Ids without a configured product are left out.
            var list = new List<Data>();
            QueryAll(pds =>
            {
                foreach (var item in pds)
                {
                    var pd = VELMENEX.DevKit.PlayerSetting.IAP.Manager.GetDataById(item);
                    if (pd != null)
                    {
                        list.Add(pd);
                    }
                }

                param.cbi.Run(EventType.结束, list);
            });
            TJApplePurchase_Restore();
        }
        #endregion
    }


    public class OPurchase : VELMENEX.DevKit.PlayerSetting.IAP.APurchase
    {
        public override void Purchase(Param param)
        {
            Manager.Purchase(param);
        }
    }
    public class OQueryAll : VELMENEX.DevKit.PlayerSetting.IAP.AQueryAll
    {
        public override void QueryAll(Param param)
        {
            Manager.QueryAll(param);
        }
    }
}
