/*
 * Sets up in-app purchasing and applies what the player buys. Start builds a catalog from every
 * purchasable universe plus the no-ads product and starts store initialization with this object as
 * the listener. OnInitialized stores the controller and extension provider in static fields, which
 * gate the static buy calls. When the store reports a purchase, ProcessPurchase checks the receipt
 * locally. Only a receipt that validates and names the bought product unlocks anything, and
 * Tenjins.Manager is told about it.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using UnityEngine.Purchasing.Extension;
using SmartUnity.MenuManagers;

namespace Cores.Purchases
{
	public class Manager : SmartUnity.Singleton<Manager>, IStoreListener
	{
		/// <summary>
		/// Fetched in Awake because Start, which Unity runs after Awake, reads its universe list to
		/// build the catalog.
		/// </summary>
		Core core = null;

		static IStoreController storeController;            // The Unity Purchasing system.
		static IExtensionProvider storeExtensionProvider;   // The store-specific Purchasing subsystems.
		/// <summary>
		/// Both references are set together in OnInitialized. If initialization fails they stay
		/// null, and BuyNoAds and RestorePurchases then log and return.
		/// </summary>
		static bool isInitialized { get { return storeController != null && storeExtensionProvider != null; } } // Si l'IAP est initialisé ou pas

		public static bool IsInitialized => isInitialized;

		public static void CreateInstance()
		{
			Instantiate();
		}
		public void Awake()
		{
			core = SmartUnity.DEPRECATEDSingleton<Core>.Instance;
		}
		public void Start()
		{
			// Initialize works asynchronously and answers through OnInitialized or
			// OnInitializeFailed on this object.
			ConfigurationBuilder Builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

			Builder.AddProducts(Products.GenerateList(core.UniverseList));
			Builder.AddProduct(Datas.Data.InAppNoAds, ProductType.NonConsumable);

			UnityPurchasing.Initialize(this, Builder);
		}

		public void OnInitialized(IStoreController _storeController, IExtensionProvider _storeExtensionProvider)
		{
			storeController = _storeController;
			storeExtensionProvider = _storeExtensionProvider;
		}
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			Debug.Log("OnInitializeFailed");
			Debug.Log(error.ToString());
		}

		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs _purchaseEventArgs)
		{
			bool _validPurchase = false;

			// The validator is built from embedded store tangle data and the application
			// identifier. Validate throws IAPSecurityException on a bad receipt, and the catch
			// leaves _validPurchase false.
			CrossPlatformValidator _validator = new CrossPlatformValidator(GooglePlayTangle.Data(), AppleTangle.Data(), Application.identifier);
			try
			{
				// On valide les receipt
				IPurchaseReceipt[] _result = _validator.Validate(_purchaseEventArgs.purchasedProduct.receipt);
				foreach(IPurchaseReceipt _productReceipt in _result)
				{
					// A receipt can list several products, so the purchase counts only if one
					// entry carries the id of the product just bought.
					if(_purchaseEventArgs.purchasedProduct.definition.id == _productReceipt.productID)
					{
						_validPurchase = true;
						break;
					}
				}
			}
			catch(IAPSecurityException)
			{
				Debug.Log("Invalid receipt, not unlocking content");
			}

			// S'il est valide
			if(_validPurchase)
			{
				// On débloque le produit
				ValidPurchaseSearchProduct(_purchaseEventArgs.purchasedProduct.definition);
				Tenjins.Manager.OnProcessPurchase(_purchaseEventArgs);
			}

			// Complete is returned on both paths, so a purchase whose receipt failed validation is
			// not offered again by the store.
			return PurchaseProcessingResult.Complete;
		}
		public void OnPurchaseFailed(Product _product, PurchaseFailureReason _purchaseFailureReason)
		{
		}

		/// <summary>
		/// Débloque le produit acheté
		/// </summary>
		private void ValidPurchaseSearchProduct(ProductDefinition _productDefinition)
		{
			// On debloque l'option adéquate
			if(_productDefinition.id == Datas.Data.InAppNoAds)
			{
				// Saved right away rather than waiting for the save that Saves.Manager does in
				// OnDestroy.
				Saves.Manager.SaveUser.SetNoAds(true);
				Saves.Manager.SaveUser.Save();
				Menus.Settings.HideNoAdsButton();
				if(Menu<Menus.BannerAds>.IsLoaded)
					Menu<Menus.BannerAds>.Unloader.Start();
				return;
			}

			// A null result means the product id matches no universe, and nothing is unlocked.
			Universes.Data _universe = SmartUnity.DEPRECATEDSingleton<Core>.Instance.UniverseList.SearchByProduct(_productDefinition);
			if(_universe != null)
			{
				_universe.Unlock();
				return;
			}
		}

		/// <summary>
		/// Acheter l'option NoAds
		/// </summary>
		public static void BuyNoAds()
		{
			// Si l'IAP n'est pas initialisé
			if(!isInitialized)
			{
				Debug.Log("IAP not initialized ...");
				return;
			}

			Product _product = storeController.products.WithID(Datas.Data.InAppNoAds);
			// WithID gives null for an id missing from the catalog, and availableToPurchase is
			// false when the store does not sell it.
			if(_product != null && _product.availableToPurchase)
			{
				storeController.InitiatePurchase(_product);
				return;
			}

			Debug.Log("Product not available to purchase ...");
		}
		public static void RestorePurchases()
		{
			// Si l'IAP n'est pas initialisé
			if(!isInitialized)
			{
				Debug.Log("IAP not initialized ...");
				return;
			}
		}
	}
}
