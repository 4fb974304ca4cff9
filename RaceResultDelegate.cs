/*
 * Fills one results row of four labels and a flag; the second overload leaves the third label
 * untouched.
 */
using UnityEngine;

public class RaceResultDelegate : MonoBehaviour 
{
    public UILabel Column1;
    public UILabel Column2;
    public UILabel Column3;
    public UILabel Column4;
    public UISprite Flag;
    public Color HighlightColor;

    public void SetData(string col1, string col2, string flag, string col3, string col4, bool isPlayer)
    {
        Column1.text = col1;
        Column2.text = col2;
        // col4 goes into Column3 and col3 into Column4.
        Column3.text = col4;
        Column4.text = col3;
        Flag.spriteName = flag;

        // Colours change only when isPlayer is set; a row is never reverted to normal colours
        // here.
        if (isPlayer)
        {
            Column1.color = HighlightColor;
            Column2.color = HighlightColor;
            Column3.color = HighlightColor;
            Column4.color = HighlightColor;
        }
    }

    public void SetData(string col1, string col2, string flag, string col3, bool isPlayer)
    {
        Column1.text = col1;
        Column2.text = col2;
        // Here too col3 fills Column4, and Column3 keeps its previous text.
        Column4.text = col3;
        Flag.spriteName = flag;

        if (isPlayer)
        {
            Column1.color = HighlightColor;
            Column2.color = HighlightColor;
            Column4.color = HighlightColor;
        }
    }
}
