/*
 * Moves the menu camera between views with HOTween, taking over from the orbit camera. Each public
 * method copies the orbit camera's pose into MenuCam when the orbit camera is active, then shows
 * MenuCam and hides the orbit camera. The look methods tween CameraTransform's local X tilt to -90
 * or 360 degrees, while TriggerAnimation also tweens MenuCam to PositionTarget and can hand back
 * to the orbit camera through TransitionDone.
 */
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;

public class MenuCameraAnimator : MonoBehaviour
{
	public Transform PositionTarget;
    public Transform FromTarget;
    public float TransitionDuration;
    public AnimationCurve Curve;
    public bool LookAtPlanet;
    public GameObject OrbitCam;
    public Transform MenuCam;
    public Transform CameraTransform;
    public bool OrbitAfterTransition;

    /// <summary>
    /// Runs when the position tween ends and copies MenuCam's pose onto the orbit camera, so the
    /// switch shows no jump.
    /// </summary>
    private void TransitionDone()
    {
        if(OrbitAfterTransition)
        {
            OrbitCam.transform.position = MenuCam.transform.position;
            OrbitCam.transform.rotation = MenuCam.transform.rotation;
            MenuCam.gameObject.SetActive( false );
            OrbitCam.SetActive( true );
        }
    }

    public void AnimatedLookUp( TweenDelegate.TweenCallback callback = null )
    {
        if ( OrbitCam.activeSelf )
        {
            MenuCam.position = OrbitCam.transform.position;
            MenuCam.rotation = OrbitCam.transform.rotation;
        }
        
        MenuCam.gameObject.SetActive( true );
        OrbitCam.SetActive( false );
        // Unity reports local angles in the 0 to 360 range, so a raised tilt of -90 reads as 270
        // and anything past 5 degrees counts as raised; the callback still runs when no tween is
        // made.
        if ( Mathf.Abs( CameraTransform.localEulerAngles.x ) > 5.0f )
        {
            // Already looking up
            if( callback != null )
                callback();
            return;
        }
        TweenParms transitionParams = new TweenParms().Prop( "localEulerAngles", -90.0f * Vector3.right ).Ease( Curve );
        if ( callback != null )
            transitionParams.OnComplete( callback );

        HOTween.To( CameraTransform, TransitionDuration, transitionParams );
    }

    public void AnimatedLookDown( TweenDelegate.TweenCallback callback = null )
    {
        if ( OrbitCam.activeSelf )
        {
            MenuCam.position = OrbitCam.transform.position;
            MenuCam.rotation = OrbitCam.transform.rotation;
        }

        MenuCam.gameObject.SetActive( true );
        OrbitCam.SetActive( false );
        if ( Mathf.Abs( CameraTransform.localEulerAngles.x ) < 5.0f )
        {
            // Already looking down
            Debug.Log( "Already looking down" );
            if ( callback != null )
                callback();
            return;
        }
        // Tweening toward 360 instead of 0 takes a read tilt of 270 forward by 90 degrees to the
        // lowered view, rather than back through 270 degrees.
        TweenParms transitionParams = new TweenParms().Prop( "localEulerAngles", 360.0f * Vector3.right ).Ease( Curve );
        if ( callback != null )
            transitionParams.OnComplete( callback );

        HOTween.To( CameraTransform, TransitionDuration, transitionParams );
    }

    /// <summary>
    /// Snaps without tweening; the orbit pose is not copied because MenuCam is placed at pos
    /// anyway.
    /// </summary>
    public void MoveAndLookUp( Transform pos )
    {
        MenuCam.position = pos.position;
        MenuCam.rotation = pos.rotation;
        CameraTransform.localEulerAngles = -90.0f * Vector3.right;
        MenuCam.gameObject.SetActive( true );
        OrbitCam.SetActive( false );
    }

	public void TriggerAnimation( TweenDelegate.TweenCallback callback = null, bool isSmooth = true )
    {
        // The track's menu camera point, when a track exists, replaces the PositionTarget set on
        // the component.
        if ( GameController.RaceController.Track != null )
        {
            PositionTarget = GameController.RaceController.Track.GetMenuCameraPosition();
        }
        if ( OrbitCam.activeSelf )
        {
            MenuCam.position = OrbitCam.transform.position;
            MenuCam.rotation = OrbitCam.transform.rotation;
        }
        
        MenuCam.gameObject.SetActive( true );
        OrbitCam.SetActive( false );

        // A snap puts MenuCam at the target first, yet the tweens below still run for the full
        // duration, so both completion callbacks still fire.
        if(!isSmooth)
        {
            MenuCam.transform.position = PositionTarget.position;
            MenuCam.transform.rotation = PositionTarget.rotation;
        }
        
        TweenParms smoothParams = new TweenParms().Prop( "position", PositionTarget.position ).Ease( Curve );
        // Position and rotation tween separately over the same duration; only the position tween
        // hands over to the orbit camera and only the rotation tween runs the caller's callback.
        smoothParams.OnComplete( TransitionDone );
        HOTween.To( MenuCam, TransitionDuration, smoothParams );

        TweenParms rotationParams = new TweenParms().Prop( "rotation", PositionTarget.rotation ).Ease( Curve );
        if ( callback != null )
            rotationParams.OnComplete( callback );
        HOTween.To( MenuCam, TransitionDuration, rotationParams );

        if(LookAtPlanet)
        {
            // With LookAtPlanet the tilt is lowered only when it is raised past 5 degrees; without
            // it the camera is always tilted up.
            if ( Mathf.Abs( CameraTransform.localEulerAngles.x ) > 5.0f )
            {
                TweenParms planetParams = new TweenParms().Prop( "localEulerAngles", 360.0f * Vector3.right ).Ease( Curve );
                HOTween.To( CameraTransform, TransitionDuration, planetParams );
            }
        }
        else
        {
            TweenParms trackParams = new TweenParms().Prop( "localEulerAngles", -90.0f * Vector3.right ).Ease( Curve );
            HOTween.To( CameraTransform, TransitionDuration, trackParams );
        }
    }
}
