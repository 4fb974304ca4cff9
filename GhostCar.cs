using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays back one recorded capture, interpolating between stored frames and placing the car and its
/// shadow each physics step.
/// </summary>
public class GhostCar : MonoBehaviour
{
	public Transform FastShadow;
	public Transform TransparentShadow;
	public bool nearPlayer = false;
	
	public ParticleSystem CrashEffect, TurboEffect;
	
	public const int CAPTURE_OFFSET_COMPENSATION = 2;
	
	public List<AudioClip> engineSounds;
	
	private List<GhostCaptureFrame> m_replayData;
	private int m_interval;
	private float m_intervalInS;
	private float m_replayStartTime;
	private int m_precisionFactor;
	
	private int m_currentFrameIndex;
	private float m_currentPlaybackTime;
	
	private GhostCarPose m_prevFramePose;
	private GhostCarPose m_currentFramePose;
	private GhostCarPose m_nextFramePose;
	private GhostCarPose m_actualPose;
	
	private Transform m_shadow;
	
	private int prevIndex = -1;
	
	public bool IsPlaying;
	
	/// <summary>
	/// Enabling one shadow turns the other off; disabling only hides this one and leaves m_shadow
	/// pointing at it.
	/// </summary>
	public void SetFastShadow(bool enabled){
		FastShadow.gameObject.SetActive(enabled);
		if(enabled){
			TransparentShadow.gameObject.SetActive(false);
			m_shadow = FastShadow;	
		}
	}
	
	public void SetTransparentShadow(bool enabled){
		TransparentShadow.gameObject.SetActive(enabled);
		if(enabled){
			FastShadow.gameObject.SetActive(false);
			m_shadow = TransparentShadow;	
		}
	}
	
	void Awake(){
		m_shadow = TransparentShadow;
	}
	

	void FixedUpdate()
	{
		if (IsPlaying)
		{
			// calculate playback position
			CalculateCurrentPlaybackPosition();

			// do we need to test for events?
			if (IsNewFrame())
			{
				// poll data for current and next frame
				UpdateFramePoses();

				// fire 'start' events
				TriggerFrameEvents(m_replayData[m_currentFrameIndex].FrameEvent);
				
				prevIndex = m_currentFrameIndex;
			}

			// do some linear interpolation
			float interpFactor = CalculateInterpolationFactor();
			UpdateActualPose(interpFactor);

			// move car to final position
			PoseVehicle(m_actualPose);
		}
	}

	// move vehicle and shadow to the specified pose
	void PoseVehicle(GhostCarPose pose)
	{
		transform.position = pose.Position;
		transform.rotation = pose.Rotation;

		m_shadow.position = pose.ShadowPosition;
		m_shadow.rotation = pose.ShadowRotation;
	}
	
	// calculate interpolation factor between current and next pose
	float CalculateInterpolationFactor()
	{
		// calculate time stamps for where we want to be
		float startStamp = m_currentFrameIndex * m_intervalInS;
		float endStamp = (m_currentFrameIndex + 1) * m_intervalInS;

		// how far from start mark are we right now?
		float relToFrame = m_currentPlaybackTime - startStamp;

		// how far between start and end stamp is that?
		return (relToFrame / (endStamp - startStamp));
	}
	
	void ClampPlaybackAtEnd()
	{
		// stop at last frame
		if (m_currentFrameIndex >= m_replayData.Count){
			m_currentFrameIndex = m_replayData.Count - 1;
			// end playback
			IsPlaying = false;
		}
	}
	
	void CalculateCurrentPlaybackPosition()
	{
		if (m_replayStartTime < 0)
		{
			// A negative start time marks "not started yet", so playback time counts from the
			// first FixedUpdate after Play.
			m_replayStartTime = Time.fixedTime;
		}

		// when in replay, which frame should we be at?
		m_currentPlaybackTime = Time.fixedTime - m_replayStartTime 
			// we collect data one FixedUpdate later, so we increase artifical Time to return the expected value
			+ CAPTURE_OFFSET_COMPENSATION * Time.fixedDeltaTime;
		// Example: interval 5 at 0.02 s gives 0.1 s per frame, so a playback time of 0.34 s
		// selects frame 3.
		m_currentFrameIndex = (int)( m_currentPlaybackTime / m_intervalInS );
		
		ClampPlaybackAtEnd();
	}

	bool IsNewFrame()
	{
		// Only advancing indices count; if several frames are skipped in one step, their diffs are
		// not applied and their events are not fired.
		return m_currentFrameIndex > prevIndex;
	}
	
	void UpdateFramePoses(){
		// set current pose from data, increments prev state
		m_prevFramePose.Assign(m_currentFramePose);
		// Diff frames build on whatever pose is already held, so the frames must be applied
		// strictly in order starting from a key frame.
		m_currentFramePose.Apply(m_replayData[m_currentFrameIndex]);
		
		// set next pose from next frame, built on the current pose; on the last frame, current and
		// next are the same, so interpolation holds the car still.
		m_nextFramePose.Assign(m_currentFramePose);
		if (m_currentFrameIndex < m_replayData.Count - 1)
		{
			m_nextFramePose.Apply(m_replayData[m_currentFrameIndex + 1]);
		}
	}
	
	void UpdateActualPose(float interpFactor){
		// linear interpolation between current and next pose
		m_actualPose.Position = Vector3.Lerp(m_currentFramePose.Position, m_nextFramePose.Position, interpFactor);
		m_actualPose.Rotation = Quaternion.Lerp(m_currentFramePose.Rotation, m_nextFramePose.Rotation, interpFactor);

		// the shadow in use follows the car while it is shown, the fast or the transparent one
		if(m_shadow.gameObject.activeSelf){
			// shot ray to find shadow position
			Ray downRay = new Ray(m_actualPose.Position, -transform.up);
			RaycastHit hitInfo;
			bool didHit = Physics.Raycast(downRay, out hitInfo);

			if (didHit)
			{
				// set the pose to follow the surface
				m_actualPose.ShadowPosition = hitInfo.point;
				// The shadow's forward axis is aimed along the surface normal; if nothing is hit,
				// the previous shadow pose is kept.
				m_actualPose.ShadowRotation = Quaternion.LookRotation(hitInfo.normal); 
			}
		}
	}

	// trigger scripted animations etc.
	void TriggerFrameEvents(RaceEvent re)
	{
		if (re == RaceEvent.Invalid)
		{
			return;
		}
		
		switch (re)
		{
			case RaceEvent.HardHit:
				if(nearPlayer)
					AudioManager.HandleRaceEvent(re);
				CrashEffect.Play();
				break;
			
			case RaceEvent.TurboOn:
				TurboEffect.Play();
				break;
			case RaceEvent.TurboOff:
				TurboEffect.Stop();
				break;
			default:
				Debug.Log("No handler for race event " + re);
				break;
		}
	}
	
	

	// load captured data
	public void SetData(GhostCaptureData data){
		if (data == null)
			return;

		// Requires at least one clip in engineSounds, and data.Data must hold at least one frame
		// for the index 0 below.
		audio.clip = engineSounds[Random.Range(0, engineSounds.Count)];
		
		// remember capture parameters
		m_interval = data.CaptureInterval;
		// Converts the capture interval from physics steps to seconds, so it assumes the same
		// fixedDeltaTime as when recording.
		m_intervalInS = m_interval * Time.fixedDeltaTime;

		// keep tick stamps for interpolation
		m_replayData = data.Data;

		// keep precision factor
		m_precisionFactor = data.PrecisionFactor;

		// initial poses
		m_prevFramePose = new GhostCarPose(m_replayData[0], m_precisionFactor);
		m_currentFramePose = new GhostCarPose(m_replayData[0], m_precisionFactor);
		m_nextFramePose = new GhostCarPose(m_replayData[0], m_precisionFactor);
		m_actualPose = new GhostCarPose(m_currentFramePose);
		PoseVehicle(m_actualPose);
	}
	
	public void Play(){
		IsPlaying = true;
		m_replayStartTime = -1;
		// playback starts again from frame 0, so every frame counts as new
		prevIndex = -1;
	}
	
	public void Stop(){
		IsPlaying = false;
		m_replayStartTime = -1;

		m_currentFrameIndex = 0;
		// Applies frame 0 on top of the current pose; this restores the start only because the
		// first frame is a key frame.
		UpdateFramePoses();
		PoseVehicle(m_currentFramePose);
	}
}
