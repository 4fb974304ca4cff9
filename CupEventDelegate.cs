/*
 * Drives one tournament node on the career map through the TournamentDelegate set in the editor.
 * SetData computes the node's state from its parents' best finishes and passes the parameters,
 * best position and state to that delegate. It also subscribes to the delegate's selection and
 * takes one link object per child from CareerSpawnPool; a link is solid when this node's best
 * finish is 1 to 3. ResetData returns the links to the pool and unsubscribes, so each call pairs
 * with one SetData. RefreshState recomputes the state and indicator without touching the links,
 * and selections are forwarded to Selected.
 */
using System.Collections.Generic;
using Holoville.HOTween;
using UnityEngine;

public class CupEventDelegate : MonoBehaviour
{
    public delegate void AnimationCompleted(CupEventDelegate node);
    public delegate void OnSelect(TournamentDelegate tp, Tournament saveGame);

    public GameObject EventLinkPrefab;
    public TournamentParameters Parameters;
    public TournamentDelegate.TournamentState NodeState;
    public GameObject NewStuffIndicator;
    public OnSelect Selected;

    public TournamentDelegate TournamentDelegate; //Set in editor

    private List<GameObject> m_linkObjects;

    public void RefreshState()
    {
        // Passes a null save game, unlike SetData.
        NodeState = CheckPreconditions(Parameters);
        int bestPos = GameController.RaceController.Career.GetBestFinish(Parameters.CareerIndex);
        TournamentDelegate.SetData(Parameters, bestPos, NodeState, null);
        RefreshNewStuffIndicator(bestPos);

    }

    public void SetData(TournamentParameters data, Tournament saveGame)
    {
        int bestPos = GameController.RaceController.Career.GetBestFinish(data.CareerIndex);
        Parameters = data;
        RefreshNewStuffIndicator(bestPos);
        NodeState = CheckPreconditions(data);
        SetParams(data, bestPos, NodeState, saveGame);

        m_linkObjects = new List<GameObject>();
        foreach (string childKeyName in data.Children)
        {
            TournamentParameters challenge = GameController.Tournaments.GetTournamentWithCareerIndex(childKeyName);
            m_linkObjects.Add(Link(data, challenge, bestPos >= 1 && bestPos <= 3));
        }
    }

    private void RefreshNewStuffIndicator(int pos)
    {
        // Shown only while the node's best finish is 0 and the tournament list reports new tracks
        // for it.
        if (pos == 0 && GameController.Tournaments.NodeHasNewTracks(Parameters))
        {
            NewStuffIndicator.SetActive(true);
        }
        else
        {
            NewStuffIndicator.SetActive(false);
        }
    }

    public void ResetData()
    {
        // m_linkObjects is created in SetData, so SetData must have run first.
        foreach (GameObject linkObj in m_linkObjects)
        {
            linkObj.GetComponent<TournamentNodeLink>().ResetData();
            CareerSpawnPool.FreeLink(linkObj);
        }
        m_linkObjects.Clear();
        TournamentDelegate.Selected -= ItemSelected;
    }

    public bool IsCurrent()
    {
        return TournamentDelegate.IsCurrent();
    }

    public void PulseNode(bool pulseOn)
    {
        TournamentDelegate.PulseNode(pulseOn);
    }

    public void AnimateNodeCompleted(AnimationCompleted animationCompleted, TournamentNodeLink.AnimationCompleted linkAnimated)
    {
        // State is refreshed before the links start their unlock animation, and the callback runs
        // as soon as all AnimateUnlock calls have returned.
        RefreshState();
        foreach (var linkObj in m_linkObjects)
        {
            linkObj.GetComponent<TournamentNodeLink>().AnimateUnlock(linkAnimated);
        }
        if (animationCompleted != null)
        {
            animationCompleted(this);
        }
    }

    public void AnimateNodeUnlocked()
    {
        RefreshState();
    }

    private TournamentDelegate.TournamentState CheckPreconditions(TournamentParameters node)
    {
        // A node with no parents is always allowed; otherwise one parent finishing 1st to 3rd is
        // enough, and best finishes of 0 or above 3 don't count.
        if (node.Parents.Count == 0)
        {
            //It's the first in the tree
            return global::TournamentDelegate.TournamentState.Allowed;
        }
        else
        {
            //Check parents best position
            foreach (string parentKeyName in node.Parents)
            {
                int bestPos = GameController.RaceController.Career.GetBestFinish(parentKeyName);
                if (bestPos >= 1 && bestPos <= 3)
                {
                    return global::TournamentDelegate.TournamentState.Allowed;
                }
            }
            return global::TournamentDelegate.TournamentState.Disabled;
        }
    }

    private GameObject Link(TournamentParameters node1, TournamentParameters node2, bool isSolid)
    {
        GameObject tnl = CareerSpawnPool.GetLink(this.transform);
        tnl.transform.localPosition = Vector3.zero; //Reset the transform localPosition

        //Determine direction to node 2
        Vector3 Direction = Vector3.right;
        // With several children, each link points straight at its child, e.g. from (2,0) to (4,2)
        // gives about (0.71, 0.71). A single child continues the parent-to-node direction, and a
        // root with one child uses Vector3.right.
        if (node1.Children.Count > 1)
        {
            Direction = ((Vector3) node2.PositionInGraph - (Vector3) node1.PositionInGraph).normalized;
        }
        else if (node1.Parents.Count > 0) //We are on a single link set, take direction from parent
        {
            TournamentParameters parent = GameController.Tournaments.GetTournamentWithCareerIndex(node1.Parents[0]);
            Direction = ((Vector3) node1.PositionInGraph - (Vector3) parent.PositionInGraph).normalized;
        }
        // Both end points are given relative to this node's local position, matching the zero
        // local position set on the link above.
        tnl.GetComponent<TournamentNodeLink>().SetData(isSolid, Direction,
                                                       (Vector3) node1.PositionInGraph - transform.localPosition,
                                                       (Vector3) node2.PositionInGraph - transform.localPosition,
                                                       node2);

        return tnl;
    }

    private void SetParams(TournamentParameters tp, int bestPos, TournamentDelegate.TournamentState state, Tournament saveGame)
    {
        TournamentDelegate.SetData(tp, bestPos, state, saveGame);
        // Each call adds one subscription and ResetData removes one, so repeated SetData without
        // ResetData would forward a selection more than once.
        TournamentDelegate.Selected += ItemSelected;
    }

    private void ItemSelected(TournamentDelegate tp, Tournament saveGame)
    {
        if (Selected != null)
        {
            Selected(tp, saveGame);
        }
    }
}
