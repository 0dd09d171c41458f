/*
 * Runs a twelve-slot gift wheel. Awake loads or seeds the saved time of the last free spin, and
 * CheckForFreeSpin compares that time and the server time with the device clock to toggle the
 * HUD's free-spin button. Spin either calls OKSpin directly or passes it to
 * AdManager.ShowAdWithCallback, and OKSpin starts the DoSpin coroutine. DoSpin turns the wheel in
 * 30-degree steps with growing waits, derives the landing slot from the step count, and adds that
 * slot's item from either the random default set picked in Start or a set given to
 * ShowSpinWithItems. After a spin, a rewarded ad may offer one extra spin, gated by canSpinAgain.
 */
using System.Collections;
using DG.Tweening;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public class UI_GiftSpinner : MonoBehaviour
{
    public Transform spinner;
    public Image alpha;
    public GameObject mainContainer;

    /// <summary>
    /// Active default set, replaced in Start by one of gifts1 to gifts4. ShowDefaultSpin and DoSpin
    /// read it by slot index, so each set needs at least GIFTS entries.
    /// </summary>
    public ItemAsset[] gifts;
    public ItemAsset[] gifts1;
    public ItemAsset[] gifts2;
    public ItemAsset[] gifts3;
    public ItemAsset[] gifts4;
    public ItemAsset[] customGifts;

    public Transform[] giftContainers;
    public Image[] giftImages;

    public GameObject spinButton;
    public GameObject watchAdSpinButton;

    /// <summary>
    /// Index 0 to 3 of the chosen default set, also sent in the analytics tag from WatchAdForSpin.
    /// </summary>
    private int giftSet;
    private Vector3 rotate;
    private int currentSpin;
    private int spins;
    private int item;
    /// <summary>
    /// Chooses whether DoSpin pays out from gifts or customGifts; whichever Show method ran last
    /// sets it.
    /// </summary>
    private bool defaultGifts = true;
    /// <summary>
    /// 12 slots of 30 degrees make one full turn, so each step of DoSpin moves the wheel exactly
    /// one slot.
    /// </summary>
    private readonly int GIFTS = 12;
    private readonly int degree = 30;

    /// <summary>
    /// Waits per wheel step, from fastest to slowest, which DoSpin walks down as the spin nears its
    /// end. They are cached so each step does not allocate a new WaitForSeconds.
    /// </summary>
    private WaitForSeconds fastSpin = new WaitForSeconds(0.025f);
    private WaitForSeconds fastSpin2 = new WaitForSeconds(0.035f);
    private WaitForSeconds fastSpin3 = new WaitForSeconds(0.045f);
    private WaitForSeconds fastSpin4 = new WaitForSeconds(0.055f);
    private WaitForSeconds fastSpin5 = new WaitForSeconds(0.065f);
    private WaitForSeconds fastSpin6 = new WaitForSeconds(0.075f);
    private WaitForSeconds fastSpin7 = new WaitForSeconds(0.1f);
    private WaitForSeconds fastSpin8 = new WaitForSeconds(0.2f);

    /// <summary>
    /// Only z is written, in DoSpin: the angle the gift containers are turned to after a spin, the
    /// negative of the wheel's final angle within one turn.
    /// </summary>
    private Vector3 endZ = Vector3.zero;

    private string freeSpinSave;
    /// <summary>
    /// Set once CheckForFreeSpin finds the device clock out of range; from then on, Spin sends
    /// every spin through an ad.
    /// </summary>
    private bool logged;
    /// <summary>
    /// Counts spins started by this instance and is not saved. Once it exceeds 2, Spin also
    /// requires an ad.
    /// </summary>
    private int spinCount;

    /// <summary>
    /// Local midnight of the day of the last free spin, mirrored under the ES2 key freeSpinSave.
    /// </summary>
    private System.DateTime lastSpin;

    /// <summary>
    /// Allows the post-spin ad offer. WatchAdForSpin clears it, and CheckForFreeSpin sets it again
    /// when a new free spin is due.
    /// </summary>
    private bool canSpinAgain = true;

    private void Awake()
    {
        // The key appends a tag to the character save path, so the free-spin time is stored
        // alongside that save.
        freeSpinSave = Definitions.m_CharacterSavePath + "&tag=freeSpin";

        watchAdSpinButton.SetActive(false);

        if (ES2.Exists(freeSpinSave))
        {
            lastSpin = Helpers.ConvertFromUnixTimestamp(ES2.Load<double>(freeSpinSave));
        }
        else
        {
            // With no saved value, yesterday's midnight is stored, so the first CheckForFreeSpin
            // finds lastSpin plus one day already passed and offers a spin at once.
            lastSpin = System.DateTime.Today.AddDays(-1);
            ES2.Save(Helpers.ConvertToUnixTimestamp(lastSpin), freeSpinSave);
        }

        mainContainer.SetActive(false);
    }

    private void Start()
    {
        // Picks the default set once per Start, so every default spin uses that set for as long as
        // this object lives.
        SwitchGifts();
    }

    public void CheckForFreeSpin()
    {
        // Until ServerCheck reports UPDATED there is no server time to check the device clock
        // against, so the button stays hidden.
        if (!ServerCheck.UPDATED)
        {
            GameController.instance.hud.freeSpinButton.SetActive(false);
            return;
        }

        System.DateTime serverTime = Helpers.ConvertFromUnixTimestamp(ServerCheck.TS);
        // Continues only when the device's UTC now is at most one day ahead of the server time and
        // at most four days behind it. Otherwise the spin is hidden, and the first time this
        // happens it is logged and the ph.es flag is saved.
        if (System.DateTime.UtcNow.AddDays(-1) > serverTime || serverTime.AddDays(-4) > System.DateTime.UtcNow)
        {
            GameController.instance.hud.freeSpinButton.SetActive(false);

            if (!logged)
            {
                logged = true;
                MyAnalytics.LogWTF("TH", "TIME HACKER");
                ES2.Save(true, "ph.es");
            }

            return;
        }

        // Example: if lastSpin holds midnight of day 10, the spin opens after midnight of day 11,
        // local time, whatever hour the last spin happened.
        if (lastSpin.AddDays(1) < System.DateTime.Now)
        {
            canSpinAgain = true;
            GameController.instance.hud.freeSpinButton.SetActive(true);
        }
        else
        {
            GameController.instance.hud.freeSpinButton.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the wheel with a caller's item set. Both items and giftImages must hold at least GIFTS
    /// entries or the loop throws. The set stays in customGifts until a later ShowDefaultSpin
    /// switches back.
    /// </summary>
    public void ShowSpinWithItems(ItemAsset[] items)
    {
        customGifts = items;
        defaultGifts = false;
        for (int i = 0; i < GIFTS; i++)
        {
            giftImages[i].sprite = items[i].sprite;
        }

        mainContainer.SetActive(true);
        GameController.instance.sound.PlaySpinShop();
    }

    private void SwitchGifts()
    {
        // Unity's integer Random.Range excludes the upper bound, so this yields 0 to 3 and one of
        // the four cases always runs.
        giftSet = Random.Range(0, 4);
        switch (giftSet)
        {
            case 0:
                gifts = gifts1;
                break;

            case 1:
                gifts = gifts2;
                break;

            case 2:
                gifts = gifts3;
                break;

            case 3:
                gifts = gifts4;
                break;
        }
    }

    /// <summary>
    /// Uses whatever gifts holds; before Start has run, that is the inspector value rather than a
    /// random set.
    /// </summary>
    public void ShowDefaultSpin()
    {
        defaultGifts = true;
        for (int i = 0; i < GIFTS; i++)
        {
            giftImages[i].sprite = gifts[i].sprite;
        }

        mainContainer.SetActive(true);
        GameController.instance.sound.PlaySpinShop();
    }

    public void Hide()
    {
        GameController.instance.sound.PlayClick();
        mainContainer.SetActive(false);
        // Restores the background music for where the player is: zone -1 gets the town music, and
        // any other zone gets day or night music from the game clock.
        if (GameController.instance.map.myCurrentZone == -1)
        {
            //TOWN   
            GameController.instance.sound.PlayTownMusic();
        }
        else
        {
            if (GameController.instance.time.dayTime)
            {
                GameController.instance.sound.PlayDayMusic();
            }
            else
            {
                GameController.instance.sound.PlayNightMusic();
            }
        }
    }

    public void Spin()
    {
        // Checked before any ad or state change, so a full inventory costs neither the ad nor the
        // daily spin.
        if (GameController.instance.hud.inventory.EmptySlotsOver(1) == false)
        {
            GameController.instance.hud.message.Show(Definitions.kInventoryFullText);
            return;
        }

        // OKSpin runs only as the ad callback after the clock check has failed or once spinCount
        // exceeds 2; otherwise it runs straight away.
        if (logged)
        {
            MyAnalytics.LogWTF(GameController.instance.uid, "TimerHackerSpin");
            AdManager.instance.ShowAdWithCallback(OKSpin);
        }
        else if (spinCount > 2)
        {
            MyAnalytics.LogWTF(GameController.instance.uid, "TimerHackerSpin_DOESNTWORK");
            AdManager.instance.ShowAdWithCallback(OKSpin);
        }
        else
        {
            MyAnalytics.LogClick("FreeSpin", "Click");
            OKSpin();
        }
    }

    private void OKSpin()
    {
        // Counted before the spin starts, so Spin's check sees it on the next press.
        spinCount++;
        GameController.instance.hud.freeSpinButton.SetActive(false);
        // Saves local midnight rather than the current moment, so CheckForFreeSpin offers the
        // next free spin at the player's next midnight.
        lastSpin = System.DateTime.Today;
        ES2.Save(Helpers.ConvertToUnixTimestamp(lastSpin), freeSpinSave);
        // The spin button stays off until ShowSpinAgain brings it back, so it cannot start a
        // second coroutine during this spin.
        spinButton.SetActive(false);
        StartCoroutine(DoSpin());
    }

    public void WatchAdForSpin()
    {
        MyAnalytics.LogClick("SpinAgain_" + giftSet, "Click");
        // Cleared before the ad so that ShowWatchAdSpin does not offer the ad again after the
        // extra spin's result.
        canSpinAgain = false;
        watchAdSpinButton.SetActive(false);
        AdManager.instance.ShowAdWithCallback(ShowSpinAgain);
    }

    /// <summary>
    /// Ad callback that re-enables both spin entry points without touching lastSpin, so the next
    /// press goes through Spin's usual checks.
    /// </summary>
    private void ShowSpinAgain()
    {
        GameController.instance.hud.freeSpinButton.SetActive(true);
        spinButton.SetActive(true);
    }

    private IEnumerator DoSpin()
    {
        currentSpin = 0;
        rotate = Vector3.zero;
        // Random.Range(100, 150) gives 100 to 149 steps. Example: 125 steps give item 125 % 12 = 5
        // and endZ.z = -150, and the wheel turns 125 × 30 = 3750 degrees, which is ten full turns
        // plus 150.
        spins = Random.Range(100, 150);
        item = spins % GIFTS;

        endZ.z = item * -degree;

        // Band limits for the waits, computed with integer division. For 125 steps: fifth 20,
        // slow1 50, slow2 60, slow3 80, slow4 100, slow5 110, prelast 118, last 123. Steps 1 to 49
        // wait 0.025 s, and steps 123 to 125 wait 0.2 s.
        int fifth = spins / 6;
        int slow1 = (int)(fifth * 2.5f);
        int slow2 = fifth * 3;
        int slow3 = fifth * 4;
        int slow4 = fifth * 5;
        int slow5 = (int)(fifth * 5.5f);
        int prelast = spins - 7;
        int last = spins - 2;

        while (currentSpin < spins)
        {
            currentSpin++;
            rotate.z += degree;

            // The wait comes before the sound and tween, so even the first slot move is delayed by
            // its wait.
            if (currentSpin < slow1)
            { yield return fastSpin; }
            else if (currentSpin < slow2)
            {
                yield return fastSpin2;
            }
            else if (currentSpin < slow3)
            {
                yield return fastSpin3;
            }
            else if (currentSpin < slow4)
            {
                yield return fastSpin4;
            }
            else if (currentSpin < slow5)
            {
                yield return fastSpin5;
            }
            else if (currentSpin < prelast)
            {
                yield return fastSpin6;
            }
            else if (currentSpin < last)
            {
                yield return fastSpin7;
            }
            else
                yield return fastSpin8;

            GameController.instance.sound.PlaySfx(Sfx.spinner);
            // rotate keeps growing past 360, so the tween target is the total angle turned so far
            // rather than an angle within one turn.
            spinner.DOLocalRotate(rotate, 0.05f);
        }

        GameController.instance.sound.PlaySfx(Sfx.spinDone);
        for (int i = 0; i < giftContainers.Length; i++)
        {
            giftContainers[i].DOLocalRotate(endZ, 0.05f);
        }

        // Waits 0.1 s so the 0.05 s alignment tweens finish before the winning container is
        // shaken.
        yield return fastSpin7;
        giftContainers[item].DOShakeScale(2, 0.5f, 10, 90, true);
        // Pays out the entry at index item from the set the last Show method used, with that
        // entry's own quantity and loot sound.
        if (defaultGifts)
        {
            GameController.instance.sound.PlaySfx(gifts[item].lootSound);
            GameController.instance.hud.inventory.AddToInventory(gifts[item], gifts[item].Quantity);
        }
        else
        {
            GameController.instance.sound.PlaySfx(customGifts[item].lootSound);

            GameController.instance.hud.inventory.AddToInventory(customGifts[item], customGifts[item].Quantity);
        }

        ShowWatchAdSpin();
    }

    /// <summary>
    /// Offers the extra ad spin only while canSpinAgain holds and an ad is ready.
    /// </summary>
    private void ShowWatchAdSpin()
    {
        if (canSpinAgain && AdManager.instance.AdIsReady())
        {
            watchAdSpinButton.SetActive(true);
        }
    }
}
