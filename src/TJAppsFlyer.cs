/*
 * Starts an attribution SDK on iOS or Android and forwards purchase events and a user id to it. On
 * Android, Awake creates the Java bridge object in AJO before any call uses it. Start waits one
 * second, starts the SDK with appKey and TJAPP.AppId, and then sets the customer user id. Other
 * platforms fall through every switch and nothing is sent.
 */
using System.Collections;
using System.Runtime.InteropServices;
using UnityEngine;

public class TJAppsFlyer : MonoBehaviour
{
	public string appKey;

	private static AndroidJavaObject AJO = null;

	[DllImport("__Internal", EntryPoint = "TJAppsFlyer_Init")]
	private static extern void TJAppsFlyer_Init(string appkey, string appid);

	[DllImport("__Internal", EntryPoint = "TJAppsFlyer_EventPurchase")]
	private static extern void TJAppsFlyer_EventPurchase(string pid, float price);

	private void Awake()
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AJO = new AndroidJavaObject("com.tj.sdk.TJAppsFlyer");
		}
	}

	private IEnumerator Start()
	{
		yield return new WaitForSeconds(1f);
		Debug.Log("TJAppsFlyer26");
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			TJAppsFlyer_Init(appKey, TJAPP.AppId);
			break;
		case RuntimePlatform.Android:
			Debug.Log("TJAppsFlyer31");
			AJO.Call("Init", appKey, TJAPP.AppId);
			Debug.Log("TJAppsFlyer33");
			break;
		}
		// Runs only after initialization; SetCustomerUserId acts on Android only.
		SetCustomerUserId(TJGA.HolaOpenId);
	}

	public static void PurchaseEvent(string pid, float price)
	{
		switch (Application.platform)
		{
		case RuntimePlatform.IPhonePlayer:
			TJAppsFlyer_EventPurchase(pid, price);
			break;
		case RuntimePlatform.Android:
			// AJO exists only on Android, and only this branch uses it.
			AJO.Call("PurchaseEvent", pid, price);
			break;
		}
	}

	public static void SetCustomerUserId(string userId)
	{
		if (Application.platform == RuntimePlatform.Android)
		{
			AJO.Call("SetCustomerUserId", userId);
		}
	}
}
