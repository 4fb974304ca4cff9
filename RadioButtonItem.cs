/*
 * One selectable button in a radio group: a click on its PRButton is forwarded as ItemSelected
 * with this item's Index, and SetHighlight swaps the background sprite, text colour and outline
 * between the highlight and normal settings.
 */
using UnityEngine;

/**
 * This is part of a set of buttons that will be highlighted in a "radio button" fashion.
 */
public class RadioButtonItem : MonoBehaviour
{
    public delegate void OnItemSelected(int index);

    public PRButton Button;
    public UILabel Label;
    public UISprite Background;

    public string HighlightBackground;
    public Color HighlightFont;
    public Color HighlightOutline;

    public string NormalBackground;
    public Color NormalFont;
    public Color NormalOutline;

    /// <summary>
    /// Set by the owning RadioButton from the item's place in its Buttons list.
    /// </summary>
    public int Index;

    public OnItemSelected ItemSelected;

    void Start()
    {
        Button.ButtonClicked += Clicked;
    }

    public void SetHighlight(bool isOn)
    {
        if (isOn)
        {
            Background.spriteName = HighlightBackground;
            Label.color = HighlightFont;
            Label.effectColor = HighlightOutline;
        }
        else
        {
            Background.spriteName = NormalBackground;
            Label.color = NormalFont;
            Label.effectColor = NormalOutline;
        }
    }

    private void Clicked()
    {
        if (ItemSelected != null)
        {
            ItemSelected(Index);
        }
    }
}
