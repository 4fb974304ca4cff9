/*
 * Builds a flat ribbon mesh along a ghost's recorded path. Frames are replayed into a pose, and
 * each pose is projected onto the ground below the car. Two vertices straddle each ground point,
 * and each new pair is joined to the previous one by two triangles. A frame with no ground within
 * HeightThreshold breaks the ribbon, and the next grounded frame starts a new strip.
 */
using UnityEngine;
using System.Collections.Generic;

public class GhostTrail : MonoBehaviour {
	public float HeightFromGround;
	public float Width;
    public float Interval;
	public float HeightThreshold;    
    
    public string RaceId;

    List<Vector3> newVertices;
    List<Vector2> newUV;
    List<int> triangles;
    
    bool m_isOnGround = false;
    
    public void SetData(RaceData ghost){
        RaceId = ghost.RaceId;
        Mesh m = new Mesh();
        GetComponent<MeshFilter>().mesh = m;
        
        GenerateVertices (ghost);
        // Vertices are assigned before the triangles, so the triangle indices refer to existing
        // vertices; normals are then computed from those triangles.
        m.vertices = newVertices.ToArray();
        m.uv = newUV.ToArray();
        m.SetTriangles(triangles.ToArray(),0);
        
        m.RecalculateNormals();
    }

    bool GetSurface(GhostCarPose pose, out Vector3 pos)
    {
        Quaternion rot = pose.Rotation;
        
        // shot ray to find shadow position
        Ray ray = new Ray(pose.Position, rot * Vector3.down);
        RaycastHit hitInfo;
        if (Physics.Raycast(ray, out hitInfo, HeightThreshold)){
            pos = hitInfo.point + HeightFromGround * hitInfo.normal;
            return true;
        }
        pos = Vector3.zero;
        return false;
    }

    void GenerateVertices(RaceData ghost)
    {

        newVertices = new List<Vector3>(2 * ghost.CaptureData.Data.Count);
        newUV = new List<Vector2>(2 * ghost.CaptureData.Data.Count);
        triangles = new List<int>(2 * ghost.CaptureData.Data.Count);
        int count = 0;
        // Each trail starts a new strip.
        m_isOnGround = false;

        // At least one frame is required; the first frame seeds the pose.
        GhostCarPose pose = new GhostCarPose(ghost.CaptureData.Data[0], ghost.CaptureData.PrecisionFactor);

        foreach (GhostCaptureFrame frame in ghost.CaptureData.Data)
        {
            pose.Apply(frame);

            Vector3 pos;
            if (GetSurface(pose, out pos))
            {

                Quaternion rot = pose.Rotation;

                newVertices.Add(pos - 0.5f*Width * (rot * Vector3.right));
                newVertices.Add(pos + 0.5f*Width * (rot * Vector3.right));

                int topPos = count / 2;
                // u alternates between 0 and 1 for each vertex pair, so the texture runs forward
                // across one segment and back across the next; v is 0 on the left edge and 1 on
                // the right.
                newUV.Add (new Vector2(topPos % 2, 0.0f));
                newUV.Add (new Vector2(topPos % 2, 1.0f));
                count += 2;

                if (!m_isOnGround)
                {
                    m_isOnGround = true;
                }
                else 
                {
                    // Joins the previous pair (count-4, count-3) to the new pair: after the second
                    // pair count is 4, which gives triangles 0,3,1 and 0,2,3.
                    triangles.Add(count-4);
                    triangles.Add(count-1);
                    triangles.Add(count-3);

                    triangles.Add(count-4);
                    triangles.Add(count-2);
                    triangles.Add(count-1);
                }
            }
            else
            {
                m_isOnGround = false;
            }
        }
    }
	
}
