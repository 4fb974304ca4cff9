using UnityEngine;
using System.Collections.Generic;

/**
 * This class supports clicking two or more buttons
 * Pressing one will cause it to highlight and the last pressed
 * to unhighlight.
 */
public class RadioButton : MonoBehaviour
{
    public delegate void OnSelectionChanged(int index);
    /**
     * These are the button objects to cycle between.
     * The objects must have a component RadioButtonItem.
     */
    public List<GameObject> Buttons;

    /// <summary>
    /// Starts at 0, so the first button is highlighted on Start unless Select was called earlier.
    /// </summary>
    private int m_selectedIndex;

    public OnSelectionChanged SelectionChanged;

    /// <summary>
    /// Every button must carry a RadioButtonItem, and the list must not be empty, since index 0 is
    /// highlighted at the end.
    /// </summary>
    void Start()
    {
        for (int i = 0; i < Buttons.Count; i++)
        {
            RadioButtonItem item = Buttons[i].GetComponent<RadioButtonItem>();
            item.Index = i;
            item.ItemSelected += ItemSelected;
            item.SetHighlight(false);
        }
        Buttons[m_selectedIndex].GetComponent<RadioButtonItem>().SetHighlight(true);
    }

    /// <summary>
    /// Clears the old highlight before setting the new one, so selecting the same index leaves it
    /// highlighted.
    /// </summary>
    public void Select(int index)
    {
        Buttons[m_selectedIndex].GetComponent<RadioButtonItem>().SetHighlight(false);
        Buttons[index].GetComponent<RadioButtonItem>().SetHighlight(true);
        m_selectedIndex = index;
    }

    /// <summary>
    /// Only clicks raise SelectionChanged; calling Select directly from code does not.
    /// </summary>
    private void ItemSelected(int index)
    {
        Select(index);
        if (SelectionChanged != null)
        {
            SelectionChanged(m_selectedIndex);
        }
    }

    private void Highlight(int index)
    {
    }
}
