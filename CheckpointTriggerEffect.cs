/*
 * Flashes the checkpoint mesh by tweening the _Opacity of a private copy of DefaultMaterial up to
 * 1 and back down with HOTween, then puts the shared material back. Start must run before Launch,
 * because Start creates the copy and reads the baseline opacity.
 */
using UnityEngine;
using Holoville.HOTween;

public class CheckpointTriggerEffect : MonoBehaviour {

		public MeshRenderer EffectRenderer;

		public Material DefaultMaterial;

		private Material m_sharedMaterial;

		private Material m_effectMaterial;

		/// <summary>
		/// HOTween finds this field by the name "m_opacity", so it has to stay public under this
		/// name.
		/// </summary>
		[System.NonSerialized]
		public float m_opacity;

		private float m_originalOpacity;
		private void Start() {
				EffectRenderer.sharedMaterial = DefaultMaterial;
				// Both tweens start from this baseline and return to it.
				m_originalOpacity = DefaultMaterial.GetFloat("_Opacity");
				m_effectMaterial = new Material(DefaultMaterial);
		}

		/// <summary>
		/// Raises opacity to 1 over 0.15 s. ResetEffect then fades the copy back, and Reset restores
		/// the shared material at the end.
		/// </summary>
		public void Launch () {
			m_opacity = m_originalOpacity;
			var tweenParms = new TweenParms()
					.Prop("m_opacity", 1.0f)
							.Ease(EaseType.EaseOutSine);
			tweenParms.OnComplete(ResetEffect);
			tweenParms.OnUpdate(SetEffectValue);
			HOTween.To(this, 0.15f, tweenParms);

			// Only this renderer gets the copy, so other users of DefaultMaterial don't flash.
			EffectRenderer.material = m_effectMaterial;
		}

		public void Reset() {
			EffectRenderer.sharedMaterial = DefaultMaterial;
		}

		/// <summary>
		/// Runs on every tween update and pushes the tweened value into the copy.
		/// </summary>
		private void SetEffectValue() {
				m_effectMaterial.SetFloat("_Opacity", m_opacity);
		}
		private void ResetEffect() {
			var tweenParms = new TweenParms()
					.Prop("m_opacity", m_originalOpacity)
							.Ease(EaseType.EaseInSine);
			tweenParms.OnComplete(Reset);
			tweenParms.OnUpdate(SetEffectValue);
			HOTween.To(this, 0.15f, tweenParms);
		}
}
