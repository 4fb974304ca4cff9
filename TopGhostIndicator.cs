using UnityEngine;

/// <summary>
/// A marker over one of the top three ghost cars: its place and flag, kept over the car on screen.
/// </summary>
public class TopGhostIndicator : MonoBehaviour
{
    public UILabel Order;
    public UISprite Flag;

    private Transform m_target;

    public void SetTarget(Transform target, int order, string flag)
    {
        m_target = target;
        Order.text = order.ToString();
        Flag.spriteName = flag;
    }

    void LateUpdate()
    {
        Camera view = Camera.main;
        if (m_target == null || view == null)
            return;
        Vector3 onScreen = view.WorldToScreenPoint(m_target.position);
        transform.localPosition = new Vector3(onScreen.x - Screen.width / 2f, onScreen.y - Screen.height / 2f, 0f);
    }
}
