using UnityEngine;

/// <summary>
/// The header over the menus: the player's credits and XP level, kept current while shown.
/// </summary>
public class ScoreHeader : MonoBehaviour
{
    public UILabel Credits;
    public UILabel Level;

    public void Show()
    {
        gameObject.SetActive(true);
        Refresh();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    void Update()
    {
        Refresh();
    }

    private void Refresh()
    {
        Career career = GameController.Career;
        if (!career.DataReady)
            return;
        Credits.text = career.Tickets.ToString();
        Level.text = career.XPLevel.ToString();
    }
}
