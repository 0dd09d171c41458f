/*
 * Covers the gem store and the in-game shop. It checks the five gem packs with their art and two
 * promos, store-side failures, tab switching in the shop, and buying items with gems, tokens or
 * coins. It also checks the refusals for too few gems, tokens or coins or a full inventory, and
 * what happens when a player holds too many gems.
 */
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Enumerable.Range(10, 8) yields ids 10 through 17, so this makes eight adds of one item each,
	/// enough to fill the inventory for the "full" check below.
	/// </summary>
	static readonly string[] fill = Enumerable.Range(10, 8).Select(id => "UI_Inventory.AddToInventory " + id + " 1").ToArray();

	[Fact]
	public void TheStoreShowsFiveGemPacksWithTheirArtAndTwoPromos()
	{
		// Only buttons #1 to #5 exist, so asking for #6 is expected to throw. The pack art
		// alternates between image, gems2, gems3 and bg from button to button, and the two promos
		// show 150 and 650 gems with empty prices.
		Host.Check("UI_IAP.Show", "UI_IAPButton#1.product = gg_2000", "UI_IAPButton#1.image.gameObject.activeSelf = True", "UI_IAPButton#1.gems2[0].activeSelf = False",
			"UI_IAPButton#2.image.gameObject.activeSelf = False", "UI_IAPButton#2.gems2[1].activeSelf = True", "UI_IAPButton#3.image.gameObject.activeSelf = True",
			"UI_IAPButton#3.gems2[0].activeSelf = True", "UI_IAPButton#3.bg.activeSelf = False", "UI_IAPButton#4.bg.activeSelf = True", "UI_IAPButton#4.gems3[0].activeSelf = False",
			"UI_IAPButton#5.gems3[1].activeSelf = True", "UI_IAPButton#5.bg.activeSelf = False", "UI_IAPButton#5.product = gg_500000", "UI_IAPButton#6.product",
			"! Exception: ArgumentException: no live UI_IAPButton#6", "HudController.salePromo.gems = 150, 650", "HudController.salePromo.prices = , ", "HudController.salePromo.products = gg_promo, gg_holiday");
	}

	[Fact]
	public void AGemPackIsDeclinedByTheStoreAndAddsNoGems()
	{
		// The declined pack leaves gems at 0. An unknown product id is refused before any purchase
		// starts, and restoring purchases is reported as unsupported on LinuxPlayer.
		Host.Check("UI_IAP.Show", "UI_IAPButton#3.Purchase", "! Analytics Purchase Purchase=Purchasing product asychronously: 'gg_50000'",
			"! Analytics IAP IAP=OnPurchaseFailed gg_50000 FailReason: PaymentDeclined", "GoodsController.Gems = 0", "PPPP.BuyProductID gg_unknown",
			"! Analytics IAP IAP=BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", "PPPP.RestorePurchases",
			"! Analytics IAP IAP=RestorePurchases FAIL. Not supported on this platform. Current = LinuxPlayer");
	}

	[Fact]
	public void TheShopScreenOpensClosesAndSwitchesTabs()
	{
		// A second Show toggles the container closed. Opening the helm tab shows a confirm with HP
		// +0, an empty title and a disabled button. GemsOnly hides the shield button, and Hide
		// puts the gems panel back and shows the shield button again.
		Host.Check("UI_IAP.Show", "! Analytics Click Click=ShowIAP", "UI_IAP.mainContainer.activeSelf = True", "UI_IAP.Show", "UI_IAP.mainContainer.activeSelf = False", "UI_IAP.Show",
			"UI_IAP.ShowItems", "UI_IAPItemButton.Purchase", "UI_IAP.gemsPanel.activeSelf = False", "UI_IAP.itemsPanel.activeSelf = True", "UI_IAP.confirmPanel.activeSelf = True",
			"UI_IAP.confirmStats_Hp.text = HP +20", "UI_IAP.confirmButton.interactable = True", "UI_IAP.ShowHelm", "! Analytics Click Click=ShowIAPHelmItems", "UI_IAP.itemsPanel.activeSelf = False",
			"UI_IAP.helmPanel.activeSelf = True", "UI_IAP.confirmPanel.activeSelf = True", "UI_IAP.confirmStats_Hp.text = HP +0", "UI_IAP.confirmTitle.text = ", "UI_IAP.confirmButton.interactable = False",
			"UI_IAP.GemsOnly", "UI_IAP.gemButton.activeSelf = True", "UI_IAP.shieldButton.activeSelf = False", "UI_IAP.Hide", "UI_IAP.mainContainer.activeSelf = False",
			"UI_IAP.gemsPanel.activeSelf = True", "UI_IAP.helmPanel.activeSelf = False", "UI_IAP.shieldButton.activeSelf = True");
	}

	[Fact]
	public void AnItemIsBoughtWithGemsTogetherWithItsAmmo()
	{
		// Starting from 100 gems, the bow takes 40 and leaves 60, and it brings item 11 plus 100
		// of item 12 as ammo. Choosing button #1 clears #2's highlight, and this purchase leaves
		// the player unflagged.
		Host.Check("GoodsController.AddGem 100", "UI_IAP.Show", "UI_IAP.ShowCards", "UI_IAPEquipmentItemButton#2.Purchase", "UI_IAP.confirmTitle.text = Bow", "UI_IAP.confirmDesc.text = Shoots arrows.",
			"UI_IAP.confirmStats_Dmg.text = Atk +0", "UI_IAP.confirmStats_MATk.text = M.Atk +4", "UI_IAPEquipmentItemButton#2.bg.activeSelf = True", "UI_IAPEquipmentItemButton#1.Purchase",
			"UI_IAPEquipmentItemButton#2.bg.activeSelf = False", "UI_IAPEquipmentItemButton#2.Purchase", "UI_IAP.confirmButton.onClick.Invoke", "! Analytics GemUse GemsLeft=60, Item=Bow",
			"UI_Inventory.items = [11, 1], [12, 100]", "GoodsController.Gems = 60", "HudController.uiGems.inGameGemCount.text = 60", "GameController.Hacker = False");
	}

	[Fact]
	public void GemPurchasesStopShortWithoutGemsOrRoomAndTooManyGemsAreTakenAway()
	{
		// The same three steps are reused to attempt a potion purchase under three conditions.
		string[] buyPotion = { "UI_IAP.ShowItems", "UI_IAPItemButton#1.Purchase", "UI_IAP.confirmButton.onClick.Invoke" };
		// With 0 gems the buy stops and opens the gems panel. With 20 gems but all eight slots
		// filled, it stops and keeps the 20. After removing item 17 and adding 9990, gems are
		// 10010 and the buy leaves 10005. The inventory then shows [17, 3], yet gems read back as
		// 0 and the player is flagged.
		Host.Check(new[] { "UI_IAP.Show" }.Concat(buyPotion).Concat(new[] { "HudController.message.text = Not enough gems.", "UI_IAP.gemsPanel.activeSelf = True", "GoodsController.AddGem 20" })
			.Concat(fill).Concat(buyPotion).Concat(new[] { "HudController.message.text = Your inventory is full.", "GoodsController.Gems = 20", "UI_Inventory.RemoveItems 17 1", "GoodsController.AddGem 9990" })
			.Concat(buyPotion).Concat(new[] { "! Analytics GemUse GemsLeft=10005, Item=Potion", "UI_Inventory.items = [10, 1], [11, 1], [12, 1], [13, 1], [14, 1], [15, 1], [16, 1], [17, 3]",
				"GoodsController.Gems = 0", "GameController.Hacker = True" }).ToArray());
	}

	[Fact]
	public void ItemsAreBoughtWithTokensOrCoinsOnlyWhenThereAreEnough()
	{
		// The stone is paid for in tokens and the helm in coins; each list opens its tab, picks
		// the button and confirms.
		string[] buyStone = { "UI_IAP.ShowItems", "UI_IAPItemButton#3.Purchase", "UI_IAP.confirmButton.onClick.Invoke" };
		string[] buyHelm = { "UI_IAP.ShowHelm", "UI_IAPEquipmentItemButton.Purchase", "UI_IAP.confirmButton.onClick.Invoke" };
		// Both buys fail on an empty inventory. After adding 4 of item 2 and 150 of item 1, they
		// go through and leave [2, 1] and [1, 50]. This means 3 of item 2 and 100 of item 1 were
		// spent, and [19, 5] and [13, 1] are the two bought entries.
		Host.Check(new[] { "UI_IAP.Show" }.Concat(buyStone).Concat(new[] { "HudController.message.text = Not enough tokens." }).Concat(buyHelm)
			.Concat(new[] { "HudController.message.text = Not enough coins.", "UI_Inventory.AddToInventory 2 4", "UI_Inventory.AddToInventory 1 150" }).Concat(buyStone)
			.Concat(new[] { "! Analytics TokenBuy Item=Stone" }).Concat(buyHelm).Concat(new[] { "! Analytics CoinBuy Item=Helm", "UI_Inventory.items = [2, 1], [1, 50], [19, 5], [13, 1]" }).ToArray());
	}
}
