/*
 * Reports app sessions, two ad-score events and in-app purchases to the Tenjin client. Whichever
 * entry point runs first creates that client lazily from the API key. Before each connect, at
 * start and on every resume, and whenever consent changes, it opts the user in or out from the
 * consent stored in the user save. Purchases become transactions after the store receipt is
 * unpacked into its payload, purchase data and signature.
 */
using Cores.Datas;
using Cores.Mopubs;
using Cores.Saves;
using SmartUnity;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Purchasing;

namespace Cores.Tenjins
{
	[ExecutionOrder(-2500)]
	public class Manager : SmartUnity.Singleton<Manager>
	{
		static BaseTenjin baseTenjin;

		[RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.AfterSceneLoad)]
		static void AfterSceneLoad()
		{
			Manager.Instantiate();
		}

		//////////////////////////////////////////////////////////////////////////
		// MonoBehaviour Callbacks
		//////////////////////////////////////////////////////////////////////////
		void Start()
		{
			if (baseTenjin == null)
			{
				baseTenjin = Tenjin.getInstance(Data.TenjinApiKey);
			}

			// The opt state is applied before Connect, so the session starts under the user's
			// current choice.
			SetOptInOrOut();
			baseTenjin.Connect();
		}
		void OnEnable()
		{
			Mopubs.Manager.OnConsentStatusChanged += OnConsentStatusChanged;
		}
		void OnDisable()
		{
			Mopubs.Manager.OnConsentStatusChanged -= OnConsentStatusChanged;
		}
		void OnApplicationPause(bool pause)
		{
			// When pause is false the app has resumed, so Connect is called again on each return
			// to the app.
			if (!pause) // new game
			{
				if (baseTenjin == null)
				{
					baseTenjin = Tenjin.getInstance(Data.TenjinApiKey);
				}

				SetOptInOrOut();
				baseTenjin.Connect();
			}
		}

		//////////////////////////////////////////////////////////////////////////
		// Ads reward
		//////////////////////////////////////////////////////////////////////////
		public static void EventAdScore5FirstDay()
		{
			if (baseTenjin == null)
				baseTenjin = Tenjin.getInstance(Data.TenjinApiKey);

			baseTenjin.SendEvent("Ad_score_5_first_day");
		}

		public static void EventAdScore10FirstDay()
		{
			if (baseTenjin == null)
				baseTenjin = Tenjin.getInstance(Data.TenjinApiKey);

			baseTenjin.SendEvent("Ad_score_10_first_day");
		}

		//////////////////////////////////////////////////////////////////////////
		// IAP Success CALLBACK
		//////////////////////////////////////////////////////////////////////////
		public static void OnProcessPurchase(PurchaseEventArgs _purchaseEventArgs)
		{
			// https://docs.tenjin.io/v1.1/ios/2.2/ios/native/ios-event-and-revenue-measurement.html
			double unitPrice = decimal.ToDouble(_purchaseEventArgs.purchasedProduct.metadata.localizedPrice);
			// The price is the store's localized decimal price converted to double, paired with
			// its ISO currency code.
			string currencyCode = _purchaseEventArgs.purchasedProduct.metadata.isoCurrencyCode;

			Dictionary<string, object> wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(_purchaseEventArgs.purchasedProduct.receipt);
			// A receipt that decodes to nothing ends the report without sending a transaction.
			if (wrapper == null)
			{
				return;
			}

			// The receipt wrapper carries a Payload string that is itself JSON and is decoded
			// again below.
			string recepisse = (string)wrapper["Payload"]; // For Codeless IAP
			string productId = _purchaseEventArgs.purchasedProduct.definition.id;

			// For GooglePlay store, you should always include the following 2 facets, which can be parsed from
			// the receipt:
			// - the Google Play receipt, which will be the value of the 'json' key in this wrapper
			// - the signature, which will be in the sibling key within the wrapper
			Dictionary<string, object> payloadWrapper = (Dictionary<string, object>)MiniJson.JsonDecode(recepisse);
			string purchaseToken = (string)payloadWrapper["json"];
			string signature = (string)payloadWrapper["signature"];

			// Quantity is fixed at 1, and the Google Play purchase data is passed as the receipt
			// alongside its signature.
			CompletedAndroidPurchase(productId, currencyCode, 1, unitPrice, purchaseToken, signature);
		}

		static void CompletedAndroidPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string Receipt, string Signature)
		{
			if (baseTenjin == null)
				baseTenjin = Tenjin.getInstance(Data.TenjinApiKey);

			// Android transactions pass a null transaction ID, whereas CompletedIosPurchase passes
			// a null signature instead.
			baseTenjin.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, null, Receipt, Signature);
		}

		static void CompletedIosPurchase(string ProductId, string CurrencyCode, int Quantity, double UnitPrice, string TransactionId, string Receipt)
		{
			if (baseTenjin == null)
				baseTenjin = Tenjin.getInstance(Data.TenjinApiKey);

			baseTenjin.Transaction(ProductId, CurrencyCode, Quantity, UnitPrice, TransactionId, Receipt, null);
		}

		//////////////////////////////////////////////////////////////////////////
		// MOPUB CALLBACK
		//////////////////////////////////////////////////////////////////////////
		void OnConsentStatusChanged()
		{
			// Runs whenever the consent status changes, so a new choice takes effect without
			// waiting for a restart.
			SetOptInOrOut();
		}

		//////////////////////////////////////////////////////////////////////////
		// PRIVACY
		// Disable sending Tenjin requests and storing any event data for this end user
		// https://docs.tenjin.io/v1.1/unity/2.2/unity/tracking-event-rev.html
		//////////////////////////////////////////////////////////////////////////
		void SetOptInOrOut()
		{
			if (baseTenjin == null)
			{
				baseTenjin = Tenjin.getInstance(Data.TenjinApiKey);
			}

			// When SaveUser is null, or consent has not been defined yet, the current opt state is
			// left as it is.
			if (Saves.Manager.SaveUser != null)
			{
				Debug.Log(Saves.Manager.SaveUser);
				if (Saves.Manager.SaveUser.MoPubConsentDefined)
				{
					if (Saves.Manager.SaveUser.MoPubCanCollectPersonalInfo)
					{
						baseTenjin.OptIn();
					}
					else
					{
						baseTenjin.OptOut();
					}
				}
			}
		}
	}
}
