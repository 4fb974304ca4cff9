/*
 * Shows a participant's flag with fade and scale animations, or hides it.
 */
using UnityEngine;

public class ParticipantFlagDelegate : MonoBehaviour 
{
	public UISprite Background;
	public UISprite Flag;

	public void AnimateFlag(string flagName)
	{
		Flag.spriteName = flagName;

		Flag.gameObject.SetActive(true);
		// Each tween is reset before playing, so every call replays it from the start.
		Flag.GetComponentInChildren<TweenAlpha>().ResetToBeginning();
		Flag.GetComponentInChildren<TweenAlpha>().PlayForward();
		Flag.GetComponentInChildren<TweenScale>().ResetToBeginning();
		Flag.GetComponentInChildren<TweenScale>().PlayForward();
	}

	public void HideFlag()
	{
		Flag.gameObject.SetActive(false);
	}
}
