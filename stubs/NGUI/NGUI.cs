// Stand-in for the NGUI user-interface library: widgets are components that hold their values
// (text, sprite name, colour, alpha, size, depth, anchors), grids lay out their active children,
// scroll views move their content, tweens run on the frame loop, and UICamera.Click is the event
// camera's click path, which the start calls with the touched object. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public float relative;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint ();
	public AnchorPoint rightAnchor = new AnchorPoint ();
	public AnchorPoint topAnchor = new AnchorPoint ();
	public AnchorPoint bottomAnchor = new AnchorPoint ();

	public GameObject cachedGameObject { get { return gameObject; } }
	public Transform cachedTransform { get { return transform; } }
	public virtual float alpha { get; set; } = 1f;

	/// <summary>Anchors all four sides to the object, with no offsets.</summary>
	public void SetAnchor (GameObject go)
	{
		foreach (AnchorPoint p in new[] { leftAnchor, rightAnchor, topAnchor, bottomAnchor }) {
			p.target = go == null ? null : go.transform;
			p.relative = p == leftAnchor || p == bottomAnchor ? 0f : 1f;
			p.absolute = 0;
		}
	}
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int depth;
	int m_width = 100;
	int m_height = 100;

	public override float alpha { get { return color.a; } set { color.a = value; } }
	public int width { get { return m_width; } set { m_width = Mathf.Max (value, 2); } }
	public int height { get { return m_height; } set { m_height = Mathf.Max (value, 2); } }
	public float aspectRatio { get { return (float)m_width / m_height; } }
	public Vector2 localSize { get { return new Vector2 (m_width, m_height); } }

	/// <summary>The widget's rectangle about its centre: left, bottom, right, top.</summary>
	public Vector4 drawingDimensions { get { return new Vector4 (-m_width * 0.5f, -m_height * 0.5f, m_width * 0.5f, m_height * 0.5f); } }

	public void SetDimensions (int w, int h)
	{
		width = w;
		height = h;
	}

	/// <summary>Sizes the widget to its content; a plain widget has none and keeps its size.</summary>
	public virtual void MakePixelPerfect ()
	{
		Vector3 p = transform.localPosition;
		transform.localPosition = new Vector3 (Mathf.Round (p.x), Mathf.Round (p.y), p.z);
	}
}

public class UILabel : UIWidget
{
	public string text = "";
	public Color effectColor = Color.black;
}

public class UISprite : UIWidget
{
	public UIAtlas atlas;
	public string spriteName = "";
	public float fillAmount = 1f;

	/// <summary>Takes the sprite's size from the atlas when the atlas knows the sprite.</summary>
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect ();
		UISpriteData data = atlas == null ? null : atlas.GetSprite (spriteName);
		if (data != null)
			SetDimensions (data.width, data.height);
	}
}

public class UITexture : UIWidget
{
	public Texture mainTexture;

	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect ();
		if (mainTexture != null)
			SetDimensions (mainTexture.width, mainTexture.height);
	}
}

public class UISpriteData
{
	public string name = "Sprite";
	public int x;
	public int y;
	public int width;
	public int height;
}

public class UIAtlas : MonoBehaviour
{
	public Texture texture;
	public List<UISpriteData> spriteList = new List<UISpriteData> ();

	public UISpriteData GetSprite (string name) { return spriteList.Find (s => s.name == name); }
}

public class UIPanel : UIRect
{
	/// <summary>Size of the clipped area: centre x, centre y, width, height; zero width means the screen.</summary>
	public Vector4 baseClipRegion;

	public float width { get { return baseClipRegion.z > 0f ? baseClipRegion.z : Screen.width; } }
}

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine;
	public float cellWidth = 200f;
	public float cellHeight = 200f;

	/// <summary>Puts the active children in cells, in child order, one line after the other.</summary>
	public void Reposition ()
	{
		int x = 0, y = 0;
		foreach (Transform child in transform) {
			if (!child.gameObject.activeSelf)
				continue;
			float depth = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3 (cellWidth * x, -cellHeight * y, depth)
				: new Vector3 (cellWidth * y, -cellHeight * x, depth);
			if (++x >= maxPerLine && maxPerLine > 0) {
				x = 0;
				++y;
			}
		}
	}
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification ();

	public OnDragNotification onDragFinished;
	Vector3? m_start;

	Vector3 Start { get { return m_start ?? (m_start = transform.localPosition).Value; } }

	/// <summary>Moves the content back to where it started.</summary>
	public void ResetPosition () { transform.localPosition = Start; }

	public void MoveRelative (Vector3 relative)
	{
		// The start is taken before the first move, so ResetPosition can return to it.
		transform.localPosition = Start + (transform.localPosition - Start) + relative;
	}
}

/// <summary>Pulls an object's local position toward a target, a bit more each frame.</summary>
public class SpringPanel : MonoBehaviour
{
	public Vector3 target;
	public float strength = 10f;

	public static SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel> () ?? go.AddComponent<SpringPanel> ();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}

	void Update ()
	{
		Vector3 p = transform.localPosition;
		p = Vector3.Lerp (p, target, 1f - (float)System.Math.Exp (-strength * Time.unscaledDeltaTime));
		if ((p - target).sqrMagnitude < 0.01f) {
			p = target;
			enabled = false;
		}
		transform.localPosition = p;
	}
}

public class UISlider : MonoBehaviour
{
	public float value = 1f;
	public int numberOfSteps;
	/// <summary>The slider's On Value Change event, as the scene wires it.</summary>
	public System.Action onChange;

	/// <summary>The finger moves the thumb: the value, snapped to the steps, then the event.</summary>
	public void Set (float to)
	{
		value = Mathf.Clamp01 (to);
		if (numberOfSteps > 1)
			value = Mathf.Round (value * (numberOfSteps - 1)) / (numberOfSteps - 1);
		if (onChange != null)
			onChange ();
	}
}

public class UIInput : MonoBehaviour
{
	public delegate char OnValidate (string text, int charIndex, char addedChar);

	/// <summary>The input whose event is being handled.</summary>
	public static UIInput current;

	public OnValidate onValidate;
	public string value = "";
	public string defaultText = "";
	/// <summary>The input's On Change event, as the scene wires it; UIInput.current is set meanwhile.</summary>
	public System.Action onChange;

	/// <summary>Clears the field and types the text: each character goes through onValidate, which may drop it.</summary>
	public void Type (string text)
	{
		current = this;
		value = "";
		foreach (char ch in text) {
			char c = onValidate == null ? ch : onValidate (value, value.Length, ch);
			if (c != 0)
				value += c;
		}
		if (onChange != null)
			onChange ();
		current = null;
	}
}

public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	protected float m_factor;

	public void ResetToBeginning ()
	{
		m_factor = 0f;
		Apply (0f);
	}

	public void PlayForward () { enabled = true; }

	void Update ()
	{
		m_factor = Mathf.Clamp01 (m_factor + (duration > 0f ? Time.unscaledDeltaTime / duration : 1f));
		Apply (m_factor);
		if (m_factor >= 1f)
			enabled = false;
	}

	protected abstract void Apply (float factor);
}

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void Apply (float factor)
	{
		UIRect rect = GetComponent<UIRect> ();
		if (rect != null)
			rect.alpha = Mathf.Lerp (from, to, factor);
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void Apply (float factor) { transform.localScale = Vector3.Lerp (from, to, factor); }
}

public static class NGUITools
{
	/// <summary>A copy of the prefab under the parent, at its origin, on the parent's layer.</summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)Object.Instantiate (prefab);
		go.name = prefab.name;
		if (parent != null) {
			Transform t = go.transform;
			t.SetParent (parent.transform, false);
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	/// <summary>Takes a game object out of its parent at once, so grids stop counting it, then destroys it.</summary>
	public static void Destroy (Object obj)
	{
		if (obj is GameObject go)
			go.transform.SetParent (null, true);
		Object.Destroy (obj);
	}
}

/// <summary>NGUI's event camera; its click path is what a touch on a widget's collider does.</summary>
public class UICamera : MonoBehaviour
{
	/// <summary>Sends OnPress(true), OnPress(false) and OnClick to the touched object.</summary>
	public static void Click (GameObject go)
	{
		go.SendMessage ("OnPress", true, SendMessageOptions.DontRequireReceiver);
		go.SendMessage ("OnPress", false, SendMessageOptions.DontRequireReceiver);
		go.SendMessage ("OnClick", null, SendMessageOptions.DontRequireReceiver);
	}
}
