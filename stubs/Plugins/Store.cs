// Stand-in for the Google Play billing plug-in: it answers unpaid. Nothing is owned and every purchase ends
// not bought, unless a test itself calls GrantForTest (the game never does).
using System.Collections.Generic;
using UnityEngine;

public static class Store
{
	static HashSet<string> granted = new HashSet<string>();

	public static bool connected;

	public static void Connect()
	{
		connected = true;
		Debug.Log("Store: connected");
	}

	public static bool IsOwned(string productId)
	{
		return granted.Contains(productId);
	}

	public static string GetPrice(string productId)
	{
		return "$0.99";
	}

	public static void Purchase(string productId, System.Action<bool> callback)
	{
		bool bought = granted.Contains(productId);
		Debug.Log("Store: purchase " + productId + (bought ? " bought" : " not bought"));
		callback(bought);
	}

	public static void GrantForTest(string productId)
	{
		granted.Add(productId);
	}

	public static void Reset()
	{
		granted.Clear();
		connected = false;
	}
}
