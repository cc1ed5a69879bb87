using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Purchases go through the store; the flags only ever come from what the store reports.
/// </summary>
public class IapManager : Singleton<IapManager>
{
	public const string REMOVE_ADS_ID = "remove_ads";
	public const string EIGHTIES_ID = "eighties_pack";

	[HideInInspector]
	public bool removeAds;
	[HideInInspector]
	public bool iapEightiesOwned;

	public GameObject purchaseInfoRoot;
	public Text starterCostText;

	/// <summary>
	/// Purchases are restored here, before AdManager.Start decides whether to start ads.
	/// </summary>
	private void Awake()
	{
		CheckStoreConnection();
		removeAds = Store.IsOwned(REMOVE_ADS_ID);
		iapEightiesOwned = Store.IsOwned(EIGHTIES_ID);
	}

	public void CheckStoreConnection()
	{
		if (!Store.connected)
			Store.Connect();
	}

	public void SetStarterCostString()
	{
		starterCostText.text = Store.GetPrice(EIGHTIES_ID);
	}

	/// <summary>
	/// The starter offer's buy button.
	/// </summary>
	public void BuyEighties()
	{
		CheckStoreConnection();
		Store.Purchase(EIGHTIES_ID, EightiesPurchaseComplete);
	}

	private void EightiesPurchaseComplete(bool bought)
	{
		if (!bought)
			return;
		iapEightiesOwned = true;
		Singleton<SceneManager>.Instance.HideStarterOffer();
		Singleton<SceneManager>.Instance.ShowGearMenu();
	}

	/// <summary>
	/// The remove-ads dialogue waits for RemoveAdsComplete, so it is called whatever the result.
	/// </summary>
	public void MakePurchase()
	{
		CheckStoreConnection();
		Store.Purchase(REMOVE_ADS_ID, RemoveAdsPurchased);
	}

	void RemoveAdsPurchased(bool bought)
	{
		if (bought)
			removeAds = true;
		Singleton<CharacterEventManager>.Instance.RemoveAdsComplete(bought);
	}
}
