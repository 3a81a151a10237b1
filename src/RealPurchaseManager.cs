/*
 * Sells gem packs through AndroidInAppPurchaseManager and grants the gems once a purchase is
 * consumed. InitializeStore registers the SKUs and loads the store. A successful billing setup
 * triggers a product-details fetch, and a successful fetch sets _isInited and calls MainScreen. A
 * purchase then flows through PurchaseProduct, OnProductPurchased (which consumes the SKU) and
 * OnProductConsumed, which grants the gems and sends the price to MainScreen's cloud record.
 * Failed results with a response code other than 1 raise dErrorTransaction.
 */
using UnityEngine;

public class RealPurchaseManager : MonoBehaviour {
	/// <summary>
	/// Raised with no arguments, so listeners cannot tell whether a purchase or a consume failed.
	/// </summary>
	public delegate void OnErrorTransaction();
	public event OnErrorTransaction dErrorTransaction;

	public AudioClip rewardSFX;

	/// <summary>
	/// Set in Awake. The first instance to wake keeps it and later ones destroy their own
	/// GameObject, so Instance is null until that first Awake.
	/// </summary>
	protected static RealPurchaseManager instance = null;

	/// <summary>
	/// Reset by InitializeStore and set to true only when product details load successfully.
	/// </summary>
	protected bool _isInited = false;

	public static RealPurchaseManager Instance {
		get {
			return instance;
		}
	}

	void Awake()
	{
		if (instance != null && instance != this) {
			Destroy(this.gameObject);
			return;
		} else {
			instance = this;
		}
	}

	void OnDisable()
	{
		// Removing a handler that was never added does nothing, so all four removals are harmless
		// whatever stage startup reached.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
		AndroidInAppPurchaseManager.ActionProductPurchased -= OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed -= OnProductConsumed;
	}

	public void InitializeStore() {
		_isInited = false;
		
		AndroidInAppPurchaseManager.ActionBillingSetupFinished += OnBillingConnected;
		// SKUs are registered before LoadStore so the store knows them when it loads.
		AndroidInAppPurchaseManager.instance.AddProduct("b_10_gem");
		AndroidInAppPurchaseManager.instance.AddProduct("b_30_gem");
		AndroidInAppPurchaseManager.instance.AddProduct("b_50_gem");
		AndroidInAppPurchaseManager.instance.AddProduct("b_110_gem");
		AndroidInAppPurchaseManager.instance.AddProduct("b_150_gem");
		AndroidInAppPurchaseManager.instance.AddProduct("b_250_gem");
		AndroidInAppPurchaseManager.instance.AddProduct("25_gem_for_first_buyer_promo");
		AndroidInAppPurchaseManager.instance.AddProduct("promo_for_5_times_loyal_buyer");
		AndroidInAppPurchaseManager.instance.AddProduct("golden_buyer_promo");
		
		// These two handlers stay attached until OnDisable, while the setup and details handlers
		// remove themselves after firing once.
		AndroidInAppPurchaseManager.ActionProductPurchased += OnProductPurchased;
		AndroidInAppPurchaseManager.ActionProductConsumed += OnProductConsumed;
		AndroidInAppPurchaseManager.instance.LoadStore();
	}
	
	public void PurchaseProduct(string productSKU) {
		// Returns at once; the outcome arrives later in OnProductPurchased.
		AndroidInAppPurchaseManager.instance.Purchase (productSKU);
	}
	
	/*
	 * 
	 *  Billing event handlers
	 * 
	 */
	protected void OnBillingConnected(BillingResult result) {
		
		// Detaches first, so any later setup event does not run this handler again.
		AndroidInAppPurchaseManager.ActionBillingSetupFinished -= OnBillingConnected;
		if(result.isSuccess) {
			AndroidInAppPurchaseManager.instance.RetrieveProducDetails();
			AndroidInAppPurchaseManager.ActionRetrieveProducsFinished += OnRetriveProductsFinised;
		} else {
		}
		
	}
	
	protected void OnRetriveProductsFinised(BillingResult result) {
		
		AndroidInAppPurchaseManager.ActionRetrieveProducsFinished -= OnRetriveProductsFinised;
		
		if(result.isSuccess) {
			_isInited = true;
			checkedProduct = 0;
			ConsumeInventory ();
			MainScreen.Instance.finishInitStore();
		} else {
		}
	}

	/// <summary>
	/// Selects which gem pack ConsumeInventory checks: values 1 to 6 map to the six b_ SKUs in
	/// listed order, and any other value matches nothing.
	/// </summary>
	protected int checkedProduct = 0;
	protected void ConsumeInventory() {
		for (int i = 0; i < 7; i++) {
			switch(checkedProduct) {
			case 1:
				if(AndroidInAppPurchaseManager.instance.Inventory.IsProductPurchased("b_10_gem")) {
					AndroidInAppPurchaseManager.instance.Consume("b_10_gem");
				}
				break;
			case 2:
				if(AndroidInAppPurchaseManager.instance.Inventory.IsProductPurchased("b_30_gem")) {
					AndroidInAppPurchaseManager.instance.Consume("b_30_gem");
				}
				break;
			case 3:
				if(AndroidInAppPurchaseManager.instance.Inventory.IsProductPurchased("b_50_gem")) {
					AndroidInAppPurchaseManager.instance.Consume("b_50_gem");
				}
				break;
			case 4:
				if(AndroidInAppPurchaseManager.instance.Inventory.IsProductPurchased("b_110_gem")) {
					AndroidInAppPurchaseManager.instance.Consume("b_110_gem");
				}
				break;
			case 5:
				if(AndroidInAppPurchaseManager.instance.Inventory.IsProductPurchased("b_150_gem")) {
					AndroidInAppPurchaseManager.instance.Consume("b_150_gem");
				}
				break;
			case 6:
				if(AndroidInAppPurchaseManager.instance.Inventory.IsProductPurchased("b_250_gem")) {
					AndroidInAppPurchaseManager.instance.Consume("b_250_gem");
				}
				break;
			default:
				break;
			}
		}
	}
	
	protected void OnProductPurchased(BillingResult result) {
		
		// Success does not reward yet; the gems come only after the consume completes.
		if(result.isSuccess) {
			OnProcessingPurchasedProduct(result.purchase);
		} else {
			if(result.response != 1) {
				if(dErrorTransaction != null) {
					dErrorTransaction();
				}
			}
		}
	}
	
	protected void OnProductConsumed(BillingResult result) {
		if(result.isSuccess) {
			OnProcessingConsumeProduct(result.purchase);
		} else {
			if(result.response != 1) {
				if(dErrorTransaction != null) {
					dErrorTransaction();
				}
			}
		}
	}
	
	/// <summary>
	/// Grants the consumed product, moves checkedProduct on by one and checks the next pack.
	/// </summary>
	protected void OnInventoryConsumed(BillingResult result) {
		if(result.isSuccess) {
			OnProcessingConsumeProduct(result.purchase);
			checkedProduct++;
			ConsumeInventory ();
		} else {
			if(result.response != 1) {
				if(dErrorTransaction != null) {
					dErrorTransaction();
				}
			}
		}
	}
	
	protected void OnProcessingPurchasedProduct(GooglePurchaseTemplate purchase) {
		// The consume result comes back through OnProductConsumed, which grants the gems.
		AndroidInAppPurchaseManager.instance.Consume(purchase.SKU);
	}
	
	protected void OnProcessingConsumeProduct(GooglePurchaseTemplate purchase) {
		int id = 0;
		int totalGem = 0;
		// Maps a SKU to its gem count and reward type. For example, "b_30_gem" gives 35 gems with
		// type 8. An unlisted SKU leaves both values at 0, so the reward flow and the cloud record
		// still run with 0 gems.
		switch(purchase.SKU) {
		case "b_10_gem":
			totalGem = 10;
			id = 7;
			break;
		case "b_30_gem":
			totalGem = 35;
			id = 8;
			break;
		case "b_50_gem":
			totalGem = 60;
			id = 9;
			break;
		case "b_110_gem":
			totalGem = 150;
			id = 10;
			break;
		case "b_150_gem":
			totalGem = 220;
			id = 11;
			break;
		case "b_250_gem":
			totalGem = 380;
			id = 12;
			break;
		case "25_gem_for_first_buyer_promo":
			totalGem = 50;
			id = 35;
			break;
		case "promo_for_5_times_loyal_buyer":
			totalGem = 75;
			id = 36;
			break;
		case "golden_buyer_promo":
			totalGem = 150;
			id = 37;
			break;
		}
		
		// Price and currency come from the store's product listing for this SKU, not from the
		// purchase record.
		GoogleProductTemplate p = AndroidInAppPurchaseManager.instance.Inventory.GetProductDetails(purchase.SKU);
		string isoCurrencyCode = p.PriceCurrencyCode;
		float valuePrice = p.Price;
		
		SetReward (totalGem, id);
		MainScreen.Instance.InsertTransactionToCloud (purchase.SKU, valuePrice, isoCurrencyCode);
	}

	/// <summary>
	/// The type argument is only passed on to RewardPopup. For 35 gems the popup text reads "You
	/// got 35 gems".
	/// </summary>
	protected void SetReward(int totalGem, int type) {

		SFXObject.Instance.PlaySoundFX (rewardSFX);

		PlayerData.ReceiveGem (totalGem);
		
		MainScreen.Instance.GoToMessageReward();
		RewardPopup.Instance.SetComment ("You got " + totalGem + " gems", type);
	}
}
