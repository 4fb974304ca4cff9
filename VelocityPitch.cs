/*
 * Plays an engine sound whose pitch rises with the object's measured speed. Its volume fades in
 * after a random delay, playback pauses while the game is frozen, and race order can set the
 * volume.
 */
using Holoville.HOTween;
using UnityEngine;

public class VelocityPitch : MonoBehaviour {

    public float speed;

    public float maxVolume;
    public float minVolume;

    private AudioSource engineSound;
    private Vector3 prevPosition;
    private Vector3 currentPosition;

    private float originalPitch;
    private Tweener tweener;

    void Start()
    {
        engineSound = gameObject.GetComponent<AudioSource>();
        prevPosition = transform.position;
        // The fade-in starts after 0 to 2.5 s.
        Invoke("StartEngine", Random.value * 2.5f);
        originalPitch = engineSound.pitch;
        AudioManager.PlaySfx(engineSound);
    }

    private void StartEngine()
    {
        tweener = HOTween.To(engineSound, 0.5f, "volume", maxVolume);
    }

    void Update()
    {
        if (Time.timeScale < 0.01f && engineSound.isPlaying)
        {
            engineSound.Pause();
            return;
        }
        else if (Time.timeScale > 0.01f && (!engineSound.isPlaying))
         {
            AudioManager.PlaySfx(engineSound);
        }

        if (engineSound.isPlaying)
        {
            currentPosition = transform.position;
            Vector3 distMoved = currentPosition - prevPosition;
            // Speed comes from the position change since the last frame the sound was playing.
            Vector3 velocity = distMoved / Time.deltaTime;
            prevPosition = currentPosition;
            currentPosition = transform.position;
            speed = velocity.magnitude;
            // Pitch rises by up to 1 above its start value: 45 units per second adds 0.5, and 90
            // or more adds 1.
            engineSound.pitch = originalPitch + Mathf.Clamp01(velocity.magnitude / 90f);
        }
    }

    public void SetOrder(int order)
    {
        // The order sets the volume from now on, so a fade-in still waiting to start is dropped.
        CancelInvoke("StartEngine");
        if (tweener != null)
        {
            tweener.enabled = false;
            tweener.Kill();
        }

        if (engineSound == null)
            return;

        // Order 0 gets full volume, and any other order divides it. With maxVolume 1 and minVolume
        // 0.2, order 4 gives 0.25 and order 10 is raised to 0.2.
        if (order == 0)
            engineSound.volume = maxVolume;
        else
            engineSound.volume = Mathf.Clamp(maxVolume / order, minVolume, maxVolume);
    }
}
