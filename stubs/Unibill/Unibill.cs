// Stand-in for the Unibill in-app purchase library. It reads the items from the inventory file in
// the game's Resources (unibillInventory.json.txt) and answers unpaid: every purchase ends in
// onPurchaseFailed. Only a test's own call to CompletePurchaseInTest makes one complete.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;
using UnityEngine;

public enum UnibillState
{
	SUCCESS,
	SUCCESS_WITH_ERRORS,
	CRITICAL_ERROR,
}

public class PurchasableItem
{
	public string Id { get; internal set; }
	public string name { get; internal set; }
	public string localizedPriceString { get; internal set; }
	public decimal priceInLocalCurrency { get; internal set; }
	public string isoCurrencySymbol { get; internal set; }
}

public class PurchaseEvent
{
	public PurchasableItem PurchasedItem { get; internal set; }
}

public static class Unibiller
{
	static readonly Dictionary<string, int> s_purchases = new Dictionary<string, int> ();

	public static event Action<UnibillState> onBillerReady;
	public static event Action<bool> onTransactionsRestored;
	public static event Action<PurchasableItem> onPurchaseCancelled;
	public static event Action<PurchasableItem> onPurchaseFailed;
	public static event Action<PurchaseEvent> onPurchaseCompleteEvent;
	public static event Action<PurchasableItem> onPurchaseDeferred;
	public static event Action<PurchasableItem, int> onDownloadProgressedEvent;
	public static event Action<PurchasableItem, string> onDownloadFailedEvent;
	public static event Action<PurchasableItem, string> onDownloadCompletedEventString;

	public static PurchasableItem[] AllPurchasableItems { get; private set; } = new PurchasableItem[0];

	/// <summary>
	/// Reads the inventory: {"items": [{"id", "name", "price", "currency"}]}; a missing or broken
	/// file is a critical error.
	/// </summary>
	public static void Initialise (object onlyNullPassed)
	{
		TextAsset inventory = Resources.Load<TextAsset> ("unibillInventory.json");
		List<PurchasableItem> items = new List<PurchasableItem> ();
		UnibillState state = UnibillState.SUCCESS;
		try {
			using (JsonDocument doc = JsonDocument.Parse (inventory.bytes))
				foreach (JsonElement e in doc.RootElement.GetProperty ("items").EnumerateArray ()) {
					decimal price = e.GetProperty ("price").GetDecimal ();
					string currency = e.GetProperty ("currency").GetString ();
					items.Add (new PurchasableItem {
						Id = e.GetProperty ("id").GetString (),
						name = e.GetProperty ("name").GetString (),
						priceInLocalCurrency = price,
						isoCurrencySymbol = currency,
						localizedPriceString = price.ToString ("0.00", CultureInfo.InvariantCulture) + " " + currency,
					});
				}
		} catch (Exception ex) {
			Debug.LogError ("Unibill: can't read the inventory: " + ex.Message);
			state = UnibillState.CRITICAL_ERROR;
		}
		AllPurchasableItems = items.ToArray ();
		onBillerReady?.Invoke (state);
	}

	/// <summary>There is no store to pay: the purchase fails.</summary>
	public static void initiatePurchase (PurchasableItem purchasable, string developerPayload)
	{
		onPurchaseFailed?.Invoke (purchasable);
	}

	public static int GetPurchaseCount (PurchasableItem item) { return s_purchases.TryGetValue (item.Id, out int n) ? n : 0; }
}

namespace Unibill.Impl
{
	public static class Util
	{
		public static string ReadAllText (string path) { return System.IO.File.ReadAllText (path); }
	}
}
