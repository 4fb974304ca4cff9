/*
 * Draws a number with digit sprites: a single sprite for values below 10, or separate tens and
 * ones sprites from 10 up, plus an optional "/max" postfix. With medals enabled, values below 4
 * use medal sprites instead, and those medal values also drop the postfix.
 */
using UnityEngine;

public class NumberLabel : MonoBehaviour 
{
	public UILabel Postfix;
	public UILabel OnesOnlyPostfix;
	public UISprite OnesOnly;
	public UISprite Ones;
	public UISprite Tens;
	
	// -1 until the first SetData, so a first 0 is drawn too
	private int m_number = -1;
	private int m_maxNumber;
	private bool m_highlightMedals;
	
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
	
	private string[] m_numbersMedal = {
		"number_0",
		"1st_medal",
		"2nd_medal",
		"3rd_medal"		
	};

	public void SetData(int newValue, int newMax, bool highlightMedals = true, bool showPostfix = true)
	{
		m_maxNumber = newMax;
		// The digits are redrawn when the value or the medal flag changes; the postfix always
		// follows the new maximum and flags.
		if(m_number != newValue || m_highlightMedals != highlightMedals)
		{
			m_number = newValue;
			m_highlightMedals = highlightMedals;
			// With medals on, 1, 2 and 3 map to medal sprites and 0 keeps the plain zero; for
			// example, 2 shows the second-place medal.
			if(m_number < 4 && highlightMedals)
			{
				OnesOnly.spriteName = m_numbersMedal[newValue%10];
				OnesOnly.MakePixelPerfect();
			}
			else if(m_number < 10)
			{
				OnesOnly.spriteName = m_numbers[newValue%10];
				OnesOnly.MakePixelPerfect();
			}
			else
			{
				Ones.spriteName = m_numbers[newValue%10];
				Ones.MakePixelPerfect();
			}
			
			if(m_number < 10)
			{
				OnesOnly.gameObject.SetActive(true);
				Tens.gameObject.SetActive(false);
				Ones.gameObject.SetActive(false);
			}
			else
			{
				OnesOnly.gameObject.SetActive(false);
				Ones.gameObject.SetActive(true);
				Tens.gameObject.SetActive(true);
				// Only two digits are drawn: 123 gives tens 12 % 10 = 2 and ones 3, so it shows
				// 23.
				int tens = newValue / 10;
				Tens.spriteName = m_numbers[tens%10];
				Tens.MakePixelPerfect();
			}	
		}
		RefreshPostfix(highlightMedals, showPostfix);
	}
	
	private void RefreshPostfix(bool highlightMedals, bool showPostfix)
	{
		if(!showPostfix)
		{
			OnesOnlyPostfix.gameObject.SetActive(false);
			Postfix.gameObject.SetActive(false);
			return;
		}
			
		OnesOnlyPostfix.gameObject.SetActive(m_number < 10);
		Postfix.gameObject.SetActive(m_number >= 10);
		
		// Medal values show no postfix: SetData(2, 8) shows only the medal, while SetData(5, 8)
		// shows 5 with "/8".
		if(m_number < 4 && highlightMedals)
		{
			Postfix.text = string.Empty;
			OnesOnlyPostfix.gameObject.SetActive(false);
		}
		else
		{
			Postfix.text = "/" + m_maxNumber;
			OnesOnlyPostfix.text = "/" + m_maxNumber;
		}
	}
}
