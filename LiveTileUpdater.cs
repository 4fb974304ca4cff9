/*
 * Pushes the career's cached driver ranking and career progress to the live tile when asked and a
 * bridge instance exists.
 */
using UnityEngine;

public class LiveTileUpdater : MonoBehaviour
{
    private void UpdateTile(bool update)
    {
        if (update && WPBridge.Instance != null)
        {
            Career r = Career.Instance;
            Debug.Log("Should call update tile");
            WPBridge.Instance.UpdateLiveTile(r.CachedDriverRanking, r.CareerProgress);
        }
    }
}
