using UnityEngine;

/// <summary>
/// The line from a career map node to one of its children: solid once the way is open, dotted
/// before. It leaves the node in the given direction.
/// </summary>
public class TournamentNodeLink : MonoBehaviour
{
    public delegate void AnimationCompleted(TournamentParameters toNode);

    public EventLinkPrefab Line;
    public float NodeRadius = 40f;
    public float UnlockSeconds = 0.5f;

    private TournamentParameters m_toNode;
    private Vector3 m_from;
    private Vector3 m_to;
    private AnimationCompleted m_unlocked;

    public void SetData(bool isSolid, Vector3 direction, Vector3 from, Vector3 to, TournamentParameters toNode)
    {
        m_toNode = toNode;
        m_from = from + direction.normalized * NodeRadius;
        m_to = to;
        Line.SetData(isSolid, m_from, m_to);
    }

    public void ResetData()
    {
        CancelInvoke("Unlocked");
        m_toNode = null;
        m_unlocked = null;
    }

    /// <summary>
    /// Turns the line solid after a moment and then tells the callback which node it opened.
    /// </summary>
    public void AnimateUnlock(AnimationCompleted callback)
    {
        m_unlocked = callback;
        Invoke("Unlocked", UnlockSeconds);
    }

    private void Unlocked()
    {
        Line.SetData(true, m_from, m_to);
        if (m_unlocked != null)
            m_unlocked(m_toNode);
        m_unlocked = null;
    }
}
