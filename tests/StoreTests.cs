/*
 * Tests gem purchases through the main screen's shop and the one-gem video reward after a battle.
 * Each test gets its own ShamanService from ServiceTests.StartService. Dispose stops that service
 * and clears the static paid flag, so the next test starts unpaid. BuySmallPileOfGem registers a
 * user with the service and loads the main screen before buying. The paid flag decides the
 * outcome: unpaid shows a failure message with no gems and no transaction, while paid adds 10 gems
 * and records one transaction.
 */
using System;
using System.Threading;
using Common;
using Newtonsoft.Json.Linq;
using RenleLia;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// Gem purchases through RealPurchaseManager and the billing stand-in; the video reward through AdsHelper.
public class StoreTests : IDisposable
{
	/// <summary>
	/// The initializer runs once per test instance, before the constructor body.
	/// </summary>
	ShamanService service = ServiceTests.StartService();

	public StoreTests()
	{
		Engine.Reset();
		Scenes.Register();
		PlayerData.Reset();
		new GameObject("SFXObject").AddComponent<SFXObject>();
	}

	public void Dispose()
	{
		AndroidInAppPurchaseManager.paid = false;
		service.Stop();
	}

	void RunUntil(Func<bool> done)
	{
		// Runs at most 500 frames of 0.02 seconds. If the condition never holds it returns
		// quietly, and the asserts that follow fail instead.
		for (int i = 0; i < 500 && !done(); i++) { Engine.Frame(0.02f); Thread.Sleep(5); }
	}

	// signed in, on the main screen with the store set up; then buys the 'Small Pile Of Gem' as the shop's button and the confirm popup do
	void BuySmallPileOfGem()
	{
		JObject user = (JObject)service.Answer("SignUpNewUser", new JObject { { "username", "buyer" } });
		App.GetInstance().curUser = new UserDataInput { UserDataId = (int)user["UserDataId"], username = "buyer" };
		App.GetInstance().isOffline = false;
		new GameObject("BGMMusic").AddComponent<BGMMusic>();
		new GameObject("ShamanServiceConnector").AddComponent<ShamanServiceConnector>();
		new GameObject("CacheObject").AddComponent<CacheObject>();
		SceneManager.LoadScene("MainScreen");
		// The shop is used only after both waits: product details for b_10_gem exist and the
		// loading popup has closed.
		RunUntil(() => AndroidInAppPurchaseManager.instance.Inventory.GetProductDetails("b_10_gem") != null);
		RunUntil(() => !MainScreen.Instance.popupLoading.activeSelf);

		MainScreen.Instance.GoToShopGem();
		MainScreen.Instance.shopGemWindow.GetComponent<ShopGemScreen>().buttonShopListener(7);
		Assert.Equal("0.97", ConfirmPayPopup.Instance.sellPrice.text);
		ConfirmPayPopup.Instance.confirmButtonListener();
	}

	[Fact]
	public void UnpaidPurchase_FailureMessageNoGems()
	{
		int gems = PlayerData.stat_gem;
		BuySmallPileOfGem();
		Text message = MainScreen.Instance.popupMessage.GetComponent<MessagePopup>().commentText;
		// The message arrives over later frames, so the test waits for its prefix before comparing
		// the full text.
		RunUntil(() => message.text != null && message.text.StartsWith("Transaction failed"));

		Assert.Equal("Transaction failed. Please check your connection and try again.", message.text);
		Assert.Equal(gems, PlayerData.stat_gem);
		Assert.Empty(service.transactions);
	}

	[Fact]
	public void PaidPurchase_GemsAddedTransactionRecorded()
	{
		AndroidInAppPurchaseManager.paid = true;
		int gems = PlayerData.stat_gem;
		BuySmallPileOfGem();
		RunUntil(() => service.transactions.Count > 0);

		Assert.Equal(gems + 10, PlayerData.stat_gem);
		Assert.Equal("You got 10 gems", RewardPopup.Instance.commentText.text);
		JObject transaction = Assert.Single(service.transactions);
		Assert.Equal("b_10_gem", (string)transaction["itemType"]);
		// The recorded price is the same 0.97 that the confirm popup showed, in USD.
		Assert.Equal(0.97m, (decimal)transaction["price"]);
		Assert.Equal("USD", (string)transaction["priceType"]);
	}

	[Fact]
	public void VideoOfferAfterBattle_GivesOneGem()
	{
		int gems = PlayerData.stat_gem;
		BattleScreen battle = new GameObject("BattleScreen").AddComponent<BattleScreen>();
		// With getTicket set, CheckGoToMainScreen opens the video offer.
		StageData.getTicket = true;
		battle.CheckGoToMainScreen();
		VideoFreeGemPopup offer = battle.popupVideoFreeGem.GetComponent<VideoFreeGemPopup>();
		Assert.True(offer.gameObject.activeSelf);

		// The reward is given within this call, with no frames run, so the gem count can be
		// checked right away.
		offer.ButtonYesListener();

		Assert.Equal(gems + 1, PlayerData.stat_gem);
		Assert.Equal("You Got 1 Gem", battle.popupMessageReward.GetComponent<RewardPopup>().commentText.text);
	}
}
