/*
 * Shows a numeric price next to an icon for its currency and can add to the shown amount.
 */
using UnityEngine;

public class PriceTag : MonoBehaviour
{
    public UILabel Price;
    public UISprite Icon;

    public enum PriceTagIcon
    {
        Ticket,
        CareerXP,
        TeamXP
    }

    public void SetData(int price, PriceTagIcon icon)
    {
        Price.text = price.ToString();

        switch (icon)
        {
            case PriceTagIcon.Ticket:
                Icon.spriteName = "ticket";
                break;
            case PriceTagIcon.CareerXP:
                Icon.spriteName = "diamond";
                break;
            // TeamXP and any other enum value get the trophy icon.
            default:
                Icon.spriteName = "trophy";
                break;
        }
    }

    public void AddPriceValue(int amount)
    {
        int price = 0;
        // The label text is the only store of the price: "120" plus 30 gives "150", and text that
        // is not an integer is left unchanged.
        if (int.TryParse(Price.text, out price))
        {
            Price.text = (price + amount).ToString();
        }
    }
}
