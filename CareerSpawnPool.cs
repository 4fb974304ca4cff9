using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses the links of the career map: freed links wait inactive until a node asks for one. New
/// ones are made from the TournamentNodeLink prefab.
/// </summary>
public static class CareerSpawnPool
{
    private static readonly List<GameObject> s_freeLinks = new List<GameObject>();

    public static GameObject GetLink(Transform parent)
    {
        s_freeLinks.RemoveAll(link => link == null);
        GameObject go;
        if (s_freeLinks.Count > 0)
        {
            go = s_freeLinks[s_freeLinks.Count - 1];
            s_freeLinks.RemoveAt(s_freeLinks.Count - 1);
            go.transform.SetParent(parent, false);
            go.SetActive(true);
        }
        else
        {
            go = NGUITools.AddChild(parent.gameObject, Resources.Load("TournamentNodeLink") as GameObject);
        }
        return go;
    }

    public static void FreeLink(GameObject link)
    {
        link.SetActive(false);
        s_freeLinks.Add(link);
    }
}
