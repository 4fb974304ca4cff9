/*
 * Slides a target transform horizontally between the left and right x edges of a widget's drawing
 * area using HOTween. Direction decides which edge counts as shown: for ShowLeft, Show moves to
 * the left edge and Hide to the right, and ShowRight swaps them. The instant variants jump to the
 * edge without tweening.
 */
using UnityEngine;
using Holoville.HOTween;

public class ObjectSlider : MonoBehaviour 
{
	public enum SlideDirection
	{
		ShowLeft,
		ShowRight
	}
	
	public Transform TargetRoot;
	public float Duration;
	public UIWidget AnimationBoundaries;
	
	public SlideDirection Direction;
	
	private Tweener m_tweener;
	
	public void Show() 
	{
		switch(Direction)
		{
			case SlideDirection.ShowLeft: SlideLeft(); break;
			case SlideDirection.ShowRight: SlideRight(); break;
		}
	}
	
	public void Hide()
	{
		switch(Direction)
		{
			case SlideDirection.ShowLeft: SlideRight(); break;
			case SlideDirection.ShowRight: SlideLeft(); break;
		}
	}
	
	public void InstantShow()
	{
		switch(Direction)
		{
			case SlideDirection.ShowLeft: SnapLeft(); break;
			case SlideDirection.ShowRight: SnapRight(); break;
		}
	}
	
	public void InstantHide()
	{
		switch(Direction)
		{
			case SlideDirection.ShowLeft: SnapRight(); break;
			case SlideDirection.ShowRight: SnapLeft(); break;
		}
	}
	
	private void SlideLeft()
	{
		// Each slide first snaps to the opposite edge, so it always starts from the far side even
		// mid-animation, and the snap kills any running tween so two tweens never fight over the
		// position.
		SnapRight();
		AnimateTo(AnimationBoundaries.drawingDimensions.x);
	}
	
	private void SlideRight()
	{
		SnapLeft();
		AnimateTo(AnimationBoundaries.drawingDimensions.z);
	}
	
	private void AnimateTo(float to)
	{
		Vector3 target = SetLocalX(to);
		TweenParms parms = new TweenParms();
		parms.Prop("localPosition", target);
		m_tweener = HOTween.To(TargetRoot, Duration, parms);
	}
	
	private void SnapLeft()
	{
		KillExisting();
		TargetRoot.localPosition = SetLocalX(AnimationBoundaries.drawingDimensions.x);
	}
	
	private void SnapRight()
	{
		KillExisting();
		TargetRoot.localPosition = SetLocalX(AnimationBoundaries.drawingDimensions.z);
	}
	
	private void KillExisting()
	{
		if(m_tweener != null)
		{
			m_tweener.Kill();
		}
	}
	
	/// <summary>
	/// Only x is replaced; y and z keep the target's current values.
	/// </summary>
	private Vector3 SetLocalX(float val)
	{
		Vector3 local = TargetRoot.localPosition;
		local.x = val;
		return local;
	}
}
