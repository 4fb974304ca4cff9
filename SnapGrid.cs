using UnityEngine;

/// <summary>
/// Pages of a scrolled grid: when a drag ends the view snaps to the nearest page, and Snapped
/// tells the page and the page count.
/// </summary>
public class SnapGrid : MonoBehaviour
{
    public delegate void OnSnapped(int currentPage, int totalPages);
    public event OnSnapped Snapped;

    public UIScrollView ScrollView;
    public int ItemsPerPage = 1;
    public float PageWidth = 800f;

    public int CurrentPage { get; private set; }

    public int TotalPages
    {
        get
        {
            int items = 0;
            foreach (Transform child in transform)
            {
                if (child.gameObject.activeSelf)
                    items++;
            }
            return Mathf.Max(1, Mathf.CeilToInt((float)items / Mathf.Max(1, ItemsPerPage)));
        }
    }

    void OnEnable()
    {
        ScrollView.onDragFinished += Snap;
    }

    void OnDisable()
    {
        ScrollView.onDragFinished -= Snap;
    }

    private void Snap()
    {
        CurrentPage = Mathf.Clamp(Mathf.RoundToInt(-ScrollView.transform.localPosition.x / PageWidth), 0, TotalPages - 1);
        SpringPanel.Begin(ScrollView.gameObject, new Vector3(-CurrentPage * PageWidth, ScrollView.transform.localPosition.y, 0f), 13f);
        if (Snapped != null)
            Snapped(CurrentPage, TotalPages);
    }
}
