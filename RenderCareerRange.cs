using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Draws the career map: a node for each cup at its place in the graph, inside the scroll view,
/// and scrolls the view to nodes. Selections of the nodes are passed on.
/// </summary>
public class RenderCareerRange : MonoBehaviour
{
    public delegate void OnNodeSelected(TournamentDelegate node);
    public event OnNodeSelected Selected;

    public GameObject NodePrefab;
    public UIScrollView ScrollView;

    private Dictionary<string, CupEventDelegate> m_nodes;

    private Dictionary<string, CupEventDelegate> Nodes
    {
        get
        {
            if (m_nodes == null)
                Build();
            return m_nodes;
        }
    }

    private void Build()
    {
        m_nodes = new Dictionary<string, CupEventDelegate>();
        Tournament saved = Tournament.SavedTournament();
        foreach (TournamentParameters tp in GameController.Tournaments.CareerCupEvents.Values)
        {
            GameObject go = NGUITools.AddChild(ScrollView.gameObject, NodePrefab);
            go.name = "Cup" + tp.CareerIndex;
            go.transform.localPosition = tp.PositionInGraph;
            m_nodes[tp.CareerIndex] = go.GetComponent<CupEventDelegate>();
        }
        foreach (TournamentParameters tp in GameController.Tournaments.CareerCupEvents.Values)
        {
            CupEventDelegate node = m_nodes[tp.CareerIndex];
            node.SetData(tp, saved != null && saved.Parameters.Id == tp.Id ? saved : null);
            node.Selected += NodeSelected;
        }
    }

    private void NodeSelected(TournamentDelegate node, Tournament saveGame)
    {
        if (Selected != null)
            Selected(node);
    }

    public CupEventDelegate GetNode(string careerIndex)
    {
        CupEventDelegate node;
        Nodes.TryGetValue(careerIndex, out node);
        return node;
    }

    /// <summary>
    /// Pulses the node the career has reached, or stops it.
    /// </summary>
    public void PulseCurrent(bool on)
    {
        foreach (CupEventDelegate node in Nodes.Values)
            node.PulseNode(on && node.IsCurrent());
    }

    public void RefreshCurrentStates()
    {
        foreach (CupEventDelegate node in Nodes.Values)
            node.RefreshState();
    }

    public void RefreshMedals()
    {
        RefreshCurrentStates();
    }

    public void RefreshNode(TournamentParameters tp)
    {
        CupEventDelegate node = GetNode(tp.CareerIndex);
        if (node != null)
            node.RefreshState();
    }

    /// <summary>
    /// Scrolls to the node nearest the map position x and tells how far from x that is.
    /// </summary>
    public float ScrollTo(float x)
    {
        TournamentParameters nearest = null;
        foreach (CupEventDelegate node in Nodes.Values)
        {
            if (nearest == null || Mathf.Abs(node.Parameters.PositionInGraph.X - x) < Mathf.Abs(nearest.PositionInGraph.X - x))
                nearest = node.Parameters;
        }
        if (nearest == null)
            return 0f;
        ScrollToNode(nearest);
        return nearest.PositionInGraph.X - x;
    }

    public void ScrollToNode(TournamentParameters tp)
    {
        Vector3 p = ScrollView.transform.localPosition;
        SpringPanel.Begin(ScrollView.gameObject, new Vector3(-tp.PositionInGraph.X, p.y, p.z), 8f);
    }

    public void ScrollToNodeIndex(string careerIndex)
    {
        ScrollToNode(GameController.Tournaments.GetTournamentWithCareerIndex(careerIndex));
    }
}
