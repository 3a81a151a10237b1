// Stand-in for the Android Native plugin's in-app billing (Google Play): sets up, lists the products with their prices,
// and answers every purchase unpaid, as no payment can be made here. Answers come on a later frame, as the plugin's do.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidInAppPurchaseManager : MonoBehaviour {
	public static event Action<BillingResult> ActionBillingSetupFinished;
	public static event Action<BillingResult> ActionRetrieveProducsFinished;
	public static event Action<BillingResult> ActionProductPurchased;
	public static event Action<BillingResult> ActionProductConsumed;

	// Set by a test's own call only: purchases are paid.
	public static bool paid = false;

	static readonly Dictionary<string, float> prices = new Dictionary<string, float> {
		{ "b_10_gem", 0.97f }, { "b_30_gem", 2.91f }, { "b_50_gem", 4.85f }, { "b_110_gem", 10.67f }, { "b_150_gem", 14.55f }, { "b_250_gem", 24.25f },
		{ "25_gem_for_first_buyer_promo", 0.97f }, { "promo_for_5_times_loyal_buyer", 0.97f }, { "golden_buyer_promo", 1.94f },
	};

	static AndroidInAppPurchaseManager _instance;
	public static AndroidInAppPurchaseManager instance {
		get {
			if (_instance == null) {
				GameObject go = new GameObject("AndroidInAppPurchaseManager");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<AndroidInAppPurchaseManager>();
			}
			return _instance;
		}
	}

	public AndroidInventory Inventory = new AndroidInventory();
	List<string> skus = new List<string>();
	Queue<Action> answers = new Queue<Action>();

	public void AddProduct(string SKU) {
		if (!skus.Contains(SKU))
			skus.Add(SKU);
	}

	public void LoadStore() {
		answers.Enqueue(() => { if (ActionBillingSetupFinished != null) ActionBillingSetupFinished(new BillingResult(0, "Setup successful.", null)); });
	}

	public void RetrieveProducDetails() {
		foreach (string sku in skus) {
			// Price and currency code come from the fixed table above rather than from the store.
			Inventory.products[sku] = new GoogleProductTemplate { SKU = sku, Price = prices[sku], PriceCurrencyCode = "USD" };
			Debug.Log("Billing: " + sku + " " + prices[sku] + " USD");
		}
		answers.Enqueue(() => { if (ActionRetrieveProducsFinished != null) ActionRetrieveProducsFinished(new BillingResult(0, "Inventory refresh done.", null)); });
	}

	public void Purchase(string SKU) {
		BillingResult result;
		if (paid) {
			GooglePurchaseTemplate purchase = new GooglePurchaseTemplate { SKU = SKU };
			Inventory.purchases[SKU] = purchase;
			result = new BillingResult(0, "Purchase successful.", purchase);
		} else {
			result = new BillingResult(6, "Purchase not paid: no billing service.", null);
		}
		Debug.Log("Billing: purchase " + SKU + ": " + result.message);
		answers.Enqueue(() => { if (ActionProductPurchased != null) ActionProductPurchased(result); });
	}

	public void Consume(string SKU) {
		BillingResult result;
		GooglePurchaseTemplate purchase;
		if (Inventory.purchases.TryGetValue(SKU, out purchase)) {
			Inventory.purchases.Remove(SKU);
			result = new BillingResult(0, "Consume successful.", purchase);
		} else {
			result = new BillingResult(8, "Item not owned.", null);
		}
		answers.Enqueue(() => { if (ActionProductConsumed != null) ActionProductConsumed(result); });
	}

	void Update() {
		for (int n = answers.Count; n > 0; n--)
			answers.Dequeue()();
	}
}

public class AndroidInventory {
	public Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
	public Dictionary<string, GooglePurchaseTemplate> purchases = new Dictionary<string, GooglePurchaseTemplate>();

	public bool IsProductPurchased(string SKU) {
		return purchases.ContainsKey(SKU);
	}

	public GoogleProductTemplate GetProductDetails(string SKU) {
		GoogleProductTemplate product;
		products.TryGetValue(SKU, out product);
		return product;
	}
}

public class BillingResult {
	public int response;
	public string message;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int response, string message, GooglePurchaseTemplate purchase) {
		this.response = response;
		this.message = message;
		this.purchase = purchase;
	}

	public bool isSuccess {
		get { return response == 0; }
	}
}

public class GooglePurchaseTemplate {
	public string SKU;
}

public class GoogleProductTemplate {
	public string SKU;
	public float Price;
	public string PriceCurrencyCode;
}
