/*
 * Bridges the kit's IAP hooks to the Amazon in-app purchasing SDK. Purchase and GetPurchaseUpdates
 * send a request and record its Param under the returned request id. The listeners registered in
 * Start match each response by that id, remove the entry and report through the Param's
 * CallbackInfo. OPurchase and OQueryAll are the components that APurchase and AQueryAll resolve
 * to, and they forward into these static methods. Responses are handled only by the listeners
 * added in Start.
 */
using System.Collections.Generic;
using VELMENEX.DevKit;
using VELMENEX.DevKit.PlayerSetting.IAP;
using com.amazon.device.iap.cpt;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

namespace VELMENEX.SDK.AmazonIapV2
{
    public class Manager : MBI<Manager>
    {
        /// <summary>
        /// Static, so the static entry points and the listeners share it. An entry lives from its
        /// request until its response, and responses with unknown ids are ignored.
        /// </summary>
        static Dictionary<string, Param> RequestDic = new Dictionary<string, Param>();

        void Start()
        {
            AmazonIapV2Impl.Instance.AddPurchaseResponseListener(args =>
            {
                if (RequestDic.ContainsKey(args.RequestId))
                {
                    var p = RequestDic[args.RequestId];
                    RequestDic.Remove(args.RequestId);
                    // Every status ends with EventType.结束 after its status-specific events; a
                    // status not listed here produces only that final event.
                    switch (args.Status)
                    {
                        case "SUCCESSFUL":
                            if (args.PurchaseReceipt != null)
                            {
                                NotifyFulfillment(args.PurchaseReceipt.ReceiptId);
                                // 成功 fires before 统计, and only 统计 receives the receipt id as a
                                // string argument, so its handlers must be registered with
                                // Add<string>.
                                p.cbi.Run(EventType.成功);
                                p.cbi.Run(EventType.统计, args.PurchaseReceipt.ReceiptId);
                            }
                            else
                            {
                                p.cbi.Run(EventType.失败);
                            }
                            break;
                        case "ALREADY_PURCHASED":
                            UnityEngine.Debug.Log("PurchaseReceipt:" + args.PurchaseReceipt);
                            if (args.PurchaseReceipt != null)
                            {
                                NotifyFulfillment(args.PurchaseReceipt.ReceiptId);
                            }
                            p.cbi.Run(EventType.成功);
                            break;
                        case "FAILED":
                        case "NOT_SUPPORTED":
                            if (args.PurchaseReceipt != null)
                            {
                                NotifyFulfillment(args.PurchaseReceipt.ReceiptId);
                            }
                            p.cbi.Run(EventType.失败);
                            break;
                    }
                    p.cbi.Run(EventType.结束);
                }
            });
            AmazonIapV2Impl.Instance.AddGetPurchaseUpdatesResponseListener(args =>
            {
                if (RequestDic.ContainsKey(args.RequestId))
                {
                    var p = RequestDic[args.RequestId];
                    RequestDic.Remove(args.RequestId);

                    var list = new List<VELMENEX.DevKit.PlayerSetting.IAP.Data>();

                    // Receipts whose sku has no configured product are dropped. For the rest, when
                    // consume is set, products flagged neither subs nor restore are fulfilled, and
                    // every matched product is reported.
                    foreach (var purchaseReceipt in args.Receipts)
                    {
                        var d = VELMENEX.DevKit.PlayerSetting.IAP.Manager.GetDataById(purchaseReceipt.Sku);
                        if (d != null)
                        {
                            if (p.consume && !d.subs && !d.restore)
                            {
                                NotifyFulfillment(purchaseReceipt.ReceiptId);
                            }
                            list.Add(d);
                        }
                    }

                    // The list goes out as a List<IAP.Data> argument, so handlers must be added
                    // with exactly that type to be found.
                    p.cbi.Run(EventType.结束, list);
                }
            });
        }

        public static void Purchase(Param param)
        {
            var so = new SkuInput();
            // param.data must be set, since its id is sent as the sku.
            so.Sku = param.data.id;
            var r = AmazonIapV2Impl.Instance.Purchase(so);
            RequestDic[r.RequestId] = param;
        }

        public static void GetPurchaseUpdates(Param param)
        {
            var so = new ResetInput();
            so.Reset = true;
            var r = AmazonIapV2Impl.Instance.GetPurchaseUpdates(so);
            RequestDic[r.RequestId] = param;
        }

        static void NotifyFulfillment(string ReceiptId)
        {
            var noti = new NotifyFulfillmentInput();
            noti.ReceiptId = ReceiptId;
            // Reports the receipt to the store as fulfilled.
            noti.FulfillmentResult = "FULFILLED";
            AmazonIapV2Impl.Instance.NotifyFulfillment(noti);
            Debug.Log("NotifyFulfillment");
        }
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
            Manager.GetPurchaseUpdates(param);
        }
    }
}
