using UnityEngine;

/// <summary>
/// The face of a career map node: the cup's name, the medal of the best finish, a lock while the
/// cup is not allowed, and a highlight and pulse. A touch selects it.
/// </summary>
public class TournamentDelegate : MonoBehaviour
{
    public enum TournamentState
    {
        Allowed,
        Disabled,
    }

    public delegate void OnSelect(TournamentDelegate sender, Tournament saveGame);
    public event OnSelect Selected;

    public UILabel Title;
    public UISprite Medal;
    public GameObject Lock;
    public GameObject HighlightFrame;
    public float PulseScale = 1.15f;

    public TournamentParameters Parameters;

    private TournamentState m_state;
    private Tournament m_saveGame;
    private bool m_pulsing;

    public void SetData(TournamentParameters tp, int bestPos, TournamentState state, Tournament saveGame)
    {
        Parameters = tp;
        m_state = state;
        m_saveGame = saveGame;
        Title.text = tp.Name;
        // Places 1 to 3 earn a medal; anything else shows none.
        Medal.spriteName = bestPos >= 1 && bestPos <= 3 ? "medal_" + bestPos : string.Empty;
        Medal.gameObject.SetActive(bestPos >= 1 && bestPos <= 3);
        Lock.SetActive(state == TournamentState.Disabled);
    }

    public TournamentState GetState()
    {
        return m_state;
    }

    /// <summary>
    /// The node the player's career has reached.
    /// </summary>
    public bool IsCurrent()
    {
        return Parameters != null && Parameters.CareerIndex == (GameController.Career.CareerProgress ?? "1");
    }

    public void PulseNode(bool pulseOn)
    {
        m_pulsing = pulseOn;
        if (!pulseOn)
            transform.localScale = Vector3.one;
    }

    public void Highlight(bool on)
    {
        HighlightFrame.SetActive(on);
    }

    void Update()
    {
        if (m_pulsing)
            transform.localScale = Vector3.one * (1f + (PulseScale - 1f) * 0.5f * (1f + Mathf.Sin(Time.unscaledTime * 2f * Mathf.PI)));
    }

    void OnClick()
    {
        if (Selected != null)
            Selected(this, m_saveGame);
    }
}
