// Stand-in for the Android plug-in's Google Play billing: a billing service, so nothing is paid
// here. It connects, knows each product the game asks for (the store's title, starting with the
// coin count, and price), and answers every purchase unpaid unless a test's own call sets
// paysPurchases.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleProductTemplate
{
	public string title;
	public string price;
}

public class AndroidInventory
{
	internal readonly Dictionary<string, GoogleProductTemplate> m_products = new Dictionary<string, GoogleProductTemplate>();

	public GoogleProductTemplate GetProductDetails(string sku)
	{
		GoogleProductTemplate product;
		return m_products.TryGetValue(sku, out product) ? product : null;
	}
}

public class AndroidInAppPurchaseManager : SA_Singleton<AndroidInAppPurchaseManager>
{
	private static readonly Dictionary<string, string[]> s_store = new Dictionary<string, string[]>
	{
		{ "coinpackage_0", new[] { "500 Coins", "$ 0.99" } },
		{ "coinpackage_1", new[] { "1200 Coins", "$ 1.99" } },
		{ "coinpackage_2", new[] { "3500 Coins", "$ 4.99" } },
		{ "coinpackage_3", new[] { "8000 Coins", "$ 9.99" } },
		{ "coinpackage_4", new[] { "18000 Coins", "$ 19.99" } },
		{ "coinpackage_5", new[] { "50000 Coins", "$ 49.99" } },
		{ "starterpackage_0", new[] { "1000 Coins Starter Package", "$ 0.99" } },
		{ "starterpackage_1", new[] { "5000 Coins Starter Package", "$ 2.99" } },
		{ "adfreepackage", new[] { "0 Coins, no ads", "$ 1.99" } },
	};

	private readonly List<string> m_requested = new List<string>();

	public readonly AndroidInventory inventory = new AndroidInventory();

	/// <summary>Only a test sets this, to have the next purchases paid.</summary>
	public bool paysPurchases;

	public Action<bool> OnStoreConnected;
	public Action<string, bool> OnProductPurchased;

	public void addProduct(string sku)
	{
		m_requested.Add(sku);
	}

	/// <summary>Connects at once and loads the details of the products asked for.</summary>
	public void loadStore(string publicKey)
	{
		foreach (string sku in m_requested)
		{
			string[] details;
			if (s_store.TryGetValue(sku, out details))
				inventory.m_products[sku] = new GoogleProductTemplate { title = details[0], price = details[1] };
		}
		Debug.Log("Billing: connected, " + inventory.m_products.Count + " products");
		if (OnStoreConnected != null)
			OnStoreConnected(true);
	}

	public void purchase(string sku)
	{
		bool paid = paysPurchases && inventory.GetProductDetails(sku) != null;
		Debug.Log("Billing: purchase of " + sku + (paid ? " paid" : " not paid"));
		if (OnProductPurchased != null)
			OnProductPurchased(sku, paid);
	}
}
