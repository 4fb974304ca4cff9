using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the other racers arriving one after another before the countdown, then tells that all
/// are there.
/// </summary>
public class WaitingForPlayers : MonoBehaviour
{
    public delegate void OnPlayersReady();

    public UILabel Status;
    public float SecondsPerPlayer = 0.2f;

    public void Reset()
    {
        StopAllCoroutines();
        Status.text = string.Empty;
    }

    public void SetData(List<RaceData> ghosts, OnPlayersReady callback)
    {
        StartCoroutine(Arrive(ghosts, callback));
    }

    private IEnumerator Arrive(List<RaceData> ghosts, OnPlayersReady callback)
    {
        for (int i = 0; i < ghosts.Count; i++)
        {
            Status.text = ghosts[i].PlayerName + " joined (" + (i + 1) + "/" + ghosts.Count + ")";
            yield return new WaitForSeconds(SecondsPerPlayer);
        }
        callback();
    }
}
