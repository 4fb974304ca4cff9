// Stand-in for the game engine's audio, particles, curves, asset bundles and web loader
// (UnityEngine). There is no sound device and no renderer: sources and particle systems hold their
// state, a playing clip stops after its length; WWW reads file: addresses and reports an error for
// any other.
using System;
using System.IO;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>A clip of silence of the given number of samples.</summary>
		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float pitch = 1f;
		public float volume = 1f;
		public int priority = 128;
		[NonSerialized] bool m_playing;
		[NonSerialized] float m_startedAt;

		/// <summary>True from Play until Stop or Pause, or until a clip that doesn't loop has run out.</summary>
		public bool isPlaying {
			get { return m_playing && (loop || clip == null || (Time.unscaledTime - m_startedAt) * Math.Abs (pitch) < clip.length); }
		}

		public void Play ()
		{
			m_playing = true;
			m_startedAt = Time.unscaledTime;
		}

		public void Stop () { m_playing = false; }
		public void Pause () { m_playing = false; }
	}

	public sealed class AudioListener : Behaviour {}

	public sealed class ParticleSystem : Component
	{
		public float emissionRate = 10f;
		public bool enableEmission = true;
		[NonSerialized] bool m_playing;

		public void Play () { m_playing = true; }
		public void Stop () { m_playing = false; }
	}

	public struct Keyframe
	{
		public Keyframe (float time, float value, float inTangent = 0f, float outTangent = 0f)
		{
			this.time = time;
			this.value = value;
			this.inTangent = inTangent;
			this.outTangent = outTangent;
		}

		public float time { get; set; }
		public float value { get; set; }
		public float inTangent { get; set; }
		public float outTangent { get; set; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys;

		public AnimationCurve () : this (new Keyframe[0]) {}
		public AnimationCurve (params Keyframe[] keys) { this.keys = keys ?? new Keyframe[0]; }

		/// <summary>The curve's value at time: Hermite between keys, held flat outside them.</summary>
		public float Evaluate (float time)
		{
			if (keys.Length == 0)
				return 0f;
			if (time <= keys [0].time)
				return keys [0].value;
			for (int i = 1; i < keys.Length; i++) {
				Keyframe a = keys [i - 1], b = keys [i];
				if (time > b.time)
					continue;
				float dt = b.time - a.time;
				if (dt <= 0f)
					return b.value;
				float t = (time - a.time) / dt, t2 = t * t, t3 = t2 * t;
				return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * dt * a.outTangent
					+ (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * dt * b.inTangent;
			}
			return keys [keys.Length - 1].value;
		}
	}

	public sealed class AssetBundle : Object
	{
		public Object mainAsset { get; internal set; }
		public Object[] LoadAll (Type type) { return mainAsset != null && type.IsInstanceOfType (mainAsset) ? new[] { mainAsset } : new Object[0]; }
	}

	/// <summary>Loads a file: address at once; other addresses end with an error, as with no network.</summary>
	public sealed class WWW : IDisposable
	{
		byte[] m_bytes = new byte[0];

		public WWW (string url)
		{
			this.url = url;
			try {
				Uri uri = new Uri (url);
				if (!uri.IsFile)
					error = "Couldn't resolve host " + uri.Host;
				else
					m_bytes = File.ReadAllBytes (uri.LocalPath);
			} catch (Exception ex) {
				error = ex.Message;
			}
		}

		public string url { get; private set; }
		public string error { get; private set; }
		public bool isDone { get { return true; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString (m_bytes); } }

		public Texture2D texture {
			get {
				Texture2D t = new Texture2D (8, 8);
				t.LoadImage (m_bytes);
				return t;
			}
		}

		/// <summary>The loaded data is never an asset bundle here: there are no built bundles.</summary>
		public AssetBundle assetBundle { get { return null; } }

		public void Dispose () {}
	}
}
