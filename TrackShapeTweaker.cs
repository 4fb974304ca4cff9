/*
 * Builds helper splines from a master spline in the editor. Ticking GenerateHelperSpline makes
 * Update call GenerateLayerSpline. That method samples the master over a range, snaps each sample
 * to the surface with GetSurface and adds an offset node for it. TweakMasterSpline is only reset.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TrackShapeTweaker : MonoBehaviour
{
    public bool                 TweakMasterSpline;
    public bool                 GenerateHelperSpline;

    public Spline               MasterSpline;

    public float                HeightFromSurface;
    public float                WidthOffset;

    public int                  HelperNodeCount;
    public float                RangeU0;
    public float                RangeU1;
    public GameObject           SplinePrefab;
    public GameObject           SplineNodePrefab;

    void Start ()
    {
	    
	}
	
	void Update ()
    {
        if (TweakMasterSpline)
        {
            TweakMasterSpline = false;
        }

        if (GenerateHelperSpline)
        {
            GenerateHelperSpline = false;
            GenerateLayerSpline();
        }
	}

    void OnDrawGizmos()
    {
        if (MasterSpline == null)
        {
            return;
        }
    }

    void AddNode(Spline spline, Vector3 pos, Quaternion rot)
    {
        GameObject newNode = spline.AddSplineNode();
        newNode.transform.parent = spline.transform;
        newNode.transform.position = pos;
        newNode.transform.rotation = rot;
    }

    /// <summary>
    /// A new spline beside the master one: HelperNodeCount nodes over RangeU0 to RangeU1, each on
    /// the surface under the master spline, moved WidthOffset to its right and HeightFromSurface up.
    /// </summary>
    void GenerateLayerSpline()
    {
        Spline spline = (Instantiate(SplinePrefab) as GameObject).GetComponent<Spline>();
        spline.transform.parent = MasterSpline.transform.parent;
        for (int i = 0; i < HelperNodeCount; i++)
        {
            Quaternion rotation;
            // Nodes include both ends of the range: 5 nodes over 0 to 1 sit at 0, 0.25, 0.5, 0.75
            // and 1.
            float u = RangeU0 + (float)i / (float)(HelperNodeCount - 1) * (RangeU1 - RangeU0);
            Vector3 position = GetSurface(u, out rotation);
            // The offset is given in the node's own frame: x runs across the surface and y along
            // its normal.
            AddNode(spline, position + rotation * new Vector3(WidthOffset, HeightFromSurface, 0f), rotation);
        }
        // All nodes are added first, then UpdateSpline is called once for the whole set.
        spline.UpdateSpline();
    }

    void GenerateHelper()
    {
    }

    void TweakMaster()
    {
    }
    
    private Vector3 GetSurface(float u, out Quaternion q)
    {
        Vector3 masterPos = MasterSpline.GetPositionOnSpline(u);
        // The ray points at the world origin from 10 units farther out. The rotation faces along
        // the tangent projected onto the hit surface, with the hit normal as up. On a miss the
        // spline point and identity rotation are returned.
        Vector3 direction = (-masterPos).normalized;
        Ray ray = new Ray(masterPos - 10.0f * direction, direction);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            masterPos = hit.point;
            Vector3 left = Vector3.Cross(MasterSpline.GetTangentToSpline(u), hit.normal);
            Vector3 top = Vector3.Cross(left, hit.normal);
            q = Quaternion.LookRotation(-top, hit.normal);
        }
        else
        {
            Debug.Log("No hit " + u);
            q = Quaternion.identity;
        }
        return masterPos;
    }
}
