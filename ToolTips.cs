using System;
using UnityEngine;

/// <summary>
/// The tutorial's tips over the driving controls. A touch anywhere on them closes them.
/// </summary>
public class ToolTips : MonoBehaviour
{
    public Transform Boost;
    public Transform Right;
    public Transform Left;
    public Transform Damage;
    public Transform VehicleHUD;
    public UIWidget Background;

    public event Action TipsClosed;

    void OnClick()
    {
        // The tips were moved under the controls, so they go with the tips object.
        foreach (Transform tip in new[] { Boost, Right, Left, Damage, VehicleHUD })
            Destroy(tip.gameObject);
        Destroy(gameObject);
        if (TipsClosed != null)
            TipsClosed();
    }
}
