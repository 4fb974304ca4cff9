using UnityEngine;

/// <summary>
/// The store: the credit packs and the video offer, sorted as the scoring rules say. Choosing a
/// pack starts its purchase; back returns through the get-credits screen to where the player was.
/// </summary>
public class UIStateIAP : IUIStateBehaviour
{
    public PRButton BackButton;
    public IAPPageDelegate Page;
    public ScoreHeader ScoreHeader;

    private bool m_filled;

    public override void Init()
    {
        BackButton.ButtonClicked += Back;
        Page.Selected += ItemSelected;
    }

    private void ItemSelected(IAPItemDelegate item)
    {
        if (item.ItemData.IAPType == IAPItem.IAPItemType.Credits)
            GameController.StoreFront.Purchase(item.ItemData.StoreData);
    }

    public override void Activate()
    {
        gameObject.SetActive(true);
        ScoreHeader.Show();
        // The items are known once the store is ready.
        if (!m_filled && GameController.StoreFront.Items != null)
        {
            Page.SetData(GameController.StoreFront.GetItemsSorted());
            Page.ItemGrid.Reposition();
            m_filled = true;
        }
    }

    public override void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public override void Back()
    {
        GameController.UI.ChangeState(UIController.State.GetCredits);
    }

    public override void ConnectionStateChanged(bool isOnline)
    {
        // Purchases go to the store, not the server.
    }
}
