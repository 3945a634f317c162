/*
 * Hands in-app purchase and restore requests to native code and routes each reported result to the
 * CallbackInfo given for it. Purchase queues the callback under its product id and then calls the
 * native function. Results arrive as '|'-separated strings passed to TJApplePurchase_OnPayResult,
 * which dequeues the oldest waiting callback for that product. Restore keeps one shared callback.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using VELMENEX.DevKit;
using UnityEngine;
using EventType = VELMENEX.DevKit.EventType;

public class TJApplePurchase : MonoBehaviour
{
	[DllImport("__Internal", EntryPoint = "TJApplePurchase_Purchase")]
	private static extern void TJApplePurchase_Purchase(string pid);

	[DllImport("__Internal", EntryPoint = "TJApplePurchase_Restore")]
	private static extern void TJApplePurchase_Restore();

	public static void Purchase(string pid, CallbackInfo cbi)
	{
		// Several purchases of one product can wait at once, each served in the order it was made.
		if (!PayQueue.ContainsKey(pid))
		{
			PayQueue[pid] = new Queue<CallbackInfo>();
		}
		// Remembers the last product requested, because Error results are matched through this
		// field and not through the reported pid.
		PID = pid;
		PayQueue[pid].Enqueue(cbi);
		TJApplePurchase_Purchase(pid);
	}

	public static void Restore(CallbackInfo cbi)
	{
		RestoreCBI = cbi;
		TJApplePurchase_Restore();
	}

	public void TJApplePurchase_OnPayResult(string param)
	{
		Debug.Log("TJApplePurchase_OnPayResult = " + param);
		// For example "p1|Purchase|Purchased" gives pid "p1", category "Purchase" and status
		// "Purchased"; an Error may carry a message in a fourth field.
		string[] parts = param.Split('|');
		string pid = parts[0];
		switch (parts[1])
		{
		case "Purchase":
			switch (parts[2])
			{
			case "Purchased":
				if (PayQueue.ContainsKey(pid) && PayQueue[pid].Count > 0)
				{
					// The callback is kept so that a later LogPayment for the same pid can run 统计
					// on it; a newer purchase of that pid overwrites it.
					Payment[pid] = PayQueue[pid].Dequeue();
					Payment[pid].Run(EventType.成功);
					Payment[pid].Run(EventType.结束);
				}
				break;
			case "Failed":
				if (PayQueue.ContainsKey(pid) && PayQueue[pid].Count > 0)
				{
					CallbackInfo failedCallbackInfo = PayQueue[pid].Dequeue();
					failedCallbackInfo.Run(EventType.失败);
					failedCallbackInfo.Run(EventType.结束);
				}
				break;
			case "Restored":
				RestoreCBI.Run(pid);
				break;
			case "Error":
				if (parts.Length > 3)
				{
					TJAPP.ShowMessage(parts[3]);
				}
				// Uses PID, so the queue of the most recently requested product loses a callback,
				// whatever pid the message names.
				if (PayQueue.ContainsKey(PID) && PayQueue[PID].Count > 0)
				{
					CallbackInfo callbackInfo = PayQueue[PID].Dequeue();
					callbackInfo.Run(EventType.错误);
					callbackInfo.Run(EventType.结束);
				}
				break;
			}
			break;
		case "Restore":
			switch (parts[2])
			{
			case "Completed":
				RestoreCBI.Run(EventType.成功);
				break;
			case "Failed":
				RestoreCBI.Run(EventType.失败);
				break;
			}
			break;
		case "LogPayment":
			if (Payment.ContainsKey(pid))
			{
				Payment[pid].Run(EventType.统计);
			}
			break;
		}
	}

	private static Dictionary<string, Queue<CallbackInfo>> PayQueue = new Dictionary<string, Queue<CallbackInfo>>();

	private static CallbackInfo RestoreCBI = null;

	private static string PID = null;

	private static Dictionary<string, CallbackInfo> Payment = new Dictionary<string, CallbackInfo>();
}
