/*
 * Turns NGUI's OnPress and OnClick messages into button feedback. Awake picks one of two nested
 * animators by CurrentStyle, and that animator tweens scale, rotation or label colour through
 * HOTween. The click handler runs either at once or when the release tween completes. A press that
 * arrives within DoubleClickBarrier seconds of the last click is ignored, and m_isPressedState
 * lets each accepted press get at most one release from OnPress(false). ChangeIcon and ChangeLabel
 * call Awake themselves, so they can run before Unity has done so.
 */
using System;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using Object = System.Object;

public class PRButton : MonoBehaviour
{
    public delegate void OnButtonClick();

    public enum Style
    {
        Round,
        Label
    }

    [HideInInspector]
    public int ClickRotation = 90;
    public Style CurrentStyle;
    /// <summary>
    /// Every handler added here is invoked by ClickAction after a click.
    /// </summary>
    public OnButtonClick ButtonClicked;
    public RoundButton RoundButtonAnimator;
    public LabelButton LabelButtonAnimator;
    /// <summary>
    /// When true, ClickAction runs as the completion callback of the release tween instead of
    /// immediately in OnClick.
    /// </summary>
    [HideInInspector]
    public bool WaitTweenFinish = true;
    /// <summary>
    /// Seconds of unscaled time after a click during which a new press is ignored; with 1, a press
    /// 0.6 s after a click starts no animation.
    /// </summary>
    [HideInInspector]
    public float DoubleClickBarrier = 1f;
    public bool AudioEffect;
    private Tweener m_buttonTween;
    private float m_lastClick = 0f;
    private bool m_isPressedState;
    /// <summary>
    /// Set in Awake to RoundButtonAnimator or LabelButtonAnimator; stays null if CurrentStyle
    /// matches neither case.
    /// </summary>
    private ButtonAnimator m_buttonAnimator;
    /// <summary>
    /// Guards Awake so that the explicit calls from ChangeIcon or ChangeLabel and Unity's own call
    /// select the animator only once.
    /// </summary>
    private bool m_awake;

    private void Awake()
    {
        if (m_awake)
            return;

        switch (CurrentStyle)
        {
            case Style.Round:
                m_buttonAnimator = RoundButtonAnimator;
                break;
            case Style.Label:
                m_buttonAnimator = LabelButtonAnimator;
                break;
        }

        m_awake = true;
    }

    private void OnEnable()
    {
        // Snaps the animated transforms back to unit scale, so a button disabled mid-tween does
        // not reappear shrunk or enlarged.
        m_buttonAnimator.OnEnable();
    }

    private void OnPress(bool pressed)
    {
        if (pressed)
        {
            // Unscaled time keeps the barrier working while the time scale is zero.
            if (Time.unscaledTime - m_lastClick > DoubleClickBarrier)
            {
                m_buttonAnimator.OnPress();
                m_isPressedState = true;
            }
        }
        else
        {
            // Only a press that was accepted gets released, so a press blocked by the barrier
            // produces no release animation either.
            if (m_isPressedState)
            {
                m_buttonAnimator.OnRelease(null);
                m_isPressedState = false;
            }
        }
    }

    private void OnClick()
    {
        // Recording the click time here starts the DoubleClickBarrier window that OnPress checks.
        m_lastClick = Time.unscaledTime;

        if (WaitTweenFinish)
        {
            // For RoundButton this kills any unfinished release tween and starts a new reset that
            // calls ClickAction on completion; for LabelButton the callback rides on the 0.1 s
            // colour tween.
            m_buttonAnimator.OnRelease(ClickAction);
        }
        else
        {
            ClickAction();
        }
    }

    public void ChangeIcon(string newSpriteName)
    {
        // Unity has not run Awake on an object that was never active, so the animator is selected
        // here first.
        if(!m_awake)
            Awake();

        switch (CurrentStyle)
        {
            case Style.Round:
                var roundButton = m_buttonAnimator as RoundButton;
                if (roundButton != null)
                    roundButton.ButtonSprite.spriteName = newSpriteName;
                break;
            case Style.Label:
                var labelButton = m_buttonAnimator as LabelButton;
                if (labelButton != null)
                    labelButton.BackgroundSprite.spriteName = newSpriteName;
                break;
        }
    }

    public void ChangeLabel(string newLabel)
    {
        if (!m_awake)
            Awake();

        // Round buttons have no label, so for them the call does nothing.
        if (CurrentStyle == Style.Label)
        {
            var labelButton = m_buttonAnimator as LabelButton;
            if (labelButton != null)
                labelButton.Label.text = newLabel;
        }
    }

    /// <summary>
    /// Subtracts rotateAmount degrees from the z euler angle and tweens localRotation there over
    /// 0.2 s; with z at 30 and an amount of 90 the target z is -60. The tween is not kept, so
    /// overlapping presses each start their own.
    /// </summary>
    private static void Rotate(Transform toRotate, int rotateAmount)
    {
        var target = toRotate.localEulerAngles;
        target += -Vector3.forward * rotateAmount;

        var parms = new UITweenParms().Prop("localRotation", target);
        HOTween.To(toRotate, 0.2f, parms);
    }

    /// <summary>
    /// The target is relative to the current scale, so a transform already at 0.95 pressed with 0.9
    /// heads for 0.855; ScaleReset later returns it to exactly one.
    /// </summary>
    private static Tweener ScaleTransform(Transform toScale, float scale, float duration)
    {
        Vector3 target = toScale.localScale * scale;

        var parms = new UITweenParms().Prop("localScale", target);
        return HOTween.To(toScale, duration, parms);
    }

    /// <summary>
    /// Tweens the helper's Size rather than the widget, and the OnUpdate callback pushes each step
    /// into the widget's dimensions.
    /// </summary>
    private static Tweener ScaleWidget(UIWidget widget, float scale, float duration)
    {
        Vector2 target = widget.localSize * scale;

        WidgetScaler ws = new WidgetScaler(widget);

        var parms = new UITweenParms().Prop("Size", target).OnUpdate(ws.Update);
        return HOTween.To(ws, duration, parms);
    }

    /// <summary>
    /// Always tweens back to unit scale over 0.1 s; the optional callback becomes the completion
    /// handler, which is how ClickAction waits for the animation.
    /// </summary>
    private static Tweener ScaleReset(Transform toScale, TweenDelegate.TweenCallback completeAction = null)
    {
        Vector3 target = Vector3.one;

        var parms = new UITweenParms().Prop("localScale", target);
        if (null != completeAction)
            parms.OnComplete(completeAction);

        return HOTween.To(toScale, 0.1f, parms);
    }

    private static void InstantReset(Transform toScale)
    {
        toScale.localScale = Vector3.one;
    }

    /// <summary>
    /// Plays the servo sound only when AudioEffect is set; with no handler subscribed, only the
    /// sound happens.
    /// </summary>
    private void ClickAction()
    {
        if (AudioEffect)
        {
            AudioManager.PlaySfx("buttonServo");
        }
        if (null != ButtonClicked)
        {
            ButtonClicked();
        }
    }

    private class WidgetScaler
    {
        public Vector2 Size;
        private readonly UIWidget m_widget;

        public WidgetScaler(UIWidget widget)
        {
            m_widget = widget;
        }

        /// <summary>
        /// Rounds to whole pixels before applying, e.g. Size (99.6, 40.4) becomes 100 by 40.
        /// </summary>
        public void Update()
        {
            var w = Mathf.RoundToInt(Size.x);
            var h = Mathf.RoundToInt(Size.y);
            m_widget.SetDimensions(w, h);
        }
    }

    /// <summary>
    /// Serializable, so its fields are shown and saved inside the PRButton inspector; it shrinks
    /// ButtonSprite and turns OuterCircleSprite on press.
    /// </summary>
    [Serializable]
    public class RoundButton : ButtonAnimator, ButtonLook
    {
        public GameObject RootObject;
        public UISprite ButtonSprite;
        public UISprite ButtonBackgroundSprite;
        public UISprite OuterCircleSprite;
        public int RotateAmount;
        /// <summary>
        /// Holds the latest scale tween so that a new press or release can kill an unfinished one
        /// rather than have two tweens drive localScale.
        /// </summary>
        private Tweener m_buttonTween;

        public void OnEnable()
        {
            InstantReset(ButtonSprite.cachedTransform);
        }

        public void Create(GameObject parent)
        {
            
        }

        public void OnPress()
        {
            // Rotation accumulates: each accepted press turns the outer circle a further
            // RotateAmount degrees, and release does not turn it back.
            Rotate(OuterCircleSprite.cachedTransform, RotateAmount);
            if (null != m_buttonTween && !m_buttonTween.isComplete)
                m_buttonTween.Kill();

            m_buttonTween = ScaleTransform(ButtonSprite.cachedTransform, 0.9f, 0.1f);
        }

        public void OnRelease(TweenDelegate.TweenCallback finishedAction)
        {
            if (null != m_buttonTween && !m_buttonTween.isComplete)
                m_buttonTween.Kill();

            m_buttonTween = ScaleReset(ButtonSprite.cachedTransform, finishedAction);
        }
    }

    /// <summary>
    /// Grows the background to 1.1, shrinks the label to 0.95 and darkens the label colour while
    /// pressed.
    /// </summary>
    [Serializable]
    public class LabelButton : ButtonAnimator, ButtonLook
    {
        public UILabel Label;
        public UISprite BackgroundSprite;
        private Color m_originalLabelColor;

        public void OnEnable()
        {
            InstantReset(BackgroundSprite.cachedTransform);
            InstantReset(Label.cachedTransform);
        }

        public void Create(GameObject parent)
        {
        }

        public void OnPress()
        {
            ScaleTransform(BackgroundSprite.cachedTransform, 1.1f, 0.15f);
            ScaleTransform(Label.cachedTransform, 0.95f, 0.1f);

            // The colour before darkening is saved so that OnRelease can tween back to it.
            m_originalLabelColor = Label.color;
            // Multiplying scales every channel including alpha, e.g. (1, 0.5, 0.25, 1) becomes
            // (0.8, 0.4, 0.2, 0.8), so alpha is set back to fully opaque.
            var target = Label.color * 0.8f;
            target.a = 1f;
            var parms = new UITweenParms().Prop("color", target);
            HOTween.To(Label, 0.1f, parms);
        }

        public void OnRelease(TweenDelegate.TweenCallback finishedAction)
        {
            ScaleReset(BackgroundSprite.cachedTransform);
            ScaleReset(Label.cachedTransform);

            var parms = new UITweenParms().Prop("color", m_originalLabelColor);
            // The 0.1 s colour tween carries the callback; both scale resets also last 0.1 s, so
            // the click runs as all three end.
            if (null != finishedAction)
                parms.OnComplete(finishedAction);

            HOTween.To(Label, 0.1f, parms);
        }
    }

    /// <summary>
    /// Contract both animators implement; PRButton reaches the selected animator only through it.
    /// </summary>
    private interface ButtonAnimator
    {
        void OnEnable();
        void OnPress();
        void OnRelease(TweenDelegate.TweenCallback finishedAction);
    }

    private interface ButtonLook
    {
        void Create(GameObject parent);
    }
}
