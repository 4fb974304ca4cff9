/*
 * Draws a non-negative integer with one sprite per digit. Sprite names come from m_numbers by
 * digit value, and each sprite is scaled to FontHeight while keeping the sprite's proportions.
 * SetData picks the layout: left alignment fills slots from the first, right alignment from the
 * last, and unused slots are hidden. With more digits than slots, left alignment shows the leading
 * digits and right alignment the trailing ones. A negative value yields no digit, so every slot is
 * hidden.
 */
using System.Collections.Generic;
using UnityEngine;

public class BigNumberLabel : MonoBehaviour
{
    public enum Alignment { 
        Left,
        Right
    }

    public List<UISprite> Digits;
    public int FontHeight;
    public Alignment Align;

    private int m_number;
    private int m_maxNumber;
    private string[] m_numbers = new string[] {
        "number_0",
        "number_1",
        "number_2",
        "number_3",
        "number_4",
        "number_5",
        "number_6",
        "number_7",
        "number_8",
        "number_9"}; 

    public void SetData(int newValue)
    {
        m_number = newValue;
        
        if(Align == Alignment.Left)
            FormatLeftAlign();
        else
            FormatRightAlign();
    }

    private void FormatLeftAlign()
    {
        //Count the numbers
        List<int>numbers = new List<int>();
        int tmpNumber = m_number;
        // Splits most significant first: 507 inserts 7, then 0, then 5 at the front, giving [5, 0,
        // 7].
        while (tmpNumber > 0)
        {
            numbers.Insert(0, tmpNumber % 10);
            tmpNumber /= 10;
        }
        // The loop yields nothing for 0, so a single 0 digit is added.
        if (m_number == 0)
        { //Number is 0
            numbers.Add(0);
        }

        //Depending on the count, we adjust the size of the widgets
        for (int i = 0; i < Digits.Count; i++)
        {
            if (i < numbers.Count)
            {
                //That many digits visible
                Digits[i].gameObject.SetActive(true);

                //Generate the correct sprite
                Digits[i].spriteName = m_numbers[numbers[i]];
                Digits[i].MakePixelPerfect();
                
                //Set size
                float aspectRatio = Digits[i].aspectRatio;
                Digits[i].height = FontHeight;
                // Width follows the new sprite's ratio: ratio 0.6 at FontHeight 40 gives 24.
                Digits[i].width = Mathf.RoundToInt(aspectRatio * FontHeight);

                Digits[i].leftAnchor.absolute = 0;
                Digits[i].topAnchor.absolute = 0;
                Digits[i].bottomAnchor.absolute = 0;
                Digits[i].rightAnchor.absolute = Mathf.RoundToInt(aspectRatio * FontHeight);
            }
            else
            {
                //Hide
                Digits[i].gameObject.SetActive(false);
            }
        }
    }

    private void FormatRightAlign()
    {
        //Count the numbers
        List<int> numbers = new List<int>();
        int tmpNumber = m_number;
        while (tmpNumber > 0)
        {
            // Appends least significant first: 507 gives [7, 0, 5], so with four slots the last
            // slot shows 7, then 0, then 5, and the first slot is hidden.
            numbers.Add(tmpNumber % 10);
            tmpNumber /= 10;
        }
        if (m_number == 0)
        {//Number is 0
            numbers.Add(0);
        }

        //Depending on the count, we adjust the size of the widgets(Right to left!)
        for (int i = 0; i < Digits.Count; i++)
        {
            if (i < numbers.Count)
            {
                //That many digits visible
                Digits[Digits.Count - 1 - i].gameObject.SetActive(true);

                //Generate the correct sprite
                Digits[Digits.Count - 1 - i].spriteName = m_numbers[numbers[i]];
                Digits[Digits.Count - 1 - i].MakePixelPerfect();

                //Set size
                float aspectRatio = Digits[Digits.Count - 1 - i].aspectRatio;
                Digits[Digits.Count - 1 - i].height = FontHeight;
                Digits[Digits.Count - 1 - i].width = Mathf.RoundToInt(aspectRatio * FontHeight);

                Digits[Digits.Count - 1 - i].leftAnchor.absolute = 0;
                Digits[Digits.Count - 1 - i].topAnchor.absolute = 0;
                Digits[Digits.Count - 1 - i].bottomAnchor.absolute = 0;
                Digits[Digits.Count - 1 - i].rightAnchor.absolute = Mathf.RoundToInt(aspectRatio * FontHeight);
            }
            else
            {
                //Hide
                Digits[Digits.Count - 1 - i].gameObject.SetActive(false);
            }
        }
    }
}
