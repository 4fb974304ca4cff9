/*
 * Shows one shop entry, either a credit pack or a free video offer, and raises Selected with
 * itself when its purchase button is clicked. SetData picks the layout from the item type and
 * toggles which of the two credit panels is visible.
 */
using UnityEngine;

public class IAPItemDelegate : MonoBehaviour 
{
	public delegate void OnSelected(IAPItemDelegate sender);
	
	public UILabel Tickets;
	public UILabel Price;
	public UISprite Icon;
	public PRButton PurchaseButton;
	public GameObject IAPCredits;
	public GameObject VideoCredits;
	public IAPItem ItemData;
	
	public OnSelected Selected;
	
	void Start()
	{
		PurchaseButton.ButtonClicked += PurchaseClicked;
	}
	
	public void SetData(IAPItem item)
	{
		ItemData = item;
		// Item types other than these two leave the widgets as they are.
		switch(ItemData.IAPType)
		{
		case IAPItem.IAPItemType.Credits:
			SetCreditsInfo();
			break;
		case IAPItem.IAPItemType.VideoAd:
			SetVideoInfo();
			break;
		}
	}
	
	private void SetVideoInfo()
	{
		Price.text = "FREE";
		Icon.spriteName = "bundle_videos";
		Icon.MakePixelPerfect();
		// The offer text depends on whether any videos are available at the moment SetData runs;
		// it is not refreshed afterwards.
		if(VideoAds.VideoCount() > 0)
		{
			VideoCredits.GetComponent<UILabel>().text = "Watch videos to get credits";
		}
		else
		{
			VideoCredits.GetComponent<UILabel>().text = "Check later";
		}
		VideoCredits.SetActive(true);
		IAPCredits.SetActive(false);
	}
	
	private void SetCreditsInfo()
	{
		Tickets.text = Scoring.GetIAPItemCreditAmount(ItemData.StoreData.Id).ToString();
		Price.text = ItemData.StoreData.localizedPriceString;
		VideoCredits.SetActive(false);
		IAPCredits.SetActive(true);
		// Each known store id maps to one bundle sprite; an unknown id keeps whatever sprite the
		// icon already had before it is resized.
		switch(ItemData.StoreData.Id)
		{
		case "com.valrerex.fastsideofthemoon.credit_pack_small":
			Icon.spriteName = "bundle_a";
			break;
		case "com.valrerex.fastsideofthemoon.credit_pack_medium":
			Icon.spriteName = "bundle_b";
			break;
		case "com.valrerex.fastsideofthemoon.credit_pack_big":
			Icon.spriteName = "bundle_c";
			break;
		case "com.valrerex.fastsideofthemoon.credit_pack_large":
			Icon.spriteName = "bundle_d";
			break;
		case "com.valrerex.fastsideofthemoon.credit_pack_extralarge":
			Icon.spriteName = "bundle_e";
			break;
		case "com.valrerex.fastsideofthemoon.credit_pack_xxl":
			Icon.spriteName = "bundle_f";
			break;
		}
		Icon.MakePixelPerfect();
	}
	
	private void PurchaseClicked()
	{
		if(Selected != null)
		{
			Selected(this);
		}
	}
}
