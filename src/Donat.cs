/*
 * Handles the results of in-app purchases. Consume unpacks a Google Play receipt and sends its
 * signed data to a GameSparks event. On success it applies the server's balance, level and award
 * to the local profile, then reports the sale to Unity Analytics and to a stats endpoint. Error
 * turns a failure reason into a localized toast. Exchange spends gold on silver or inventory
 * items, and Refresh then redraws the exchanger window's counters.
 */
using System;
using CI.HttpClient;
using CodeStage.AntiCheat.ObscuredTypes;
using GameSparks.Api.Requests;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class Donat : MonoBehaviour
{
	/// <summary>
	/// The receipt JSON holds a Payload string, and that string is itself JSON carrying the signed
	/// purchase data and its signature.
	/// </summary>
	private class GooglePurchaseData
	{
		[Serializable]
		private struct GooglePurchasePayload
		{
			public string json;

			public string signature;
		}

		[Serializable]
		private struct GooglePurchaseReceipt
		{
			public string Payload;
		}

		public string inAppPurchaseData;

		public string inAppDataSignature;

		public GooglePurchaseData(string receipt)
		{
			try
			{
				GooglePurchaseReceipt googlePurchaseReceipt = JsonUtility.FromJson<GooglePurchaseReceipt>(receipt);
				GooglePurchasePayload googlePurchasePayload = JsonUtility.FromJson<GooglePurchasePayload>(googlePurchaseReceipt.Payload);
				inAppPurchaseData = googlePurchasePayload.json;
				inAppDataSignature = googlePurchasePayload.signature;
			}
			catch
			{
				Debug.Log("Could not parse receipt: " + receipt);
				// A receipt that fails to parse leaves both fields empty rather than null, so
				// Consume still builds and sends the event, with empty attributes.
				inAppPurchaseData = string.Empty;
				inAppDataSignature = string.Empty;
			}
		}
	}

	public void Consume(Product product)
	{
		GooglePurchaseData googlePurchaseData = new GooglePurchaseData(product.receipt);
		new LogEventRequest().SetEventKey("googlePlayBuyGoods").SetEventAttribute("signature", googlePurchaseData.inAppDataSignature).SetEventAttribute("signedData", googlePurchaseData.inAppPurchaseData).SetEventAttribute("uniqueTransactionByPlayer", "false").SetEventAttribute("productId", product.definition.storeSpecificId).Send(delegate(LogEventResponse response)
		{
			if (!response.HasErrors)
			{
				GSData scriptData = response.ScriptData;
				int? errorCode = scriptData.GetInt("errorCode");
				// Only an errorCode of 0 in the script data credits anything; any other code shows
				// a payment check error toast.
				if (errorCode.Value == 0)
				{
					string shortCode = scriptData.GetString("shortCode");
					int? balanceValue = scriptData.GetInt("balance");
					int balance = balanceValue.Value;
					int? awardValue = scriptData.GetInt("award");
					int award = awardValue.Value;
					int? newLevelValue = scriptData.GetInt("newLevel");
					int newLevel = newLevelValue.Value;
					// The server returns the new level and balance totals. The award value is used
					// only for the toast and analytics.
					ProfileManager.SetLevel(newLevel);
					ProfileManager.Refresh();
					MoneyTransaction.Type typeAward = (MoneyTransaction.Type)scriptData.GetInt("typeAward").Value;
					MoneyTransaction.SetMoney(balance, typeAward);
					// Only silver and gold awards get a toast. Other award types still go to
					// SetMoney but show no message.
					if (typeAward == MoneyTransaction.Type.Silver)
					{
						GameToast.showToast(Lang.mess["you_are_credited"] + ": " + award + " " + Lang.mess["silvera"]);
					}
					if (typeAward == MoneyTransaction.Type.Gold)
					{
						GameToast.showToast(Lang.mess["you_are_credited"] + ": " + award + " " + Lang.mess["golda"]);
					}
					Analytics.Transaction(shortCode, award, typeAward.ToString());
					// This stats report ignores the reply through an empty callback. The nickname
					// is URL-escaped, and a null nickname is sent as an empty string.
					new HttpClient().GetString(new Uri("http://offroad.example/index.php/stats/paymentsSend?username=" + Uri.EscapeDataString((string)PrefsJSON.GetString("player", "nickname") ?? string.Empty) + "&profile_id=" + UserData.userId + "&product_id=" + shortCode), delegate(HttpResponseMessage<string> r)
					{
					});
				}
				else
				{
					GameToast.showToast("Ошибка проверки платежа");
				}
			}
			else
			{
				Debug.Log("Purchase error: " + response.Errors.JSON);
			}
		});
	}

	public void Error(Product product, PurchaseFailureReason purchaseFailureReason)
	{
		// DuplicateTransaction, ExistingPurchasePending, ProductUnavailable and Unknown share one
		// generic message and are told apart by the suffixes №1 to №4. PurchasingUnavailable and
		// SignatureInvalid share a "please repeat" message.
		switch (purchaseFailureReason)
		{
		case PurchaseFailureReason.DuplicateTransaction:
			GameToast.showToast(Lang.mess["shop_erorr"] + " №1");
			break;
		case PurchaseFailureReason.ExistingPurchasePending:
			GameToast.showToast(Lang.mess["shop_erorr"] + " №2");
			break;
		case PurchaseFailureReason.PaymentDeclined:
			GameToast.showToast(Lang.mess["shop_erorr_decline"]);
			break;
		case PurchaseFailureReason.ProductUnavailable:
			GameToast.showToast(Lang.mess["shop_erorr"] + " №3");
			break;
		case PurchaseFailureReason.PurchasingUnavailable:
			GameToast.showToast(Lang.mess["show_error_please_repeat"]);
			break;
		case PurchaseFailureReason.SignatureInvalid:
			GameToast.showToast(Lang.mess["show_error_please_repeat"]);
			break;
		case PurchaseFailureReason.UserCancelled:
			GameToast.showToast(Lang.mess["shop_erorr_canceled"]);
			break;
		case PurchaseFailureReason.Unknown:
			GameToast.showToast(Lang.mess["shop_erorr"] + " №4");
			break;
		}
	}

	public void GetFreeMoney()
	{
	}

	public void Exchange(int typeComponent)
	{
		// Each case spends gold first and grants something only if DeleteMoney returns true. For
		// example, case 0 trades 1000 gold for 10000 silver, while the other cases add one unit of
		// the inventory id equal to the case value. An unmatched value grants nothing.
		switch (typeComponent)
		{
		case 0:
			if (MoneyTransaction.DeleteMoney(1000, MoneyTransaction.Type.Gold))
			{
				MoneyTransaction.AddMoney(10000, MoneyTransaction.Type.Silver);
			}
			break;
		case 9627:
			if (MoneyTransaction.DeleteMoney(300, MoneyTransaction.Type.Gold))
			{
				DB.Inventory.Add(typeComponent, 1);
			}
			break;
		case 5291:
			if (MoneyTransaction.DeleteMoney(250, MoneyTransaction.Type.Gold))
			{
				DB.Inventory.Add(typeComponent, 1);
			}
			break;
		case 1705:
			if (MoneyTransaction.DeleteMoney(25, MoneyTransaction.Type.Gold))
			{
				DB.Inventory.Add(typeComponent, 1);
			}
			break;
		}
		// Refresh runs even when nothing was bought, so the window shows current counts either
		// way.
		Refresh();
	}

	public void Refresh()
	{
		// This is a fixed object path under Canvas. The first three labels show inventory counts
		// and the last shows the silver balance.
		Transform exchangerWin = GameObject.Find("Canvas").transform.Find("Exchanger").Find("win");
		exchangerWin.Find("Metal").Find("Text").GetComponent<Text>()
			.text = DB.Inventory.Count(9627).ToString();
		exchangerWin.Find("Spring").Find("Text").GetComponent<Text>()
			.text = DB.Inventory.Count(5291).ToString();
		exchangerWin.Find("Other").Find("Text").GetComponent<Text>()
			.text = DB.Inventory.Count(1705).ToString();
		exchangerWin.Find("Silver").Find("Text").GetComponent<Text>()
			.text = MoneyTransaction.GetMoney(MoneyTransaction.Type.Silver).ToString();
	}
}
