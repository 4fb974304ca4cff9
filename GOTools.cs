using System.Collections.Generic;
using UnityEngine;

public static class GOTools
{
    public static void DestroyChildrenImmediate(GameObject go)
    {
        while (go.transform.childCount > 0)
            Object.DestroyImmediate(go.transform.GetChild(0).gameObject);
    }

    /// <summary>
    /// Destroys every object of the list and empties it.
    /// </summary>
    public static void DestroyAndClear(this List<GameObject> list)
    {
        foreach (GameObject go in list)
        {
            if (go != null)
                Object.Destroy(go);
        }
        list.Clear();
    }
}
