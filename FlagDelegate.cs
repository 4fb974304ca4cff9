/*
 * One selectable flag tile whose sprite name is the flag value; clicking it, or calling Select,
 * raises Selected with the tile itself.
 */
using UnityEngine;

public class FlagDelegate : MonoBehaviour
{
	public delegate void OnSelected(FlagDelegate sender);
	
	public GameObject HighlightEffect;
	public UISprite Flag;
	public OnSelected Selected;
	
	public void SetData(string flag)
	{
		Flag.spriteName = flag;
	}
	
	public string GetFlag()
	{
		return Flag.spriteName;
	}
	
	public void Highlight(bool highlight)
	{
		HighlightEffect.SetActive(highlight);
	}
	
	public void Select()
	{
		if(Selected != null)
		{
			Selected(this);
		}
	}
	
	private void OnClick()
	{
		Select();
	}
}
