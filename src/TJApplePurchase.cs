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
		if (!PayQueue.ContainsKey(pid))
		{
			PayQueue[pid] = new Queue<CallbackInfo>();
		}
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
		string[] array = param.Split('|');
		string text = array[0];
		switch (array[1])
		{
		case "Purchase":
			switch (array[2])
			{
			case "Purchased":
				if (PayQueue.ContainsKey(text) && PayQueue[text].Count > 0)
				{
					Payment[text] = PayQueue[text].Dequeue();
					Payment[text].Run(EventType.成功);
					Payment[text].Run(EventType.结束);
				}
				break;
			case "Failed":
				if (PayQueue.ContainsKey(text) && PayQueue[text].Count > 0)
				{
					CallbackInfo callbackInfo2 = PayQueue[text].Dequeue();
					callbackInfo2.Run(EventType.失败);
					callbackInfo2.Run(EventType.结束);
				}
				break;
			case "Restored":
				RestoreCBI.Run(text);
				break;
			case "Error":
				if (array.Length > 3)
				{
					TJAPP.ShowMessage(array[3]);
				}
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
			switch (array[2])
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
			if (Payment.ContainsKey(text))
			{
				Payment[text].Run(EventType.统计);
			}
			break;
		}
	}

	private static Dictionary<string, Queue<CallbackInfo>> PayQueue = new Dictionary<string, Queue<CallbackInfo>>();

	private static CallbackInfo RestoreCBI = null;

	private static string PID = null;

	private static Dictionary<string, CallbackInfo> Payment = new Dictionary<string, CallbackInfo>();
}
