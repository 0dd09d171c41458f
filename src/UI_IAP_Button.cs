/*
 * Defines the shop's row components. UI_IAPButton shows a store Product's localized description
 * and price, picks gem decorations from an index, and starts a store purchase by product id.
 * UI_IAPItemButton prices an item in gems, survival tokens or coins, passes itself to the shop's
 * ShowConfirm on Purchase, and on confirmation checks the currency, adds the item to the inventory
 * and removes the cost. UI_IAPEquipmentItemButton changes only how Init fills the row, adding the
 * equipment's stats.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using TMPro;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class UI_IAPButton : MonoBehaviour
{
    public Image image;

    public GameObject[] gems2;
    public GameObject[] gems3;

    public Sprite[] bgImages;
    public GameObject bg;
    public Image bgImage;
    public Text price;

    public TextMeshProUGUI desc;
    public string product;

    private void Awake()
    {
        // Starts with all four gem decorations off, so any index without a case shows none.
        gems2[0].SetActive(false);
        gems2[1].SetActive(false);
        gems3[0].SetActive(false);
        gems3[1].SetActive(false);
    }

    /// <summary>
    /// The parameter product is the store Product, while the field product stores only the id
    /// string. Index 1 hides the main image and shows gems2, 2 shows gems2, 3 adds the highlight bg
    /// to gems2, and 4 shows gems2 and gems3.
    /// </summary>
    public void Init(Product product, string id, int index)
    {
        bg.SetActive(false);
        this.product = id;
        desc.text = product.metadata.localizedDescription;
        price.text = product.metadata.localizedPriceString;
        if (index == 1)
        {
            image.gameObject.SetActive(false);
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        }
        else if (index == 2)
        {
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        }
        else if (index == 3)
        {
            bg.SetActive(true);
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
        }
        else if (index == 4)
        {
            gems2[0].SetActive(true);
            gems2[1].SetActive(true);
            gems3[0].SetActive(true);
            gems3[1].SetActive(true);
        }
    }

    public void Purchase()
    {
        // Saves the game before passing the stored id to pppp.BuyProductID.
        GameController.instance.Save();
        GameController.instance.pppp.BuyProductID(product);
    }
}

/// <summary>
/// Equipment row: desc shows the item title instead of a quantity, the stat texts show the item's
/// bonuses, and title is left untouched.
/// </summary>
public class UI_IAPEquipmentItemButton : UI_IAPItemButton
{
    public TextMeshProUGUI hpText;
    public TextMeshProUGUI mpText;
    public TextMeshProUGUI staText;
    public TextMeshProUGUI atkText;
    public TextMeshProUGUI matkText;
    public TextMeshProUGUI defText;
    public TextMeshProUGUI spdText;

    public override void Init(ItemAsset item, int cost, int coinCost, int survivalCost, int quantity)
    {
        product = item;

        gemCost = cost;
        this.quantity = quantity;
        this.coinCost = coinCost;
        this.survivalCost = survivalCost;
        desc.text = item.Title;
        // Same price choice as the base class: any gem cost wins, then a survival-token cost, and
        // otherwise coins.
        if (cost > 0)
        {
            price.text = Definitions.GemPrice(gemCost);
            gemBuy = true;
            survivalBuy = false;
        }
        else if (survivalCost > 0)
        {
            price.text = Definitions.TokenString(survivalCost);
            survivalBuy = true;
            gemBuy = false;
        }
        else
        {
            price.text = Definitions.PriceString(coinCost);
            gemBuy = false;
            survivalBuy = false;
        }

        image.sprite = product.sprite;

        hpText.text = Definitions.HpStr(item.extraHP);
        mpText.text = Definitions.MpStr(item.extraMP);
        staText.text = Definitions.StaminaStr(item.extraStam);

        atkText.text = Definitions.AtkStr(item.MeleeAttack);
        // spdText is optional in the prefab; rows without it skip weapon speed.
        if (spdText != null)
            spdText.text = Definitions.SpdStr(item.WeaponSpeed);

        if (item.ammo != null)
        {
            matkText.text = Definitions.MAtkStr(item.ammo.MeleeAttack + item.extraMagicAtk);
        }
        else
        {
            matkText.text = Definitions.MAtkStr(item.extraMagicAtk);
        }

        defText.text = Definitions.DefStr(item.extraDef);
    }
}

/// <summary>
/// Base shop row. The cost and flag fields use the anti-cheat ObscuredInt and ObscuredBool types so
/// their values are kept obscured in memory.
/// </summary>
public class UI_IAPItemButton : MonoBehaviour
{
    public Image image;
    public GameObject bg;
    public TextMeshProUGUI price;
    public TextMeshProUGUI desc;
    public TextMeshProUGUI title;

    protected ItemAsset product;
    protected ObscuredInt gemCost;
    protected ObscuredInt quantity;
    protected ObscuredInt coinCost;
    protected ObscuredInt survivalCost;
    protected ObscuredBool gemBuy;
    protected ObscuredBool survivalBuy;

    /// <summary>
    /// Set during a gem purchase when the HUD gem text looks inconsistent, and checked at the end
    /// of that purchase.
    /// </summary>
    private bool wtf;
    /// <summary>
    /// Upper limit for the gem count shown in the HUD text.
    /// </summary>
    private int bound = 9999;

    public virtual void Init(ItemAsset item, int cost, int coinCost, int survivalCost, int quantity)
    {
        product = item;

        gemCost = cost;
        this.quantity = quantity;
        this.coinCost = coinCost;
        this.survivalCost = survivalCost;
        title.text = item.Title;
        // Example: quantity 5 shows "X 5".
        desc.text = "X " + quantity + "";
        // Example: cost 0, survivalCost 3 and coinCost 50 select tokens; the coin cost is stored
        // but ignored while survivalBuy is true.
        if (cost > 0)
        {
            price.text = Definitions.GemPrice(gemCost);
            gemBuy = true;
            survivalBuy = false;
        }
        else if (survivalCost > 0)
        {
            price.text = Definitions.TokenString(survivalCost);
            gemBuy = false;
            survivalBuy = true;
        }
        else
        {
            price.text = Definitions.PriceString(coinCost);
            gemBuy = false;
            survivalBuy = false;
        }

        image.sprite = product.sprite;
    }

    /// <summary>
    /// Selecting a row only fills and arms the confirm panel; ConfirmPurchase runs when the confirm
    /// button is clicked. bg is enabled after ShowConfirm because ShowConfirm first clears every
    /// row's bg.
    /// </summary>
    public void Purchase()
    {
        GameController.instance.sound.PlayClick();
        GameController.instance.hud.uiIap.ShowConfirm(product, ConfirmPurchase);
        bg.SetActive(true);
    }

    private void ConfirmPurchase()
    {
        if (gemBuy)
        {
            // The HUD gem text is read with int.Parse, which throws if the text is not a plain
            // integer. wtf ends up true if that count is above bound, is 0, or differs from
            // goods.Gems.
            wtf = int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) > bound;
            //buy with gems
            if (GameController.instance.goods.Gems >= gemCost)
            {
                if (int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) == 0)
                {
                    wtf = true;
                }

                if (int.Parse(GameController.instance.hud.uiGems.inGameGemCount.text) != GameController.instance.goods.Gems)
                {
                    wtf = true;
                }
                // Spent is called before the slot check, so it runs whatever the outcome, while
                // RemoveGems runs only after the item has been added.
                GameController.instance.goods.Spent(gemCost);
                bool slotsClear = false;
                // Items with an ammo lookup ask EmptySlotsOver(2) instead of 1, since the ammo is
                // added as a second entry.
                if (product.ammoLookup != null)
                {
                    slotsClear = GameController.instance.hud.inventory.EmptySlotsOver(2);
                }
                else
                {
                    slotsClear = GameController.instance.hud.inventory.EmptySlotsOver(1);
                }
                if (slotsClear)
                {
                    if (GameController.instance.hud.inventory.AddToInventory(product, quantity))
                    {
                        // Adds 100 of product.ammoLookup alongside the item.
                        GameController.instance.hud.inventory.AddToInventory(product.ammoLookup, 100);
                        GameController.instance.goods.RemoveGems(gemCost);
                        MyAnalytics.LogGemExchange(product.title, GameController.instance.goods.Gems);
                    }
                    else
                    {
                        GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                        GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                    }
                }
                else
                {
                    GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                }
                // ManWTF is called after the purchase attempt whether or not it succeeded.
                if (wtf)
                {
                    GameController.instance.goods.ManWTF();
                }
            }
            else
            {
                GameController.instance.hud.message.Show(Definitions.kNotEnoughtGems);
                GameController.instance.sound.PlayClick();
                // When the player is short of gems, the shop switches to the gems tab.
                GameController.instance.hud.uiIap.ShowGems();
            }
        }
        else if (survivalBuy)
        {
            //buy with tokens
            if (GameController.instance.hud.inventory.HaveItems(GameController.instance.survivalCurrency.id, this.survivalCost))
            {
                // The item is added before the tokens are removed, so a failed add leaves the
                // tokens untouched.
                if (GameController.instance.hud.inventory.AddToInventory(product, quantity) == true)
                {
                    GameController.instance.hud.inventory.RemoveItems(GameController.instance.survivalCurrency.id, this.survivalCost);
                    MyAnalytics.LogTokenBuy(product.title);
                }
                else
                {
                    GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                    GameController.instance.sound.PlaySfx(Sfx.combineSlot);
                }
            }
            else
            {
                GameController.instance.hud.message.Show(Definitions.kNotEnoughToken);
                GameController.instance.sound.PlayClick();
            }
        }
        else if (GameController.instance.hud.inventory.HaveItems(GameController.instance.coinCurrency.id, this.coinCost))
        {
            //buy with coins
            if (GameController.instance.hud.inventory.AddToInventory(product, quantity) == true)
            {
                // As with tokens, coins are removed only after the add has succeeded.
                GameController.instance.hud.inventory.RemoveItems(GameController.instance.coinCurrency.id, this.coinCost);
                MyAnalytics.LogCoinBuy(product.title);
            }
            else
            {
                GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
                GameController.instance.sound.PlaySfx(Sfx.combineSlot);
            }
        }
        else
        {
            // Reached when neither gems nor tokens price the item and the player lacks the coins.
            GameController.instance.hud.message.Show(Definitions.kNotEnoughtCoins);
            GameController.instance.sound.PlayClick();
        }
    }
}
