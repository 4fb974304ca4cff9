/*
 * Flies a decorative ghost car between two map points along a five-node spline whose inner nodes
 * are randomised. Fly shapes the spline and picks a random speed factor, flag and engine sound.
 * Update then reads SplineAnimator.passedTime from 0 to 1 to ramp speed and engine volume up, hold
 * them, and ramp them down. Once passedTime reaches 1, Update stops the sound and invokes
 * AnimationCompleted. A static counter shared by all ghosts limits how many engine sounds play at
 * once.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CareerDecoGhost : MonoBehaviour {

    public GhostCarAppearance Appearance;

    public Spline Spline;

    public SplineAnimator SplineAnimator;

    public delegate void OnAnimationCompleted(CareerDecoGhost sender);

    /// <summary>
    /// Invoked from every Update once passedTime reaches 1, for as long as it stays there.
    /// </summary>
    public OnAnimationCompleted AnimationCompleted;

    // maximum volume.
    public float maxVolume;

    // engine sounds. A random one is picked for each flight.
    public List<AudioClip> engineSounds;

    // TurboBooster effect.
    public ParticleSystem TurboEffect;
    
    // private stuff.
    private string[] m_randomFlags = 
    {"fi","us","uk","de","se","ru","it","fr","au","ca","br","ne","jp","dk","hu","kr","mx","nl","be","no","pl","caldetor"};
    /// <summary>
    /// Middle-section speed, chosen per flight in Fly; both ramps scale from half of it.
    /// </summary>
    private float m_maxSpeed;

    // sound tracking
    private static int activeSounds = 0;

	// Use this for initialization
	void Start () {
	}
	
    /** 
     *  Disable audio depending on settings every time.
     */
    void OnEnable() 
    {
        GetComponent<AudioSource>().mute = AudioManager.IsMutedSfx();
    }

	// Update is called once per frame
	void Update () {
        
        if(SplineAnimator.passedTime >= 1f && AnimationCompleted != null)
        {
            // Stop current sound.
            if (GetComponent<AudioSource>().isPlaying)
            {
                // Decremented only if the sound was playing, matching the increment in Fly.
                activeSounds--;
                GetComponent<AudioSource>().Stop();
            }
            AnimationCompleted(this);
        }
        // Decrease from 0.8 to 1 - fade away
        // Decrease speed from 100% to 50%
        else if(SplineAnimator.passedTime >= 0.8f)
        {
            // Example: passedTime 0.9 gives t 0.1, speed 0.75 of m_maxSpeed and volume 0.5 of
            // maxVolume.
            float t = SplineAnimator.passedTime - 0.8f;
            SplineAnimator.speed = (1f - 0.5f*t / 0.2f) * m_maxSpeed;
            GetComponent<AudioSource>().volume = (-5*t + 1) * maxVolume;
            TurboEffect.enableEmission = false;
        }
        // Middle section. Go to max volume
        else if (SplineAnimator.passedTime >= 0.2f)
        {
            SplineAnimator.speed = m_maxSpeed;
            GetComponent<AudioSource>().volume = maxVolume;
        }
        // Start section increase from 50% to 100%
        else
        {
            float t = SplineAnimator.passedTime;
            // Example: passedTime 0.1 gives speed 0.75 of m_maxSpeed and volume 0.5 of maxVolume;
            // at 0 the volume is silent and the speed is half.
            SplineAnimator.speed = (0.5f + 0.5f*t /0.2f) * m_maxSpeed;
            GetComponent<AudioSource>().volume = (t / 0.2f) * maxVolume;
            TurboEffect.enableEmission = true;
        }
    
    }

    public void Fly(Transform from, Transform to)
    {
        ConfigureSpline(from, to);
        Spline.UpdateSpline();

        SplineAnimator.passedTime = 0f;
        SplineAnimator.enabled = true;
        SplineAnimator.transform.localPosition = Spline.SplineNodes[0].transform.localPosition;

        // 1 second travel length for the whole map plus random for more fun.
        m_maxSpeed = (1f / Spline.Length) * UnityEngine.Random.Range(1f,2f);
        // speed: 50%
        SplineAnimator.speed = 0.5f * m_maxSpeed;

        // Integer Random.Range excludes its upper bound, so any flag code can be picked.
        Appearance.SetFlag(m_randomFlags[UnityEngine.Random.Range(0, m_randomFlags.GetLength(0))]);

        // Over the cap or while muted, the ghost flies silently and the counter is left alone.
        if (activeSounds < 4 && !AudioManager.IsMutedSfx())
        {
            GetComponent<AudioSource>().Stop();
            // engineSounds must be nonempty here, since an empty list still yields index 0.
            GetComponent<AudioSource>().clip = engineSounds[UnityEngine.Random.Range(0, engineSounds.Count)];
            activeSounds++;
            GetComponent<AudioSource>().volume = 0f;
            GetComponent<AudioSource>().Play();
        }
    }

    private void ConfigureSpline(Transform from, Transform to)
    {
        // The endpoints sit 80 units forward of the given positions, and nodes 1 to 3 are placed
        // at 20, 50 and 80 percent of the way between them.
        Spline.SplineNodes[0].transform.localPosition = from.localPosition + 80 * Vector3.forward;
        Spline.SplineNodes[4].transform.localPosition = to.localPosition + 80 * Vector3.forward;

        Vector3 vTemp = Spline.SplineNodes[0].transform.localPosition +
                       ((Spline.SplineNodes[4].transform.localPosition -
                         Spline.SplineNodes[0].transform.localPosition) * 0.2f);

        vTemp.y += UnityEngine.Random.Range(-40, 40);
        vTemp.z += UnityEngine.Random.Range(-10, 40);

        Spline.SplineNodes[1].transform.localPosition = vTemp;

        vTemp = Spline.SplineNodes[0].transform.localPosition +
               ((Spline.SplineNodes[4].transform.localPosition -
                 Spline.SplineNodes[0].transform.localPosition) * 0.5f);

        // The midpoint gets a much larger random offset than nodes 1 and 3, which gives the arc
        // its height and sideways swing.
        vTemp.y += UnityEngine.Random.Range(-500, 200);
        vTemp.z += UnityEngine.Random.Range(-500, 200);

        Spline.SplineNodes[2].transform.localPosition = vTemp;

        vTemp = Spline.SplineNodes[0].transform.localPosition +
               ((Spline.SplineNodes[4].transform.localPosition -
                 Spline.SplineNodes[0].transform.localPosition) * 0.8f);

        vTemp.y += UnityEngine.Random.Range(-40, 40);
        vTemp.z += UnityEngine.Random.Range(-10, 40);

        Spline.SplineNodes[3].transform.localPosition = vTemp;
    }

    public void Hide()
    {
    }
}
