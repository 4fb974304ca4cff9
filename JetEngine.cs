using UnityEngine;
using System;
using System.Collections.Generic;
using Holoville.HOTween;


/// <summary>
/// Drives each side's flame opacity with its own paused tween. Forward fades a side up and reversed
/// fades it back down.
/// </summary>
public class JetEngine : MonoBehaviour
{

	// The name of the parameter in the _EngineMaterial dealing with
	//		alpha - this is changed to control the engine flicker
    private const string OPACITY_PARAM = "_Opacity";

	// Temporary variables to allow us to trigger changes from the editor
	public bool PTurnOn;
	public bool PTurnOff;
	public bool PStraight;

	public Material EngineMaterial;
	public List<GameObject> LeftEngines;
	public List<GameObject> RightEngines;
	public float StartUpTime;


    // Its a very simple effect, and as such I dont want to use up additional Animator components.
    private UVAnimator[] m_flameAnimators = null;
    private UVAnimator.Anim m_flameAnim = null;

    // Temporary materials referencing our Engines so we can modify opacity at runtime.
    private Material m_rightEngineMaterial = null;
    private Material m_leftEngineMaterial = null;

	// Value determining the engine LEFT opacity - int this setup this value is entirely handled by Holoville HOTween
    [NonSerialized]
    public float m_leftOpacity;

	// Value determining the engine RIGHT opacity - int this setup this value is entirely handled by Holoville HOTween
    [NonSerialized]
    public float m_rightOpacity;

    // Properties that determine how the tween parameters for Engine opacity - will be set up when the tween is initialized.
    private TweenParms m_leftEngineParms;
    private TweenParms m_rightEngineParms;

    // Our Tweens for left and right will be handling tweening the '_Opacity' paramater in the engine material.
    private Tweener m_leftTurnTweener;
    private Tweener m_rightTurnTweener;

	// Use this for initialization
	void Start () 
	{
		// Quick change - we were accessing the materials from the object, this creates more material overhead.
		// Each side gets its own copy, so opacity and UV changes leave EngineMaterial itself alone.
		m_rightEngineMaterial = new Material(EngineMaterial);
		m_leftEngineMaterial = new Material(EngineMaterial); // New copy of the material so we can adjust left and right separately

        foreach( GameObject engine in LeftEngines)
        {
            engine.renderer.material = m_leftEngineMaterial;
        }

        foreach( GameObject engine in RightEngines )
        {
            engine.renderer.material = m_rightEngineMaterial;
        }

        // creating the UVAnimator animations
        m_flameAnim = new UVAnimator.Anim();
        m_flameAnim.textureName = "_WarpMap";
        m_flameAnim.uv_OffsetSpeed = new Vector2(0,0.2f);

        // Index 0 animates the left material and index 1 the right.
        m_flameAnimators = new UVAnimator[2];
        m_flameAnimators[0] = SetUpUVAnimator( m_flameAnim, m_leftEngineMaterial );
        m_flameAnimators[1] = SetUpUVAnimator( m_flameAnim, m_rightEngineMaterial );

		// Setting up tweens
		SetupTweens();

		// Turn the engines on
		TurnOn();
	}
	
	// Update is called once per frame
	void Update () 
    {
		// Adjust the opacity of our materials - must happen every update
        m_leftEngineMaterial.SetFloat(OPACITY_PARAM, m_leftOpacity);
        m_rightEngineMaterial.SetFloat(OPACITY_PARAM, m_rightOpacity);

		// Checking against MV commands
		if( PTurnOn )
		{			
			TurnLeft();
			PTurnOn = false;
		}

		// Checking against MV commands
		if( PTurnOff )
		{
			TurnRight();
			PTurnOff = false;
		}

		// Checking against MV commands
		if( PStraight )
		{			
			TurnOn();
			PStraight = false;
		}
		  
	}




	// The tweens are kept after they complete and the materials are this engine's own copies, so
	// they go with it.
	void OnDestroy()
	{
		if (m_leftTurnTweener == null)
			return;
		m_leftTurnTweener.Kill();
		m_rightTurnTweener.Kill();
		Destroy(m_leftEngineMaterial);
		Destroy(m_rightEngineMaterial);
	}

	// Turn both engines on over the specified startup time
	public void TurnOn()
	{
		// If the left turn tweener is reversed, reverse it back to default and play - otherwise just play it.
		if( m_leftTurnTweener.isReversed )
			m_leftTurnTweener.Reverse(true);
		else
			m_leftTurnTweener.Play();

		// If the right turn tweener is reversed, reverse it back to default and play - otherwise just play it.
		if( m_rightTurnTweener.isReversed )
			m_rightTurnTweener.Reverse(true);
		else
			m_rightTurnTweener.Play();
	}



	// Cut off both engines over, again using startup time rather than an instant cut off.
	public void TurnOff()
	{
		// Meaning that this is going B -> A, not A-> B.
		if( !m_leftTurnTweener.isReversed )
			m_leftTurnTweener.Reverse();

		// make sure its playing
		m_leftTurnTweener.Play();

		// meaning that this is going B -> A, not A-> B.
		if( !m_rightTurnTweener.isReversed )
			m_rightTurnTweener.Reverse();

		// make sure its playing.
		m_rightTurnTweener.Play();
	}




	public void SetSpeed( float ofMax )
	{
		m_flameAnim.uv_OffsetSpeed = new Vector2 (0,2);
	}

	/// <summary>
	/// Runs the left tween backwards and the right one forwards, so the left flames fade down while
	/// the right fade up.
	/// </summary>
	public void TurnLeft()
	{
		// If the left tweener is NOT reversed, reverse it.
		if( !m_leftTurnTweener.isReversed )
			m_leftTurnTweener.Reverse();

		//	pLay this tween.
		m_leftTurnTweener.Play();

		// If the right tweener is reversed already, reverse it back and play - otherwise just play it.
		if( m_rightTurnTweener.isReversed )
			m_rightTurnTweener.Reverse(true);
		else
			m_rightTurnTweener.Play();
	}


	/// <summary>
	/// Mirror of TurnLeft, with the right flames fading down and the left fading up.
	/// </summary>
	public void TurnRight()
	{
		// If the right tweener is NOT reversed, reverse it.
		if( !m_rightTurnTweener.isReversed )
			m_rightTurnTweener.Reverse();

		//	pLay this tween.
		m_rightTurnTweener.Play();

		// If the LEFT tweener is reversed already, reverse it back and play - otherwise just play it.
		if( m_leftTurnTweener.isReversed )
			m_leftTurnTweener.Reverse(true);
		else
			m_leftTurnTweener.Play();
	}



    // takes in a UVAnim.Anim and returns a UVAnimator that is active with
    // that animation on the gameObject that this Component is attached to
    private UVAnimator SetUpUVAnimator(UVAnimator.Anim animation, Material engineMaterial)
    {
        // Adds a new component on every call, so Start leaves two UVAnimators on this object.
        UVAnimator animComponent = this.gameObject.AddComponent<UVAnimator>();

        animComponent.SetAnimatableMaterial(engineMaterial);
        animComponent.AddAnim(animation);

        return animComponent;
    }

	// Set up our tweens
	private void SetupTweens()
	{
		// These strings must match the public opacity fields exactly, since HOTween finds the
		// member by name, which is why those fields are public.
		m_leftEngineParms = new TweenParms ().Prop ("m_leftOpacity", 1f);
		m_rightEngineParms = new TweenParms ().Prop ("m_rightOpacity", 1f);

		// Tweens the field toward 1 over StartUpTime seconds, and reversed it runs back toward its
		// start value. With StartUpTime 2, one full fade takes 2 seconds.
		m_leftTurnTweener = HOTween.To (this, StartUpTime, m_leftEngineParms);
		// Keeps the tweener alive after it finishes so it can still be reversed and replayed.
		m_leftTurnTweener.autoKillOnComplete = false;
		// Held paused until a command calls Play or Reverse; Start calls TurnOn right after setup.
		m_leftTurnTweener.Pause(); // Immediately pauses to await commands

		m_rightTurnTweener = HOTween.To (this, StartUpTime, m_rightEngineParms);
		m_rightTurnTweener.autoKillOnComplete = false;
		m_rightTurnTweener.Pause(); // Immediately pauses to await commands
	}
}
