/*
 * Sells consumable gem packs through Unity IAP and credits them after receipt checks. Start sets
 * the platform id. When no store controller exists yet, it registers every product id in coins and
 * initializes purchasing. OnInitialized stores the controller and extensions in static fields and
 * fills the HUD's shop and promo panels. BuyProductID starts a purchase whose outcome arrives in
 * ProcessPurchase or OnPurchaseFailed, which either sends the product to a server round trip that
 * confirms it later, or validates the receipt locally, unlocks the gems and reports the result to
 * the same server.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.Purchasing.Security;
public class PPPP : MonoBehaviour, IStoreListener
{
	[SerializeField]
	private GameObject restoreButton;

	public static string kCoins2000 = "gg_2000";

	public static string kCoins10000 = "gg_10000";

	public static string kCoins50000 = "gg_50000";

	public static string kCoins100000 = "gg_100000";

	public static string kCoins500000 = "gg_500000";

	public static string kPromo = "gg_promo";

	public static string kPromo2 = "gg_holiday";

	public static string kPromo3 = "gg_holiday_300";

	/// <summary>
	/// Product ids registered with the store. An id's position here is its index into coinsValue,
	/// the HUD package index and the second element returned by CheckIfProductIdIsGood, so this
	/// order must match coinsValue.
	/// </summary>
	private string[] coins = new string[]
	{
		PPPP.kCoins2000,
		PPPP.kCoins10000,
		PPPP.kCoins50000,
		PPPP.kCoins100000,
		PPPP.kCoins500000,
		PPPP.kPromo,
		PPPP.kPromo2
	};

	/// <summary>
	/// Gem amounts per pack, aligned with coins by index: gg_50000 sits at index 2, so buying it
	/// adds 250 gems. The values are stored as ObscuredInt and cast back to int wherever they are
	/// read.
	/// </summary>
	private static ObscuredInt[] coinsValue = new ObscuredInt[]
	{
		10,
		50,
		250,
		500,
		2000,
		150,
		650
	};

	/// <summary>
	/// Static, so the controller set by OnInitialized is shared by every instance of this
	/// component; StartIAPLoad skips initializing again while it is set.
	/// </summary>
	private static IStoreController m_StoreController;

	private static IExtensionProvider m_StoreExtensionProvider;

	private bool m_IsUnityChannelSelected;

	private bool m_IsLoggedIn;

	private ObscuredString amazonUserId;

	private string platform;

	private int platformID;

	private ConfigurationBuilder builder;

	private static Action<bool> adb;

	private void Start()
	{
		this.StartIAPLoad();
	}

	/// <summary>
	/// Works out platformID, which _LogIt sends as the plat field and also uses to choose how to
	/// read the receipt: 1 for Android (4 when the channel flag is set), 2 for iPhone, 3 for
	/// anything else.
	/// </summary>
	private void StartIAPLoad()
	{
		StandardPurchasingModule.Instance();
		// The builder is kept in a field, so a repeated call reuses it instead of building a new
		// one.
		if (this.builder == null)
		{
			this.builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance(), new IPurchasingModule[0]);
		}
		if (Application.platform == RuntimePlatform.Android)
		{
			this.platform = "Android";
			this.platformID = 1;
			if (this.m_IsUnityChannelSelected)
			{
				this.platformID = 4;
			}
		}
		else if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			this.platform = "Apple";
			this.platformID = 2;
		}
		else
		{
			this.platform = "Windows";
			this.platformID = 3;
		}
		if (PPPP.m_StoreController == null)
		{
			this.InitializePurchasing();
		}
	}

	/// <summary>
	/// Returns early once both store objects exist. Each id in coins is added as a consumable; when
	/// the channel flag is set, the Initialize call is left to UnityChannelSuccess instead.
	/// </summary>
	public void InitializePurchasing()
	{
		if (this.IsInitialized())
		{
			return;
		}
		for (int i = 0; i < this.coins.Length; i++)
		{
			this.builder.AddProduct(this.coins[i], ProductType.Consumable);
		}
		bool flag = this.m_IsUnityChannelSelected;
		if (!flag)
		{
			UnityPurchasing.Initialize(this, this.builder);
		}
	}

	private void LoginUnityChannel()
	{
	}

	private void UnityChannelLoginFail(string message)
	{
		this.m_IsLoggedIn = false;
		MyAnalytics.LogFail("UnityChannelLoginFail", "Fail");
		Debug.LogError("Failed logging into UnityChannel. " + message);
	}

	private void UnityChannelFailed(string message)
	{
		MyAnalytics.LogFail("UnityChannelInitFail", "Fail");
		Debug.LogError("Failed to initialize and login to UnityChannel: " + message);
	}

	private void UnityChannelSuccess()
	{
		UnityPurchasing.Initialize(this, this.builder);
	}

	/// <summary>
	/// Both static fields are assigned together in OnInitialized, so either being null means
	/// initialization has not completed.
	/// </summary>
	private bool IsInitialized()
	{
		return PPPP.m_StoreController != null && PPPP.m_StoreExtensionProvider != null;
	}

	/// <summary>
	/// Only starts the purchase; the result arrives later through ProcessPurchase or
	/// OnPurchaseFailed. Unknown or unavailable ids and any exception are logged instead of
	/// reaching the caller.
	/// </summary>
	public void BuyProductID(string productId)
	{
		try
		{
			if (this.IsInitialized())
			{
				Product product = PPPP.m_StoreController.products.WithID(productId);
				if (product != null && product.availableToPurchase)
				{
					string text = string.Format("Purchasing product asychronously: '{0}'", product.definition.id);
					MyAnalytics.LogClick(text, "Purchase");
					PPPP.m_StoreController.InitiatePurchase(product);
				}
				else
				{
					MyAnalytics.LogFail("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase", "IAP");
				}
			}
			else
			{
				MyAnalytics.LogFail("BuyProductID FAIL. Not initialized.", "IAP");
			}
		}
		catch (Exception arg)
		{
			MyAnalytics.LogFail("BuyProductID: FAIL. Exception during purchase. " + arg, "IAP");
		}
	}

	/// <summary>
	/// Restore is attempted only on iPhone and macOS players, through the Apple extension; the
	/// callback ignores its result.
	/// </summary>
	public void RestorePurchases()
	{
		if (!this.IsInitialized())
		{
			MyAnalytics.LogFail("RestorePurchases FAIL. Not initialized.", "IAP");
			return;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
		{
			IAppleExtensions extension = PPPP.m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
			extension.RestoreTransactions(delegate(bool result)
			{
			});
		}
		else
		{
			MyAnalytics.LogFail("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform, "IAP");
		}
	}

	/// <summary>
	/// Needs m_StoreController, so it runs from OnInitialized. The two promo ids go to the sale
	/// promo panel with their gem amount and localized price; every other id goes to the shop list
	/// with its index in coins.
	/// </summary>
	private void SetupPackages()
	{
		for (int i = 0; i < this.coins.Length; i++)
		{
			Product product = PPPP.m_StoreController.products.WithID(this.coins[i]);
			if (this.coins[i] == PPPP.kPromo)
			{
				GameController.instance.hud.salePromo.Init((int)PPPP.coinsValue[i], product.metadata.localizedPriceString, this.coins[i]);
			}
			else if (this.coins[i] == PPPP.kPromo2)
			{
				GameController.instance.hud.salePromo.Init((int)PPPP.coinsValue[i], product.metadata.localizedPriceString, this.coins[i]);
			}
			else
			{
				GameController.instance.hud.uiIap.InitIAP(product, this.coins[i], i);
			}
		}
	}

	/// <summary>
	/// Called by Unity IAP after Initialize succeeds.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		PPPP.m_StoreController = controller;
		PPPP.m_StoreExtensionProvider = extensions;
		// The user id is kept for _Validate, which posts it as the aid field.
		this.amazonUserId = extensions.GetExtension<IAmazonExtensions>().amazonUserId;
		this.SetupPackages();
	}

	public void OnInitializeFailed(InitializationFailureReason error)
	{
		MyAnalytics.LogFail("OnInitializeFailed InitializationFailureReason:" + error, "IAP");
	}

	/// <summary>
	/// Posts a record of a purchase to the validation server, with success 1 for an unlocked
	/// purchase and 0 for a rejected one. Nothing is read from the response except that an error is
	/// logged.
	/// </summary>
	private IEnumerator _LogIt(Product product, int success)
	{
		string receipt = product.receipt;
		// The receipt is a JSON wrapper whose Payload field holds the store's own receipt; a
		// receipt that is not a JSON object stops the coroutine with an exception.
		var wrapper = MiniJSON.Json.Deserialize(receipt) as Dictionary<string, object>;
		if (wrapper == null)
		{
			throw new InvalidReceiptDataException();
		}
		string payload = (string)wrapper["Payload"];
		Dictionary<string, object> details = MiniJSON.Json.Deserialize(payload) as Dictionary<string, object>;
		string trans_id = product.transactionID;
		int[] aaa = this.CheckIfProductIdIsGood(product.definition.id);
		string url = "https://game-backend.example/app/validation.php";
		WWWForm form = new WWWForm();
		form.AddField("uid", GameController.instance.uid);
		// aaa[1] is the product's index in coins, so val is that pack's gem amount.
		form.AddField("val", (int)PPPP.coinsValue[aaa[1]]);
		form.AddField("plat", this.platformID);
		form.AddField("succ", success);
		// ss is a hash of the user id with a fixed suffix appended.
		form.AddField("ss", Helpers.Md5Sum(GameController.instance.uid + "VALIDATION_SALT_PLACEHOLDER"));
		form.AddField("pack", product.definition.id);
		// On Android the payload holds a json string; when it has an orderId, the purchase token
		// replaces transactionID as trans and the order id is sent as oid. On iPhone the raw
		// payload is sent instead.
		if (this.platformID == 1)
		{
			string json = (string)details["json"];
			Dictionary<string, object> jsonPayload = MiniJSON.Json.Deserialize(json) as Dictionary<string, object>;
			if (jsonPayload.ContainsKey("orderId"))
			{
				trans_id = (string)jsonPayload["purchaseToken"];
				form.AddField("oid", (string)jsonPayload["orderId"]);
			}
		}
		else if (this.platformID == 2)
		{
			form.AddField("payload", payload);
		}
		form.AddField("trans", trans_id);
		WWW hs_get = new WWW(url, form);
		yield return hs_get;
		if (hs_get.error != null)
		{
			MyAnalytics.LogFail(hs_get.error, "IAP");
			yield return null;
		}
		yield break;
	}

	/// <summary>
	/// Server-side check used when GameController.instance.AMAZON is set. ProcessPurchase has
	/// already returned Pending, so the purchase stays open until ConfirmPendingPurchase here.
	/// </summary>
	private IEnumerator _Validate(Product product)
	{
		int[] aaa = this.CheckIfProductIdIsGood(product.definition.id);
		string url = "https://game-backend.example/app/validation.php";
		WWWForm form = new WWWForm();
		form.AddField("uid", GameController.instance.uid);
		form.AddField("aid", (string)this.amazonUserId);
		form.AddField("val", (int)PPPP.coinsValue[aaa[1]]);
		form.AddField("plat", 0);
		form.AddField("succ", 1);
		form.AddField("ss", Helpers.Md5Sum(GameController.instance.uid + "VALIDATION_SALT_PLACEHOLDER"));
		form.AddField("pack", product.definition.id);
		form.AddField("trans", product.transactionID);
		WWW hs_get = new WWW(url, form);
		yield return hs_get;
		// On a network error or an empty reply the purchase is not confirmed and stays pending.
		if (hs_get.error != null)
		{
			yield return null;
		}
		else
		{
			if (hs_get.text.Length <= 0 || hs_get.text == string.Empty)
			{
				yield return null;
			}
			else
			{
				// The reply must be two comma-separated hashes, package first and user second.
				// Each is compared with the salted hash computed locally from the product id and
				// the user id; gems are unlocked only when both match and the id is in coins.
				string[] rows = hs_get.text.Split(new char[]
				{
					','
				});
				if (rows.Length != 2)
				{
					MyAnalytics.LogFail("Invalid AMAZON Receipt:" + product.definition.id, "IAP");
				}
				else
				{
					string _package = rows[0];
					string _uid = rows[1];
					if (Helpers.Md5Sum("RECEIPT_SALT_PLACEHOLDER" + GameController.instance.uid) != _uid)
					{
						MyAnalytics.LogFail("Invalid AMAZON UID Receipt:" + GameController.instance.uid, "IAP");
					}
					else if (Helpers.Md5Sum("RECEIPT_SALT_PLACEHOLDER" + product.definition.id) != _package)
					{
						MyAnalytics.LogFail("Invalid AMAZON PACKAGE Receipt:" + GameController.instance.uid, "IAP");
					}
					else if (aaa[0] > -1)
					{
						this.UnlockItem(aaa[0], aaa[1]);
					}
					else
					{
						MyAnalytics.LogFail("Invalid Receipt:" + product.definition.id, "IAP");
					}
				}
				// Confirmed once any non-empty reply arrives, whether or not the checks passed.
				PPPP.m_StoreController.ConfirmPendingPurchase(product);
			}
		}
		yield break;
	}

	/// <summary>
	/// Same exchange as _Validate, with plat 4 and the order details added. A network error or
	/// empty reply starts a new coroutine with one fewer retry, so the default of 3 allows up to
	/// four requests; after that the purchase stays unconfirmed.
	/// </summary>
	private IEnumerator _ValidateXiaoMi(Product product, string productCode, string orderId, string token, int retries = 3)
	{
		int[] aaa = this.CheckIfProductIdIsGood(product.definition.id);
		string url = "https://game-backend.example/app/validation.php";
		WWWForm form = new WWWForm();
		form.AddField("uid", GameController.instance.uid);
		form.AddField("val", (int)PPPP.coinsValue[aaa[1]]);
		form.AddField("plat", 4);
		form.AddField("succ", 1);
		form.AddField("ss", Helpers.Md5Sum(GameController.instance.uid + "VALIDATION_SALT_PLACEHOLDER"));
		form.AddField("pack", product.definition.id);
		form.AddField("trans", product.transactionID);
		form.AddField("productCode", productCode);
		form.AddField("orderId", orderId);
		form.AddField("token", token);
		WWW hs_get = new WWW(url, form);
		yield return hs_get;
		if (hs_get.error != null)
		{
			if (retries > 0)
			{
				retries--;
				base.StartCoroutine(_ValidateXiaoMi(product, productCode, orderId, token, retries));
			}
			yield return null;
		}
		else
		{
			if (hs_get.text.Length <= 0 || hs_get.text == string.Empty)
			{
				if (retries > 0)
				{
					retries--;
					base.StartCoroutine(_ValidateXiaoMi(product, productCode, orderId, token, retries));
				}
				yield return null;
			}
			else
			{
				string[] rows = hs_get.text.Split(new char[]
				{
					','
				});
				if (rows.Length != 2)
				{
					MyAnalytics.LogFail("Invalid XIAOMI Receipt:" + product.definition.id, "IAP");
				}
				else
				{
					string _package = rows[0];
					string _uid = rows[1];
					if (Helpers.Md5Sum("RECEIPT_SALT_PLACEHOLDER" + GameController.instance.uid) != _uid)
					{
						MyAnalytics.LogFail("Invalid XIAOMI UID Receipt:" + GameController.instance.uid, "IAP");
					}
					else if (Helpers.Md5Sum("RECEIPT_SALT_PLACEHOLDER" + product.definition.id) != _package)
					{
						MyAnalytics.LogFail("Invalid XIAOMI PACKAGE Receipt:" + GameController.instance.uid, "IAP");
					}
					else if (aaa[0] > -1)
					{
						this.UnlockItem(aaa[0], aaa[1]);
					}
					else
					{
						MyAnalytics.LogFail("Invalid Receipt:" + product.definition.id, "IAP");
					}
				}
				PPPP.m_StoreController.ConfirmPendingPurchase(product);
			}
		}
		yield break;
	}

	/// <summary>
	/// Called by Unity IAP for each purchase the store delivers.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		if (GameController.instance.AMAZON)
		{
			base.StartCoroutine(this._Validate(args.purchasedProduct));
			// Pending tells Unity IAP the purchase is not finished; _Validate confirms it after
			// the server replies.
			return PurchaseProcessingResult.Pending;
		}
		// Checks the receipt against the embedded Google Play and Apple data and the app's bundle
		// id.
		CrossPlatformValidator crossPlatformValidator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.bundleIdentifier);
		string text = string.Empty;
		try
		{
			IPurchaseReceipt[] array = crossPlatformValidator.Validate(args.purchasedProduct.receipt);
			// Each receipt must be a GooglePlayReceipt for this package with a product id found in
			// coins; anything else throws IAPSecurityException, caught below. Only then are the
			// gems unlocked and a success record sent.
			foreach (IPurchaseReceipt purchaseReceipt in array)
			{
				text = purchaseReceipt.productID;
				int[] array3 = this.CheckIfProductIdIsGood(text);
				if (array3[0] > -1)
				{
					GooglePlayReceipt googlePlayReceipt = purchaseReceipt as GooglePlayReceipt;
					if (googlePlayReceipt != null)
					{
						if (!string.Equals(googlePlayReceipt.packageName, Application.bundleIdentifier, StringComparison.Ordinal))
						{
							MyAnalytics.LogFail("FAKE PURCHASE:" + googlePlayReceipt.packageName, "IAP");
							base.StartCoroutine(this._LogIt(args.purchasedProduct, 0));
							throw new IAPSecurityException();
						}
						int[] array4 = this.CheckIfProductIdIsGood(googlePlayReceipt.productID);
						if (array4[0] > -1)
						{
							this.UnlockItem(array4[0], array4[1]);
							base.StartCoroutine(this._LogIt(args.purchasedProduct, 1));
						}
						else
						{
							base.StartCoroutine(this._LogIt(args.purchasedProduct, 0));
							MyAnalytics.LogFail("Invalid Receipt:" + googlePlayReceipt.productID, "IAP");
							throw new IAPSecurityException();
						}
					}
					else
					{
						base.StartCoroutine(this._LogIt(args.purchasedProduct, 0));
						MyAnalytics.LogFail("FAKE PURCHASE:" + text, "IAP");
						throw new IAPSecurityException();
					}
				}
				else
				{
					MyAnalytics.LogFail("FAKE PURCHASE:" + text, "IAP");
					throw new IAPSecurityException();
				}
				Product product = PPPP.m_StoreController.products.WithID(text);
				MyAnalytics.LogTransaction(product.metadata.isoCurrencyCode, product.metadata.localizedPriceString, text, this.platform);
			}
		}
		catch (IAPSecurityException)
		{
			// A rejected receipt is reported and still returned as Complete, so the store closes
			// the transaction without any gems being added.
			base.StartCoroutine(this._LogIt(args.purchasedProduct, 0));
			MyAnalytics.LogFail("Invalid Receipt:" + args.purchasedProduct.definition.id, "IAP");
			return PurchaseProcessingResult.Complete;
		}
		catch (Exception arg)
		{
			// Any other exception is reported, flagged through PotentialPurchaseHack and also
			// completed.
			base.StartCoroutine(this._LogIt(args.purchasedProduct, 0));
			MyAnalytics.LogFail("Invalid Validation: " + arg + " ID:" + args.purchasedProduct.transactionID, "IAP");
			GameController.instance.PotentialPurchaseHack();
			return PurchaseProcessingResult.Complete;
		}
		// Reached only after every receipt in the array was accepted and unlocked.
		return PurchaseProcessingResult.Complete;
	}

	/// <summary>
	/// Category 0 adds coinsValue[id] gems, plays the success sound, refreshes the gem text, calls
	/// HasPurchased and saves to the cloud; other categories add nothing. In either case, a promo
	/// pack hides the sale panel afterwards.
	/// </summary>
	private void UnlockItem(int category, int id)
	{
		int num = category;
		if (num != 0)
		{
		}
		else
		{
			GameController.instance.goods.AddGem((int)PPPP.coinsValue[id]);
			GameController.instance.sound.PlaySfx(Sfx.combineSuccess);
			GameController.instance.hud.characterCreate.UpdateGemText();
			GameController.instance.goods.HasPurchased();
			GameController.instance.social.SaveToCloud();
		}
		if (this.coins[id] == PPPP.kPromo || this.coins[id] == PPPP.kPromo2)
		{
			GameController.instance.hud.salePromo.Hide();
		}
	}

	/// <summary>
	/// Returns {category, index}: {0, i} when productId exactly matches coins[i], otherwise {-1,
	/// -1}. For example, gg_10000 gives {0, 1}. Callers treat a first element above -1 as a known
	/// pack.
	/// </summary>
	private int[] CheckIfProductIdIsGood(string productId)
	{
		int[] array = new int[]
		{
			-1,
			-1
		};
		if (array[0] == -1)
		{
			for (int i = 0; i < this.coins.Length; i++)
			{
				if (string.Equals(productId, this.coins[i], StringComparison.Ordinal))
				{
					array[0] = 0;
					array[1] = i;
					break;
				}
			}
		}
		return array;
	}

	/// <summary>
	/// Only logs the product id and reason; nothing is credited.
	/// </summary>
	public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
	{
		MyAnalytics.LogFail(string.Concat(new object[]
		{
			"OnPurchaseFailed ",
			product.definition.id,
			" FailReason: ",
			failureReason
		}), "IAP");
	}

	private enum IAPTYPE
	{
		Gems
	}
}
