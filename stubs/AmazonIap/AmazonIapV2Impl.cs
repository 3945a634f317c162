// Stands in for the Amazon In-App Purchasing v2 SDK (com.amazon.device.iap.cpt): a store that answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace com.amazon.device.iap.cpt
{
    public delegate void PurchaseResponseDelegate(PurchaseResponse eventName);
    public delegate void GetPurchaseUpdatesResponseDelegate(GetPurchaseUpdatesResponse eventName);

    public class SkuInput
    {
        public string Sku;
    }

    public class ResetInput
    {
        public bool Reset;
    }

    public class NotifyFulfillmentInput
    {
        public string ReceiptId;
        public string FulfillmentResult;
    }

    public class RequestOutput
    {
        public string RequestId;
    }

    public class PurchaseReceipt
    {
        public string ReceiptId;
        public string Sku;
    }

    public class PurchaseResponse
    {
        public string RequestId;
        public string Status;
        public PurchaseReceipt PurchaseReceipt;
    }

    public class GetPurchaseUpdatesResponse
    {
        public string RequestId;
        public List<PurchaseReceipt> Receipts;
    }

    public class AmazonIapV2Impl
    {
        public static readonly AmazonIapV2Impl Instance = new AmazonIapV2Impl();

        static readonly HashSet<string> paidSkus = new HashSet<string>();
        int frames;
        int lastRequestId;
        readonly List<(int due, Action answer)> pending = new List<(int, Action)>();
        PurchaseResponseDelegate purchaseListeners;
        GetPurchaseUpdatesResponseDelegate purchaseUpdatesListeners;

        AmazonIapV2Impl()
        {
            EngineLoop.FrameUpdate += OnFrame;
            EngineLoop.Resetting += () =>
            {
                pending.Clear();
                purchaseListeners = null;
                purchaseUpdatesListeners = null;
            };
        }

        // Test hook: the only way a sku becomes paid (or, with false, unpaid again).
        public static void MarkPaidForTest(string sku, bool paid = true)
        {
            if (paid)
            {
                paidSkus.Add(sku);
            }
            else
            {
                paidSkus.Remove(sku);
            }
        }

        public void AddPurchaseResponseListener(PurchaseResponseDelegate responseDelegate)
        {
            purchaseListeners += responseDelegate;
        }

        public void AddGetPurchaseUpdatesResponseListener(GetPurchaseUpdatesResponseDelegate responseDelegate)
        {
            purchaseUpdatesListeners += responseDelegate;
        }

        /// <summary>
        /// There is no store screen here. A sku marked paid gets SUCCESSFUL with a receipt two
        /// frames later and any other sku gets FAILED, whereas the Amazon SDK runs the store's
        /// purchase flow with the user.
        /// </summary>
        public RequestOutput Purchase(SkuInput skuInput)
        {
            var requestId = NextRequestId();
            var paid = paidSkus.Contains(skuInput.Sku);
            var response = new PurchaseResponse
            {
                RequestId = requestId,
                Status = paid ? "SUCCESSFUL" : "FAILED",
                PurchaseReceipt = paid ? Receipt(skuInput.Sku) : null
            };
            Answer(() => purchaseListeners?.Invoke(response));
            return new RequestOutput { RequestId = requestId };
        }

        /// <summary>
        /// resetInput is ignored here and every paid sku is always returned. The Amazon SDK uses
        /// Reset to choose between full history and only changes since the last call.
        /// </summary>
        public RequestOutput GetPurchaseUpdates(ResetInput resetInput)
        {
            var requestId = NextRequestId();
            var response = new GetPurchaseUpdatesResponse { RequestId = requestId, Receipts = new List<PurchaseReceipt>() };
            foreach (var sku in paidSkus)
            {
                response.Receipts.Add(Receipt(sku));
            }
            Answer(() => purchaseUpdatesListeners?.Invoke(response));
            return new RequestOutput { RequestId = requestId };
        }

        /// <summary>
        /// This stub only logs, while the Amazon SDK reports the fulfillment result to the store.
        /// </summary>
        public void NotifyFulfillment(NotifyFulfillmentInput notifyFulfillmentInput)
        {
            Debug.Log("AmazonIapV2 NotifyFulfillment " + notifyFulfillmentInput.ReceiptId + " " + notifyFulfillmentInput.FulfillmentResult);
        }

        static PurchaseReceipt Receipt(string sku)
        {
            return new PurchaseReceipt { ReceiptId = "receipt." + sku, Sku = sku };
        }

        string NextRequestId()
        {
            return "request." + ++lastRequestId;
        }

        // Due two frame-ends on, so even a call made during a frame is answered on a later frame.
        void Answer(Action answer)
        {
            pending.Add((frames + 2, answer));
        }

        void OnFrame()
        {
            frames++;
            var ready = pending.FindAll(p => p.due <= frames);
            pending.RemoveAll(p => p.due <= frames);
            foreach (var p in ready)
            {
                p.answer();
            }
        }
    }
}
