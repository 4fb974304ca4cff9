using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A button that slides its extra buttons out and back in: each Trigger turns it, and the buttons
/// show only while it is out.
/// </summary>
public class ButtonSlider : MonoBehaviour
{
    public Vector3 Spacing = new Vector3(0f, -120f, 0f);

    private readonly List<Transform> m_buttons = new List<Transform>();
    private bool m_isOut;

    public void AddButton(Transform button)
    {
        if (!m_buttons.Contains(button))
            m_buttons.Add(button);
        Layout();
    }

    public void RemoveButton(Transform button)
    {
        m_buttons.Remove(button);
        button.gameObject.SetActive(false);
        Layout();
    }

    public void Trigger()
    {
        m_isOut = !m_isOut;
        Layout();
    }

    private void Layout()
    {
        for (int i = 0; i < m_buttons.Count; i++)
        {
            m_buttons[i].localPosition = transform.localPosition + Spacing * (i + 1);
            m_buttons[i].gameObject.SetActive(m_isOut);
        }
    }
}
