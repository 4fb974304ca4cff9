/*
 * Formats a race time in seconds as mm:ss.hh text on a label, skipping the work when the value is
 * unchanged. The private digit helpers map a two-digit value to tens and ones sprite names from
 * m_numbers.
 */
using UnityEngine;

/**
 * This class shows the race time on screen as mm:ss.hh.
 */
public class RaceTimeLabel : MonoBehaviour
{
    public UISprite Tenths;
    public UISprite Hundreths;

    public UISprite SecOnes;
    public UISprite SecTens;

    public UISprite MinOnes;
    public UISprite MinTens;

    public UILabel TimeLabel;

    private int m_min;
    private int m_sec;
    private int m_parts;

    /// <summary>
    /// Starts at -1 so the first SetTime, even with 0, writes the label.
    /// </summary>
    private float m_number = -1;

    private string[] m_numbers = {
        "number_0",
        "number_1",
        "number_2",
        "number_3",
        "number_4",
        "number_5",
        "number_6",
        "number_7",
        "number_8",
        "number_9"
    };

    /**
     * Will also update the display
     */
    public void SetTime(float newValue)
    {
        if (m_number != newValue)
        {
            m_number = newValue;

            // split into minutes, seconds and hundredths
            m_parts = Mathf.FloorToInt((m_number - Mathf.FloorToInt(m_number)) * 100f);
            // Example: 83.456 gives hundredths 45, seconds 83 mod 60 = 23 and minutes 1, so the
            // text is 01:23.45.
            m_sec = Mathf.FloorToInt(m_number) % 60;
            m_min = Mathf.FloorToInt(m_number / 60f);

            string time = string.Empty;
            // Each field is zero-padded to two digits; minutes of 100 or more print all their
            // digits.
            if (m_min < 10)
            {
                time += "0";
            }
            time += m_min;
            time += ":";
            if (m_sec < 10)
            {
                time += "0";
            }
            time += m_sec;
            time += ".";
            if (m_parts < 10)
            {
                time += "0";
            }
            time += m_parts;

            TimeLabel.text = time;
        }
    }

    private void SetMins(int val)
    {
        if (val < 10)
        {
            MinTens.spriteName = m_numbers[0];
        }
        else
        {
            // Values of 10 and up take the tens digit by integer division, so 47 gives number_4
            // and number_7.
            MinTens.spriteName = m_numbers[val / 10];
        }
        MinOnes.spriteName = m_numbers[val % 10];
    }

    private void SetSec(int val)
    {
        if (val < 10)
        {
            SecTens.spriteName = m_numbers[0];
        }
        else
        {
            SecTens.spriteName = m_numbers[val / 10];
        }
        SecOnes.spriteName = m_numbers[val % 10];
    }

    private void SetParts(int val)
    {
        if (val < 10)
        {
            Tenths.spriteName = m_numbers[0];
        }
        else
        {
            Tenths.spriteName = m_numbers[val / 10];
        }
        Hundreths.spriteName = m_numbers[val % 10];
    }
}
