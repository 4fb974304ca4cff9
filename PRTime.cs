/*
 * Caches unscaled time each frame for UI, so Time.timeScale does not affect it; GameTime and
 * GameDelta read scaled Time directly.
 */
using UnityEngine;

public class PRTime : SingletonMonoBehaviour<PRTime>
{
	private float m_uiDelta;
	private float m_uiTime;

	void Awake() {
		// Fills the cache at creation so reads before the first Update are valid.
		Update();
	}

	private void Update() {
		m_uiDelta = Time.unscaledDeltaTime;
		m_uiTime = Time.unscaledTime;
	}

	public static float UITime {
		get {
			return Instance.m_uiTime; 
		}
	}

	public static float UIDelta {
		get {
			return Instance.m_uiDelta; 
		}
	}

	public static float GameTime {
		get {
			return Time.time; 
		}
	}

	public static float GameDelta {
		get {
			return Time.deltaTime; 
		}
	}
}
