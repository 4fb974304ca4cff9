/*
 * Shows or hides the highlight object of one page marker.
 */
using UnityEngine;

public class PageIndicator : MonoBehaviour {

	public GameObject HighlightEffect;

	public void Highlight(bool isHighlighted)
	{
		HighlightEffect.SetActive(isHighlighted);
	}
}
