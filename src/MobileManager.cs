/*
 * On start it registers every EInAppProduct name with the Android store, subscribes to its connect
 * and purchase events and loads it with the key from CGlobals; off mobile it reports a failed
 * connection at once. A paid sku is parsed back to the enum, granted as InventoryManager bundles
 * or GameManager coins, and saved before PurchaseAction fires. A rated dialog likewise grants a
 * bundle and saves before RatePopupClosed fires.
 */
using System;
using UnityEngine;

/// <summary>
/// Connects the store, buys the in-app products and grants what they hold, and opens the rating
/// and sharing dialogs.
/// </summary>
public class MobileManager : BaseManager<MobileManager>
{
	public Action InitAction;
	public Action RatePopupClosed;
	/// <summary>
	/// Called with the paid flag after any grant and save, for unpaid results as well.
	/// </summary>
	public Action<bool> PurchaseAction;

	private bool m_init;

	/// <summary>
	/// Whether the store can be used.
	/// </summary>
	public bool Init
	{
		get { return m_init; }
	}

	public override void OnStart()
	{
		base.OnStart();

		// Without a store InitAction still fires, so loading does not wait for it.
		if (!CGlobals.IsMobile)
		{
			storeConnected(false);
			return;
		}

		foreach (EInAppProduct product in Enum.GetValues(typeof(EInAppProduct)))
		{
			AndroidInAppPurchaseManager.instance.addProduct(product.ToString());
		}
		AndroidInAppPurchaseManager.instance.OnStoreConnected += storeConnected;
		AndroidInAppPurchaseManager.instance.OnProductPurchased += productPurchased;
		AndroidInAppPurchaseManager.instance.loadStore(CGlobals.GetIAPK());
	}

	private void storeConnected(bool success)
	{
		m_init = success;
		if (InitAction != null)
		{
			InitAction();
		}
	}

	public void purchase(EInAppProduct product)
	{
		AndroidInAppPurchaseManager.instance.purchase(product.ToString());
	}

	private void productPurchased(string sku, bool paid)
	{
		if (paid)
		{
			// A sku that names no EInAppProduct member makes Enum.Parse throw before anything is
			// granted or saved.
			grant((EInAppProduct)Enum.Parse(typeof(EInAppProduct), sku));
			BaseManager<GameManager>.Instance.SaveGame();
		}

		if (PurchaseAction != null)
		{
			PurchaseAction(paid);
		}
	}

	private void grant(EInAppProduct product)
	{
		if (product == EInAppProduct.adfreepackage)
		{
			BaseManager<InventoryManager>.Instance.BuyBundle(CGlobals.BUNDLE_REMOVE_ADS);
			return;
		}

		// Starter packages get their bundle and then the coins below too; only the ad-free package
		// returns without coins.
		if (product == EInAppProduct.starterpackage_0 || product == EInAppProduct.starterpackage_1)
		{
			BaseManager<InventoryManager>.Instance.BuyBundle(CGlobals.BUNDLE_STARTERPACKAGE);
		}
		BaseManager<GameManager>.Instance.addCoins(InAppProductData.getCoins(product));
	}

	public void showRatePopup()
	{
		AndroidRateDialog.Show(CGlobals.BUNDLE_IDENTIFIER, ratePopupClosed);
	}

	private void ratePopupClosed(bool rated)
	{
		if (rated)
		{
			BaseManager<InventoryManager>.Instance.BuyBundle(CGlobals.BUNDLE_APP_RATED);
			BaseManager<GameManager>.Instance.SaveGame();
		}

		if (RatePopupClosed != null)
		{
			RatePopupClosed();
		}
	}

	public void shareTextWithImage(RenderTexture image)
	{
		AndroidShareDialog.Show("https://play.google.com/store/apps/details?id=" + CGlobals.BUNDLE_IDENTIFIER, image);
	}
}
