/*
 * Drives the shop window. Start builds one UI_IAPItemButton row per entry of five IAPItemAssetList
 * assets, and InitIAP adds a UI_IAPButton row per store Product. Show toggles the window over a
 * fading backdrop, and the Show tab methods choose which of six panels is active; every tab except
 * gems also opens the confirm panel. A row's Purchase calls ShowConfirm, which fills the confirm
 * panel with the item's stats and binds the confirm button to that row's callback, while
 * ResetConfirm drops that binding on each tab change.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Prime31;

public class UI_IAP : MonoBehaviour
{
    public GameObject mainContainer;
    public Transform list;
    public Image alpha;
    /// <summary>
    /// Prefab for store-product rows; InitIAP expects a UI_IAPButton on it.
    /// </summary>
    public GameObject prefab;

    public GameObject gemsPanel;
    public GameObject cardsPanel;
    public GameObject helmPanel;
    public GameObject armorPanel;
    public GameObject itemsPanel;
    public GameObject shieldPanel;

    public GameObject gemButton;
    public GameObject cardButton;
    public GameObject helmButton;
    public GameObject armorButton;
    public GameObject itemButton;
    public GameObject shieldButton;

    public GameObject confirmPanel;

    public TextMeshProUGUI confirmTitle;
    public TextMeshProUGUI confirmDesc;
    public Button confirmButton;

    public TextMeshProUGUI confirmStats_Dmg;
    public TextMeshProUGUI confirmStats_Def;
    public TextMeshProUGUI confirmStats_MATk;
    public TextMeshProUGUI confirmStats_Hp;
    public TextMeshProUGUI confirmStats_Mp;
    public TextMeshProUGUI confirmStats_Sta;

    /// <summary>
    /// Each list is paired with a prefab and a parent transform. The prefabs must carry a
    /// UI_IAPItemButton or a subclass, which SetupItemIap looks up.
    /// </summary>
    public IAPItemAssetList itemiap;
    public GameObject itemiapPrefab;
    public Transform itemiapList;

    public IAPItemAssetList equipItemiap;
    public GameObject equipItemiapPrefab;
    public Transform equipItemiapList;

    public IAPItemAssetList helmItemiap;
    public GameObject helmItemiapPrefab;
    public Transform helmItemiapList;

    public IAPItemAssetList armorItemiap;
    public GameObject armorItemiapPrefab;
    public Transform armorItemiapList;

    public IAPItemAssetList shieldItemiap;
    public GameObject shieldItemiapPrefab;
    public Transform shieldItemiapList;

    private IAPItemAsset currentIAP;

    /// <summary>
    /// Holds the wrapper added to confirmButton, because UnityEvent listeners take a UnityAction
    /// while callers pass a System.Action.
    /// </summary>
    private UnityAction callback;

    /// <summary>
    /// Every item row from all five lists, in the order items, equipment, helm, armor, shield;
    /// ShowConfirm walks it to clear each row's highlight.
    /// </summary>
    private UI_IAPItemButton[] iapItems;

    private void Start()
    {
        // Rows are built before the silent Hide, which resets the window to the gems tab without a
        // click sound.
        SetupItemIap();
        Hide(false);
    }

    private void SetupItemIap()
    {
        // Sized to the sum of the five list counts, so j ends exactly at the array length after
        // the last loop.
        iapItems = new UI_IAPItemButton[itemiap.iap.Count +
                                        equipItemiap.iap.Count +
                                        helmItemiap.iap.Count +
                                        armorItemiap.iap.Count +
                                        shieldItemiap.iap.Count];

        // j runs on across all five loops while i restarts, placing each list's rows after the
        // previous list's.
        int j = 0;
        for (int i = 0; i < itemiap.iap.Count; i++)
        {
            var g = Instantiate(itemiapPrefab);
            // Passing false keeps the prefab's local layout values instead of preserving its world
            // position under the new parent.
            g.transform.SetParent(itemiapList, false);
            iapItems[j] = g.GetComponent<UI_IAPItemButton>();
            iapItems[j].Init(itemiap.iap[i].item, itemiap.iap[i].gemCost, itemiap.iap[i].coinCost, itemiap.iap[i].survivalCost, itemiap.iap[i].quantity);
            j++;
        }

        for (int i = 0; i < equipItemiap.iap.Count; i++)
        {
            var g = Instantiate(equipItemiapPrefab);
            g.transform.SetParent(equipItemiapList, false);
            iapItems[j] = g.GetComponent<UI_IAPItemButton>();
            iapItems[j].Init(equipItemiap.iap[i].item, equipItemiap.iap[i].gemCost, equipItemiap.iap[i].coinCost, equipItemiap.iap[i].survivalCost, equipItemiap.iap[i].quantity);
            j++;
        }

        for (int i = 0; i < helmItemiap.iap.Count; i++)
        {
            var g = Instantiate(helmItemiapPrefab);
            g.transform.SetParent(helmItemiapList, false);
            iapItems[j] = g.GetComponent<UI_IAPItemButton>();
            iapItems[j].Init(helmItemiap.iap[i].item, helmItemiap.iap[i].gemCost, helmItemiap.iap[i].coinCost, helmItemiap.iap[i].survivalCost, helmItemiap.iap[i].quantity);
            j++;
        }

        for (int i = 0; i < armorItemiap.iap.Count; i++)
        {
            var g = Instantiate(armorItemiapPrefab);
            g.transform.SetParent(armorItemiapList, false);
            iapItems[j] = g.GetComponent<UI_IAPItemButton>();
            iapItems[j].Init(armorItemiap.iap[i].item, armorItemiap.iap[i].gemCost, armorItemiap.iap[i].coinCost, armorItemiap.iap[i].survivalCost, armorItemiap.iap[i].quantity);
            j++;
        }

        for (int i = 0; i < shieldItemiap.iap.Count; i++)
        {
            var g = Instantiate(shieldItemiapPrefab);
            g.transform.SetParent(shieldItemiapList, false);
            iapItems[j] = g.GetComponent<UI_IAPItemButton>();
            iapItems[j].Init(shieldItemiap.iap[i].item, shieldItemiap.iap[i].gemCost, shieldItemiap.iap[i].coinCost, shieldItemiap.iap[i].survivalCost, shieldItemiap.iap[i].quantity);
            j++;
        }
    }

    public void Show()
    {
        // Show works as a toggle: calling it while the window is open closes it.
        if (mainContainer.activeInHierarchy)
        {
            Hide();
            return;
        }

        MyAnalytics.LogClick("ShowIAP", "Click");
        GameController.instance.sound.PlayClick();
        // The backdrop colour is reset before fading alpha to 0.85 over 0.3 s, so every opening
        // starts the fade from m_FadedBlack.
        alpha.color = Definitions.m_FadedBlack;
        alpha.enabled = true;
        alpha.DOFade(0.85f, 0.3f);
        mainContainer.SetActive(true);
    }

    public void Hide(bool sound = true)
    {
        if (sound == true)
        {
            GameController.instance.sound.PlayClick();
        }
        alpha.enabled = false;
        mainContainer.SetActive(false);

        // Leaves the window on the gems tab and restores every tab button, undoing GemsOnly, ready
        // for the next opening.
        ShowGems(false);
        gemButton.SetActive(true);
        cardButton.SetActive(true);
        itemButton.SetActive(true);
        helmButton.SetActive(true);
        armorButton.SetActive(true);
        shieldButton.SetActive(true);
    }

    /// <summary>
    /// Hides every tab button except gems; they stay hidden until Hide runs.
    /// </summary>
    public void GemsOnly()
    {
        gemButton.SetActive(true);
        cardButton.SetActive(false);
        itemButton.SetActive(false);
        helmButton.SetActive(false);
        armorButton.SetActive(false);
        shieldButton.SetActive(false);
    }

    /// <summary>
    /// Adds one store-product row under list, and the row keeps id for its later purchase call.
    /// </summary>
    public void InitIAP(Product product, string id, int index)
    {
        GameObject g = Instantiate<GameObject>(prefab);
        g.transform.SetParent(list, false);
        g.GetComponent<UI_IAPButton>().Init(product, id, index);
    }

    public void ShowGems(bool sound = true)
    {
        if (sound == true)
        {
            GameController.instance.sound.PlayClick();
        }

        gemsPanel.SetActive(true);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        // The gems tab closes the confirm panel because UI_IAPButton rows buy directly without it.
        confirmPanel.SetActive(false);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(false);
    }

    public void ShowCards()
    {
        MyAnalytics.LogClick("ShowIAPEquipItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(true);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(false);

        // Clears the confirm panel so a row selected on the previous tab cannot be confirmed here.
        ResetConfirm();
    }

    public void ShowArmor()
    {
        MyAnalytics.LogClick("ShowIAPArmorItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(true);
        shieldPanel.SetActive(false);

        ResetConfirm();
    }

    public void ShowHelm()
    {
        MyAnalytics.LogClick("ShowIAPHelmItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(true);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(false);

        ResetConfirm();
    }

    public void ShowItems()
    {
        ResetConfirm();

        MyAnalytics.LogClick("ShowIAPItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(true);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(false);
    }

    public void ShowShields()
    {
        ResetConfirm();

        MyAnalytics.LogClick("ShowShieldItems", "Click");
        GameController.instance.sound.PlayClick();
        gemsPanel.SetActive(false);
        cardsPanel.SetActive(false);
        itemsPanel.SetActive(false);
        confirmPanel.SetActive(true);
        helmPanel.SetActive(false);
        armorPanel.SetActive(false);
        shieldPanel.SetActive(true);
    }

    /// <summary>
    /// Leaves the confirm button with no listeners and not interactable; only ShowConfirm makes it
    /// usable again.
    /// </summary>
    private void ResetConfirm()
    {
        confirmButton.onClick.RemoveAllListeners();
        confirmTitle.text = string.Empty;
        confirmDesc.text = string.Empty;
        confirmStats_Hp.text = Definitions.HpStr(0);
        confirmStats_Mp.text = Definitions.MpStr(0);
        confirmStats_Sta.text = Definitions.StaminaStr(0);
        confirmStats_Dmg.text = Definitions.AtkStr(0);
        confirmStats_MATk.text = Definitions.MAtkStr(0);
        confirmStats_Def.text = Definitions.DefStr(0);
        confirmButton.interactable = false;
    }

    public void ShowConfirm(ItemAsset item, System.Action callback)
    {
        // Clears every row's highlight; the calling row's Purchase turns its own back on right
        // after, so only that row stays marked.
        for (int i = 0; i < iapItems.Length; i++)
        {
            iapItems[i].bg.SetActive(false);
        }

        confirmButton.interactable = true;
        confirmTitle.text = item.Title;
        confirmDesc.text = item.Desc;

        confirmStats_Hp.text = Definitions.HpStr(item.extraHP);
        confirmStats_Mp.text = Definitions.MpStr(item.extraMP);
        confirmStats_Sta.text = Definitions.StaminaStr(item.extraStam);
        confirmStats_Dmg.text = Definitions.AtkStr(item.extraAtk);

        // For items with ammo, the magic-attack line shows the ammo's MeleeAttack plus the item's
        // own magic bonus.
        if (item.ammo != null)
        {
            confirmStats_MATk.text = Definitions.MAtkStr(item.ammo.MeleeAttack + item.extraMagicAtk);
        }
        else
        {
            confirmStats_MATk.text = Definitions.MAtkStr(item.extraMagicAtk);
        }

        confirmStats_Def.text = Definitions.DefStr(item.extraDef);

        // Removing listeners first keeps exactly one handler bound, so confirming acts on the most
        // recently selected row.
        confirmButton.onClick.RemoveAllListeners();
        // The parameter callback shadows the field, so this.callback names the field; the lambda
        // adapts the System.Action to a UnityAction.
        this.callback = (() => callback());
        confirmButton.onClick.AddListener(this.callback);
    }
}
