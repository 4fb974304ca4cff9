/*
 * Shows a label whose text arrives later, with a spinner as a placeholder. When the label is
 * enabled with empty text, the label and spinner are hidden, and a coroutine waits 1.5 seconds
 * before showing the spinner and turning it. SetText stores the text, stops that coroutine and
 * fades the spinner out over 0.3 seconds through HOTween. The spinner is hidden and the label
 * shown only when the fade completes.
 */
using System.Collections;
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class AsyncLabel : MonoBehaviour
{
    public float LabelSize;
    public UILabel Label;

    //Fading in/out
    public UISprite Spinner;
    private Sequence m_spinTween;

    public void SetText(string text)
    {
        Label.text = text;
        // A spinner still waiting to appear stays away.
        StopAllCoroutines();
        FadeSpinner();
    }

    public void OnEnable()
    {
        if (Label.text == null || Label.text == string.Empty)
        {
            Label.cachedGameObject.SetActive(false);
            Spinner.cachedGameObject.SetActive(false);
            // An earlier fade left the spinner transparent.
            Spinner.alpha = 1f;
            StartCoroutine(SpinTransform());
        }
    }

    private IEnumerator<object> SpinTransform()
    {
        var spinTransform = Spinner.cachedTransform;
        Label.text = null;

        yield return new WaitForSeconds(1.5f);
        Spinner.cachedGameObject.SetActive(true);

        // The loop ends once ActivateLabel deactivates the spinner, or when SetText stops all
        // coroutines.
        while (Spinner.cachedGameObject.activeSelf)
        {
            var localAngle = spinTransform.localRotation.eulerAngles;
            localAngle.z -= 45;
            // eulerAngles reads back in 0..360, and the C# remainder keeps its sign, so 0 becomes
            // -45, which Euler treats like 315.
            localAngle.z %= 360;
            spinTransform.localRotation = Quaternion.Euler(localAngle);
            yield return new WaitForSeconds(0.2f);
        }
    }

    private void FadeSpinner()
    {
        var tweenParams = new UITweenParms().Prop("alpha", 0f);

        tweenParams.OnComplete(ActivateLabel);
        HOTween.To(Spinner, 0.3f, tweenParams);
    }

    private void ActivateLabel()
    {
        if (m_spinTween != null)
        {
            m_spinTween.Kill();
            m_spinTween = null;
        }
        Spinner.cachedGameObject.SetActive(false);
        Label.cachedGameObject.SetActive(true);

    }

}
