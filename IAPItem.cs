/*
 * Describes a store entry by kind, store data and purchase count, defaulting to credits.
 */
using UnityEngine;

public class IAPItem
{
    public enum IAPItemType
    {
        Credits,
        VideoAd,
        Offerwall
    };

    public IAPItemType IAPType = IAPItemType.Credits;
    public PurchasableItem StoreData = null;
    public int PurchaseCount = 0;
}
