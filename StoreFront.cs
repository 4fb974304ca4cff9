/*
 * Wraps the Unibiller purchase API in a lazily created singleton that exposes the store's items
 * and raises events for a purchase UI. The constructor subscribes to the biller's callbacks and
 * starts initialisation. Items is filled only once onBillerReady runs, and OnStoreFrontReady is
 * raised after that, so callers should wait for that event before reading Items or sorting them. A
 * completed purchase is matched against Items, adds credits to the career, plays a sound and is
 * reported to Tracking.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;


public class StoreFront
{
	public delegate void OnAdFreePurchased();
	/// <summary>
	/// Raised for every completed purchase that matches an item in Items, whichever item it was.
	/// </summary>
	public event OnAdFreePurchased AdFreePurchased = null;

	public delegate void StoreFrontEvent();
	public event StoreFrontEvent OnStoreFrontReady = null;

	/// <summary>
	/// Stays null until the biller reports ready; it holds one video-ad entry followed by one
	/// Credits entry per purchasable item.
	/// </summary>
	public List<IAPItem> Items;
	/// <summary>
	/// Summed from the biller's per-item counts in InitWithItems, then raised by one for each later
	/// matched purchase.
	/// </summary>
	public int PurchaseCount;
	private Dictionary<string, int> m_creditMap;

	private static StoreFront s_instance;
	public static StoreFront Instance
	{
		get 
		{
			if (s_instance == null)
			{
				s_instance = new StoreFront();
			}
			return s_instance;
		}
	}


	/// <summary>
	/// Builds the credit map before the biller setup begins.
	/// </summary>
	private StoreFront()
	{
		InitWithDummyStuff();
		InitUnibill();
	}



	public void Purchase(PurchasableItem item)
	{
		Unibiller.initiatePurchase(item, string.Empty);
	}

	/// <summary>
	/// Works on a copy, so Items keeps its order. The video-ad entry is placed first or last by
	/// GetSortVideoFirst and never reaches the price comparison, because it has no StoreData. The
	/// other entries are ordered by price, with sortingFactor flipping the order: with ascending
	/// set, 0.99 against 4.99 returns -1, so 0.99 comes first; with descending set it returns 1.
	/// </summary>
	public List<IAPItem> GetItemsSorted()
	{
		List<IAPItem> sortedItems = new List<IAPItem>(Items);
		var sortingFactor = (Scoring.GetSortIAPAscending() ? 1 : -1);
		sortedItems.Sort(delegate(IAPItem x, IAPItem y) {
			if (x.IAPType == IAPItem.IAPItemType.VideoAd)
			{
				return Scoring.GetSortVideoFirst() ? -1 : 1;
			}
			if (y.IAPType == IAPItem.IAPItemType.VideoAd)
			{
				return Scoring.GetSortVideoFirst() ? 1 : -1;
			}
			if (x.StoreData.priceInLocalCurrency < y.StoreData.priceInLocalCurrency)
			{
				return -sortingFactor;
			}
			else if (x.StoreData.priceInLocalCurrency > y.StoreData.priceInLocalCurrency)
			{
				return sortingFactor;
			}
			return 0;
		});

		return sortedItems;
	}

	private void InitWithDummyStuff()
	{
		m_creditMap = new Dictionary<string, int>();
		m_creditMap.Add("com.valrerex.fastsideofthemoon.credit_pack_small", 10000);
		m_creditMap.Add("com.valrerex.fastsideofthemoon.credit_pack_medium", 30000);
		m_creditMap.Add("com.valrerex.fastsideofthemoon.credit_pack_big", 70000);
		m_creditMap.Add("com.valrerex.fastsideofthemoon.credit_pack_large", 150000);
		m_creditMap.Add("com.valrerex.fastsideofthemoon.credit_pack_extralarge", 350000);
		m_creditMap.Add("com.valrerex.fastsideofthemoon.credit_pack_xxl", 800000);
	}

	/// <summary>
	/// If the inventory resource cannot be loaded, no handlers are attached and the biller is never
	/// started, so onBillerReady never runs and Items stays null.
	/// </summary>
	private void InitUnibill()
	{
		if (Resources.Load("unibillInventory.json") == null)
		{
			Debug.LogError("You must define your purchasable inventory within the inventory editor!");
			return;
		}
		Unibiller.onBillerReady += onBillerReady;
		Unibiller.onTransactionsRestored += onTransactionsRestored;
		Unibiller.onPurchaseCancelled += onCancelled;
		Unibiller.onPurchaseFailed += onFailed;
		Unibiller.onPurchaseCompleteEvent += onPurchased;
		Unibiller.onPurchaseDeferred += onDeferred;
		Unibiller.onDownloadProgressedEvent += (item, progress) => {
			Debug.Log(item.name + " " + progress);
		};
		Unibiller.onDownloadFailedEvent += (item, error) => {
			Tracking.ErrorEvent(Tracking.ErrorEvents.IAPDownloadFailed, error);
		};
		// Logs every downloaded file name, and prints the content of .txt files under 10000 bytes.
		Unibiller.onDownloadCompletedEventString += (item, directory) => {
			Debug.Log("Completed download: " + item.name);
			foreach (FileInfo file in new DirectoryInfo(directory).GetFiles())
			{
				Debug.Log(file.Name);
				if (file.Name.EndsWith("txt") && file.Length < 10000)
				{
					Debug.Log(Unibill.Impl.Util.ReadAllText(file.FullName));
				}
			}
		};
		// Called last, so every handler is already attached when the biller reports back.
		Unibiller.Initialise(null);
	}

	/// <summary>
	/// Rebuilds Items and PurchaseCount from scratch, so calling it again replaces the earlier
	/// state rather than adding to it.
	/// </summary>
	private void InitWithItems(PurchasableItem[] items)
	{
		Items = new List<IAPItem>();
		PurchaseCount = 0;
		IAPItem videoAdItem = new IAPItem();
		videoAdItem.IAPType = IAPItem.IAPItemType.VideoAd;
		videoAdItem.StoreData = null;
		videoAdItem.PurchaseCount = 0;
		Items.Add(videoAdItem);

		foreach (PurchasableItem item in items)
		{
			IAPItem iapItem = new IAPItem();
			iapItem.IAPType = IAPItem.IAPItemType.Credits;
			iapItem.StoreData = item;
			iapItem.PurchaseCount = Unibiller.GetPurchaseCount(item);
			PurchaseCount += iapItem.PurchaseCount;
			Items.Add(iapItem);
		}
	}

	private void onBillerReady(UnibillState state)
	{
		InitWithItems(Unibiller.AllPurchasableItems);
		if (OnStoreFrontReady != null)
		{
			OnStoreFrontReady();
		}
	}

	private void onTransactionsRestored(bool success)
	{
		Debug.Log("Transactions restored.");
	}

	private void onPurchased(PurchaseEvent e)
	{
		Debug.Log("Purchase OK: " + e.PurchasedItem.Id);
		// Skips the video-ad entry, whose StoreData is null, so only store items can match.
		IAPItem item = Items.Find(x => (x.StoreData != null && x.StoreData.Id==e.PurchasedItem.Id));
		if (item==null)
		{
			Tracking.ErrorEvent(Tracking.ErrorEvents.IAPItemNotFound, e.PurchasedItem.Id);
			return;
		}
		PurchaseCount++;
		if (AdFreePurchased != null)
		{
			AdFreePurchased();
		} 
		
		GameController.RaceController.Career.AddCredits(Scoring.GetIAPItemCreditAmount(e.PurchasedItem.Id));
		AudioManager.PlaySfx("iap_purchased");
		// The price goes to Tracking in hundredths of the local currency: 0.99 becomes 99, and any
		// further fraction is cut off by the int cast.
		Tracking.BusinessEvent(Tracking.BusinessEvents.IAPPuchased, e.PurchasedItem.Id, e.PurchasedItem.isoCurrencySymbol, (int)(100m * e.PurchasedItem.priceInLocalCurrency));
	}

	private void onCancelled(PurchasableItem item)
	{
		Debug.Log("Purchase cancelled: " + item.Id);
		Tracking.GameEvent(Tracking.GameEvents.IAPCancelled, item.Id);
	}

	private void onDeferred(PurchasableItem item)
	{
		Debug.Log("Purchase deferred blud: " + item.Id);
	}

	private void onFailed(PurchasableItem item)
	{
		Debug.Log("Purchase failed: " + item.Id);
		Tracking.ErrorEvent(Tracking.ErrorEvents.IAPFailed, item.Id);
	}
}
