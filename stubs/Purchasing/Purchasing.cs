// Stand-in for Unity IAP, a billing service: it answers unpaid. Products are available but unpriced, every purchase is declined, nothing is restored, and every receipt is refused.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Purchasing.Extension;

namespace UnityEngine.Purchasing.Extension
{
	public interface IPurchasingModule { }
}

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable }

	public enum InitializationFailureReason { PurchasingUnavailable }

	public enum PurchaseFailureReason { PaymentDeclined }

	public enum PurchaseProcessingResult { Complete, Pending }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
		void ConfirmPendingPurchase(Product product);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>();
	}

	public class ProductDefinition
	{
		public string id;
		public ProductType type;
	}

	public class ProductMetadata
	{
		public string localizedPriceString = "", localizedDescription = "", isoCurrencyCode = "";
	}

	public class Product
	{
		public ProductDefinition definition;
		public ProductMetadata metadata = new ProductMetadata();
		public bool availableToPurchase = true;
		public string receipt, transactionID;

		public Product(string id, ProductType type = ProductType.Consumable, string receipt = null, string transactionID = null)
		{
			definition = new ProductDefinition { id = id, type = type };
			this.receipt = receipt;
			this.transactionID = transactionID;
		}
	}

	public class ProductCollection
	{
		internal List<Product> all = new List<Product>();

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; }

		public PurchaseEventArgs(Product purchasedProduct) { this.purchasedProduct = purchasedProduct; }
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance() { return instance; }
	}

	public class ConfigurationBuilder
	{
		internal List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public void AddProduct(string id, ProductType type) { products.Add(new ProductDefinition { id = id, type = type }); }
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			StoreController controller = new StoreController { listener = listener };
			foreach (ProductDefinition d in builder.products) controller.products.all.Add(new Product(d.id, d.type));
			// OnInitialized runs before Initialize returns here, while Unity IAP reports
			// initialization later, once the store has answered.
			listener.OnInitialized(controller, new StoreExtensions());
		}
	}

	class StoreController : IStoreController
	{
		internal IStoreListener listener;

		public ProductCollection products { get; } = new ProductCollection();
		/// <summary>
		/// The decline arrives synchronously, inside InitiatePurchase, while Unity IAP reports a
		/// purchase result later.
		/// </summary>
		public void InitiatePurchase(Product product) { listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined); }
		public void ConfirmPendingPurchase(Product product) { }
	}

	public interface IAmazonExtensions
	{
		string amazonUserId { get; }
	}

	public interface IAppleExtensions
	{
		void RestoreTransactions(Action<bool> callback);
	}

	class StoreExtensions : IExtensionProvider, IAmazonExtensions, IAppleExtensions
	{
		public string amazonUserId { get { return null; } }
		public T GetExtension<T>() { return (T)(object)this; }
		public void RestoreTransactions(Action<bool> callback) { callback(false); }
	}
}

namespace UnityEngine.Purchasing.Security
{
	public interface IPurchaseReceipt
	{
		string productID { get; }
	}

	public class GooglePlayReceipt : IPurchaseReceipt
	{
		public string productID { get; }
		public string packageName { get; }
	}

	public class IAPSecurityException : Exception { }

	public class InvalidReceiptDataException : IAPSecurityException { }

	// The store keys can't be had here, so every receipt is refused.
	public class CrossPlatformValidator
	{
		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) { }

		public IPurchaseReceipt[] Validate(string unityIAPReceipt) { throw new IAPSecurityException(); }
	}

	public class GooglePlayTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}

	public class AppleTangle
	{
		public static byte[] Data() { return new byte[0]; }
	}
}
