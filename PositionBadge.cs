/*
 * Shows a gold, silver or bronze medal for race positions one to three and hides it for any other
 * position.
 */
using UnityEngine;

public class PositionBadge : MonoBehaviour 
{
    private int m_position = 0;
    public UISprite Medal;

    private string[] m_medals = new string[]
    {
        "medal_gold",
        "medal_silver",
        "medal_bronze"
    };

    private void Start()
    {
        Refresh();
    }

    /// <summary>
    /// Only a changed value triggers a refresh; Start covers the initial position 0, which hides
    /// the medal.
    /// </summary>
    public void SetPosition(int value)
    {
        if (m_position != value)
        {
            m_position = value;
            Refresh();
        }
    }

    private void Refresh()
    {
        if (m_position >= 1 && m_position <= 3)
        {
            Medal.gameObject.SetActive(true);
            // Positions are one-based, so position 2 reads index 1, "medal_silver".
            Medal.spriteName = m_medals[m_position - 1];
        }
        else
        {
            Medal.gameObject.SetActive(false);
        }
    }
}
