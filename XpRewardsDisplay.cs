using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The XP earned in a race, a line for each reason and the total.
/// </summary>
public class XpRewardsDisplay : MonoBehaviour
{
    public UILabel Rewards;
    public UILabel Total;

    public void SetData(Dictionary<string, int> xpEarned)
    {
        string lines = string.Empty;
        int total = 0;
        foreach (KeyValuePair<string, int> earned in xpEarned)
        {
            lines += earned.Key + " +" + earned.Value + "\n";
            total += earned.Value;
        }
        Rewards.text = lines.TrimEnd('\n');
        Total.text = "+" + total + " XP";
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }
}
