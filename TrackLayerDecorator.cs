/*
 * Scatters copies of a prefab along a spline onto the ground, and turns itself off in play mode.
 * Ticking Generate makes Update create a new operation object under ParentObject, named after the
 * prefab plus a rising OperationId. DecorateTrack then places ObjectCount copies under that
 * object. Each placement raycasts down to the surface and passes the hit normal on as the hint for
 * the next one.
 */
using UnityEngine;

[ExecuteInEditMode]
public class TrackLayerDecorator : MonoBehaviour
{
    public Transform            ParentObject;
    public int                  ObjectCount;
    public GameObject           ObjectPrefab;
    public GameObject           EditOperationPrefab;
    public Spline               LayerSpline;
    public Vector3              RandomOffsetRange;
    public Vector2              URange;
    public int                  OperationId;
    public bool                 Generate;

    void Start()
    {
        Generate = false;
        // In play mode the decorator switches its own object off.
        if (Application.isPlaying)
        {
            gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (Generate)
        {
            Generate = false;
            OperationId++;
            GameObject operation = Instantiate(EditOperationPrefab) as GameObject;
            operation.name = ObjectPrefab.name + OperationId.ToString();
            operation.transform.parent = ParentObject;
            DecorateTrack(operation.transform);
        }
    }

    void DecorateTrack(Transform root)
    {
        // The first hint points from the world origin to the spline start, so down is taken as
        // toward the origin.
        Vector3 hint = LayerSpline.GetPositionOnSpline(0).normalized;
        for (int i = 0; i < ObjectCount; i++)
        {
            Quaternion rotation;
            // u covers URange without its upper end: a range of 0.2 to 0.6 with 4 objects gives
            // 0.2, 0.3, 0.4 and 0.5.
            float u = URange[0] + (float)i / (float)ObjectCount * (URange[1] - URange[0]);
            Vector3 position = SmartGetSurface(u, out rotation, out hint, hint);
            GameObject placed = Instantiate(ObjectPrefab, position, rotation) as GameObject;
            placed.transform.parent = root;
        }
    }

    private Vector3 SmartGetSurface(Vector3 pos, Vector3 forward, out Quaternion q, out Vector3 hintOut, Vector3 hintIn)
    {
        Vector3 surfacePos = pos;
        // The ray starts 5 units up along the hint and points down along it. On a miss, the
        // position and hint come back unchanged with identity rotation.
        Vector3 direction = -hintIn;
        hintOut = hintIn;
        Ray ray = new Ray(pos - 5.0f * direction, direction);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            surfacePos = hit.point;
            hintOut = hit.normal;
            if (Physics.Raycast(ray, out hit))
            {
                surfacePos = hit.point;
                hintOut = hit.normal;
                // left is forward crossed with the normal and top is left crossed with the normal,
                // so -top is forward with its normal part removed. The rotation faces along the
                // surface and stands on the normal.
                Vector3 left = Vector3.Cross(forward, hit.normal);
                Vector3 top = Vector3.Cross(left, hit.normal);
                q = Quaternion.LookRotation(-top, hit.normal);
            }
            else
            {
                Debug.Log("Panic");
                q = Quaternion.identity;
            }
        }
        else
        {
            Debug.Log("No hit");
            q = Quaternion.identity;
        }
        return surfacePos;
    }

    private Vector3 SmartGetSurface(float u, out Quaternion q, out Vector3 hintOut, Vector3 hintIn)
    {
        Vector3 surfacePos = LayerSpline.GetPositionOnSpline(u);
        Vector3 direction = -hintIn;
        hintOut = hintIn;
        Ray ray = new Ray(surfacePos - 5.0f * direction, direction);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            surfacePos = hit.point;
            hintOut = hit.normal;
            if (Physics.Raycast(ray, out hit))
            {
                surfacePos = hit.point;
                hintOut = hit.normal;
                // Same frame as the other overload, with the spline tangent at u as forward.
                Vector3 left = Vector3.Cross(LayerSpline.GetTangentToSpline(u), hit.normal);
                Vector3 top = Vector3.Cross(left, hit.normal);
                q = Quaternion.LookRotation(-top, hit.normal);
            }
            else
            {
                Debug.Log("Panic");
                q = Quaternion.identity;
            }
        }
        else
        {
            Debug.Log("No hit " + u);
            q = Quaternion.identity;
        }
        return surfacePos;
    }

    private Vector3 GetSurface(float u, out Quaternion q)
    {
        Vector3 layerPos = LayerSpline.GetPositionOnSpline(u);
        // Down is toward the world origin here, and the ray starts 20 units farther out than the
        // spline point.
        Vector3 direction = (-layerPos).normalized;
        Ray ray = new Ray(layerPos - 20.0f * direction, direction);
        RaycastHit hit;
        if (Physics.Raycast(ray, out hit))
        {
            layerPos = hit.point;
            Vector3 left = Vector3.Cross(LayerSpline.GetTangentToSpline(u), hit.normal);
            Vector3 top = Vector3.Cross(left, hit.normal);
            q = Quaternion.LookRotation(-top, hit.normal);
        }
        else
        {
            Debug.Log("No hit " + u);
            q = Quaternion.identity;
        }
        return layerPos;
    }
}
