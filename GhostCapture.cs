using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Records the vehicle's pose every CaptureIntervalFrames physics steps, storing a full key frame
/// every KeyFrameEveryNthCapture captures and position/rotation deltas in between.
/// </summary>
public class GhostCapture : MonoBehaviour
{
	// callback signature for capture state changes
	public delegate void OnCaptureStateChanged(bool isCapturing);
	
	// event fired when capturing starts or stops
	public event OnCaptureStateChanged CaptureStateChanged;
	
	// capturing state
	private bool m_isCapturing = false;
	private Transform m_captureTarget;
	private GhostCaptureData m_currentCapture;
	
	// capture parameters
	public int CaptureBufferFloats;
	/// <summary>
	/// Must be at least 1; FixedUpdate tests the counter for equality, so zero or a negative value
	/// would never trigger a capture.
	/// </summary>
	public int CaptureIntervalFrames;
	public int KeyFrameEveryNthCapture;
	/// <summary>
	/// Scale applied before rounding to int; with 100, a position of 12.345 is stored as 1235 and
	/// rotation components keep two decimals.
	/// </summary>
	public int PrecisionFactor;
	
	// capture counting parameters
	private int m_intervalCounter;
	private int m_keyFrameCounter;
	
	// race event queue
	private Queue<RaceEvent> eventQueue;
	
	// previous capture pose to calculate delta
	private Vector3 m_prevPos;
	private Quaternion m_prevRot;
	
	void Start()
	{
		m_intervalCounter = 0;
		m_keyFrameCounter = 0;
		eventQueue = new Queue<RaceEvent>();
	}
	
	/// <summary>
	/// The listener is removed before it is added, so repeated calls on one vehicle queue each
	/// event once; events from before this capture are dropped.
	/// </summary>
	public void StartCapturing(Transform vehicle, Transform shadow) {
		
		// make sure we have the component for race event collecting
		VehicleEvents vehicleEvents = vehicle.parent.GetComponent<VehicleEvents>();
		if (vehicleEvents != null)
		{
			// register listener
			vehicleEvents.VehicleEventHandler -= NewRaceEvent;
			vehicleEvents.VehicleEventHandler += NewRaceEvent;
		}
		else
		{
			Debug.Log ("Won't be recording race events!");
		}
		
		// update capture parameters
		m_captureTarget = vehicle;
		m_isCapturing = true;
		m_intervalCounter = 0;	// reset interval
		eventQueue.Clear();
		// Setting the counter to the full period makes the next key frame fall
		// KeyFrameEveryNthCapture captures after this initial one.
		m_keyFrameCounter = KeyFrameEveryNthCapture;	// capture initial key frame
		
		// create new capture
		m_currentCapture = new GhostCaptureData(CaptureIntervalFrames, CaptureBufferFloats, PrecisionFactor);
		
		// store initial pose
		CaptureKeyFrame();
		
		// notify listeners of the new state
		if (CaptureStateChanged != null)
		{
			CaptureStateChanged(true);
		}
	}
	
	public bool IsCapturing()
	{
		return m_isCapturing;
	}
	
	public GhostCaptureData StopCapturing(bool captureLastFrame = false)
	{
		if (!m_isCapturing)
		{
			return null;
		}
		
		// get hold of data before we reset it
		GhostCaptureData newData = m_currentCapture;
		
		// need to capture last frame?
		if (m_isCapturing && captureLastFrame)
		{
			// Taken before m_isCapturing is cleared, because CaptureKeyFrame needs
			// m_captureTarget, which is reset just below.
			CaptureKeyFrame();
		}
		
		// update capture parameters
		m_isCapturing = false;
		m_captureTarget = null;
		
		// notify listeners of the new state
		if (CaptureStateChanged != null)
		{
			CaptureStateChanged(false);
		}
		
		// release reference
		m_currentCapture = null;
		
		// return captured data
		return newData;
	}
	
	private void NewRaceEvent(RaceEvent e)
	{
		// Store event to be captured at next capture
		eventQueue.Enqueue(e);
	}

	void FixedUpdate()
	{
		if (m_isCapturing && m_captureTarget != null)
		{
			m_intervalCounter++;

			// time to capture new pose?
			if (m_intervalCounter == CaptureIntervalFrames)
			{
				// should we capture a new key frame?
				m_keyFrameCounter--;
				// With KeyFrameEveryNthCapture 5, captures go key, diff, diff, diff, diff, key;
				// CaptureKeyFrame resets the counter itself.
				if (m_keyFrameCounter == 0)
				{
					CaptureKeyFrame();
				}
				else
				{
					CaptureDiffFrame();
				}

				// reset interval
				m_intervalCounter = 0;
			}
		}
	}
	
	private void CaptureDiffFrame()
	{
		// calculate difference in position and rotation
		Vector3 posDiff = m_captureTarget.position - m_prevPos;
		// Relative rotation so that prevRot * rotDiff restores the current rotation, which is how
		// GhostCarPose.ApplyDiff applies it.
		Quaternion rotDiff = Quaternion.Inverse(m_prevRot) * m_captureTarget.rotation;

		// check for events to capture
		RaceEvent eventToRecord = RaceEvent.Invalid;
		if (eventQueue.Count > 0)
		{
			// Only one event is stored per frame; further queued events wait for later captures,
			// so bursts are recorded late.
			eventToRecord = eventQueue.Dequeue();
		}
		
		// create keyframe for pose and store
		List<int> intData = DumpToIntData(posDiff, rotDiff);

		GhostCaptureFrame diff = new GhostCaptureFrame(intData, eventToRecord);
		m_currentCapture.Data.Add(diff);

		// update prev state
		m_prevPos = m_captureTarget.position;
		m_prevRot = m_captureTarget.rotation;
	}
	
	private void CaptureKeyFrame()
	{
		// do we have a valid target?
		if (m_captureTarget != null)
		{
			// update key frame count
			m_keyFrameCounter = KeyFrameEveryNthCapture;
			
			// check for events to capture
			RaceEvent eventToRecord = RaceEvent.Invalid;
			if (eventQueue.Count > 0)
			{
				eventToRecord = eventQueue.Dequeue();
			}
			
			// create keyframe for pose and store
			List<int> intData = DumpToIntData(m_captureTarget.position, m_captureTarget.rotation);
			
			GhostCaptureFrame pose = new GhostCaptureFrame(intData, eventToRecord, true);
			m_currentCapture.Data.Add(pose);

			// update prev state
			m_prevPos = m_captureTarget.position;
			m_prevRot = m_captureTarget.rotation;
		}
		else
		{
			Debug.LogError("No tracked object!");
		}
	}
	
	private List<int> DumpToIntData(Vector3 pos1, Quaternion rot1)
	{
		// Always seven ints: x, y, z, then quaternion x, y, z, w, each multiplied by
		// PrecisionFactor and rounded.
		List<int> intData = new List<int>(7);		// capacity 7 (value count of a key frame)
			
			// position is centimeters
			intData.Add(Mathf.RoundToInt(PrecisionFactor * pos1.x));
			intData.Add(Mathf.RoundToInt(PrecisionFactor * pos1.y));
			intData.Add(Mathf.RoundToInt(PrecisionFactor * pos1.z));
			intData.Add(Mathf.RoundToInt(PrecisionFactor * rot1.x));
			intData.Add(Mathf.RoundToInt(PrecisionFactor * rot1.y));
			intData.Add(Mathf.RoundToInt(PrecisionFactor * rot1.z));
			intData.Add(Mathf.RoundToInt(PrecisionFactor * rot1.w));
		return intData;
	}
}
