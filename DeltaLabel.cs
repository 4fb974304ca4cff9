/*
 * Shows a signed change as an arrow icon plus its absolute size, or shows nothing when the change
 * is zero.
 */
using UnityEngine;

public class DeltaLabel : MonoBehaviour 
{
	public UISprite Icon;
	public AsyncLabel Label;
	
	public void ActivateLabel()
	{
		Icon.gameObject.SetActive(false);
	}
	
	public void SetDelta(int delta)
	{
		Icon.gameObject.SetActive(true);
		// Positive values get the red down arrow and negative values the green up arrow; for
		// example, -3 shows green with "3".
		if(delta > 0)
		{
			Icon.spriteName = "arrow_red_down";
			Label.SetText( delta.ToString() );
		}
		else if(delta < 0)
		{
			Icon.spriteName = "arrow_green_up";
			Label.SetText( Mathf.Abs(delta).ToString() );
		}
		else
		{
			Icon.gameObject.SetActive(false);
			Label.SetText(string.Empty);
		}
	}
	
	public void Hide()
	{
		Icon.gameObject.SetActive(false);
		Label.SetText(string.Empty);
	}
}
