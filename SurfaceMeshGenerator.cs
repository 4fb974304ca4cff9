/*
 * Builds a road surface mesh from three splines in the editor when the Create flag is ticked.
 * Update hands off to CreateMesh, which replaces the previous mesh and lets GenerateSurface fill
 * the vertex, UV, color and triangle lists. CreateMesh then uploads those lists and gives the
 * result to the MeshCollider. GenerateSurface walks SliceCount slices along Center, finds matching
 * points on Right and Left, snaps every point to the ground through ClosestSurfaceFinder and
 * shapes each slice with SliceProfile. UVs come from one planar projection that
 * InitPlanarProjection sets up before the walk, so that call must come before any
 * PlanarProjection.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class SurfaceMeshGenerator : MonoBehaviour
{
    public Transform SurfaceObject;
    public string MeshName;
    public float HeightFromGround;
    public float HeightThreshold;
    public float Width;
    public int SliceCount;
    public int SliceVtxCount;
    public Spline Left;
    public Spline Center;
    public Spline Right;
    public SurfaceMaterial.SurfaceMaterialType MaterialType;
    /// <summary>
    /// Each entry is one vertex across a slice. x is the fraction of the way from the left edge
    /// point to the right edge point, and y is the lift along the local surface normal. The entry
    /// count overrides SliceVtxCount, and the x values of the first and last entries are never
    /// read.
    /// </summary>
    public List<Vector2> SliceProfile;
    /// <summary>
    /// Divides the projected distances, so a point 4 units along the U axis with a U scale of 2
    /// gets a U coordinate of 2.
    /// </summary>
    public Vector2 UVScale;
	
	// generation
	private List<Vector3>	newVertices;
	private List<Vector2>	newUV;
	private	List<int>		triangles;
    private List<Color32>   colors32;

    // planar projection
    private Vector3 m_planarMapNormal;
    /// <summary>
    /// Frame of the planar UV projection, set by InitPlanarProjection: the surface point under the
    /// middle of Center, its normal, and two axes lying across the surface.
    /// </summary>
    private Vector3 m_planarMapCenter;
    private Vector3 m_planarMapUDir;
    private Vector3 m_planarMapVDir;

    /// <summary>
    /// Editor trigger. Update clears it and rebuilds the mesh, so ticking it in the inspector runs
    /// exactly one generation.
    /// </summary>
    public bool Create;

    // the mesh the latest Create made
    private Mesh m_mesh;

    private void Update()
    {
        if (Create)
        {
            Create = false;
            CreateMesh();
        }
    }

	public void CreateMesh()
	{
        // The mesh of an earlier Create is replaced, so it goes.
        if (m_mesh != null)
        {
            // DestroyImmediate also works in edit mode, where Destroy is not allowed.
            DestroyImmediate(m_mesh);
        }
        Mesh mesh = new Mesh();
        m_mesh = mesh;
        // The new mesh is assigned while still empty; the same object is filled below, so the
        // filter shows the result once the arrays are set.
        SurfaceObject.GetComponent<MeshFilter>().mesh = mesh;

        // The collider lets go of its old mesh before generation and is handed the finished mesh
        // at the end, so it is built from the final vertices and triangles.
        if (SurfaceObject.GetComponent<MeshCollider>().sharedMesh != null)
        {
            SurfaceObject.GetComponent<MeshCollider>().sharedMesh = null;
        }

        GenerateSurface();

		// Vertices, UVs and colors are set before SetTriangles, because Unity rejects triangle
		// indices beyond the current vertex count.
		mesh.vertices = newVertices.ToArray();
		mesh.uv = newUV.ToArray();
        mesh.colors32 = colors32.ToArray();
		mesh.SetTriangles(triangles.ToArray(), 0);
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		SurfaceObject.GetComponent<MeshCollider>().sharedMesh = mesh;

        // The material type is copied only when the surface object carries a SurfaceMaterial;
        // otherwise it is dropped.
        if (SurfaceObject.GetComponent<SurfaceMaterial>() != null)
        {
            SurfaceObject.GetComponent<SurfaceMaterial>().MaterialType = MaterialType;
        }
	}
    
    /// <summary>
    /// Returns the TrackId of the nearest Track on go or its parents, else the PlanetId of the
    /// nearest Planet, else an empty string. A track wins over a planet when both are parents.
    /// </summary>
    private string GetId(GameObject go)
    {
        Track track = go.GetComponentInParent<Track>();
        if (track != null)
        {
            return track.TrackId;
        }
        else
        {
            Planet planet = go.GetComponentInParent<Planet>();
            if (planet != null)
            {
                return planet.PlanetId;
            }
        }
        return string.Empty;
    }
	void GenerateSurface()
	{
        // The profile decides how many vertices each slice has, and the inspector value is
        // overwritten on every run.
        SliceVtxCount = SliceProfile.Count;

		newVertices = new List<Vector3>(SliceVtxCount * SliceCount - 4);
		newUV = new List<Vector2>(SliceVtxCount * SliceCount - 4);
        triangles = new List<int>(6 * (SliceVtxCount - 1) * SliceCount - 4);
        colors32 = new List<Color32>(SliceVtxCount * SliceCount - 4);
		
		// Running index of the next vertex. The stitching below counts back from it to find the
		// indices of the previous slices.
		int vtxCount = 0;

        // cache
        List<Vector3> vertexNormals = new List<Vector3>();
        Planet planet = FindObjectOfType<Planet>();
        // The starting normal hints point from planet.GetCoM of each spline's start point to that
        // start point.
        Vector3 normalCenter = (Center.GetPositionOnSpline(0) - planet.GetCoM(Center.GetPositionOnSpline(0))).normalized;
        Vector3 normalRight = (Right.GetPositionOnSpline(0) - planet.GetCoM(Right.GetPositionOnSpline(0))).normalized;
        Vector3 normalLeft = (Left.GetPositionOnSpline(0) - planet.GetCoM(Left.GetPositionOnSpline(0))).normalized;

        // vertexNormals holds one entry per profile entry: left edge, one per inner vertex, then
        // right edge. The inner entries are overwritten with each slice's surface normal, so each
        // hint comes from the previous slice.
        vertexNormals.Add(normalLeft);

        for (int j = 1; j < SliceVtxCount - 1; j++)
        {
            vertexNormals.Add(normalCenter);
        }
        vertexNormals.Add(normalRight);
        
        // Edge spline parameters only move forward. If the ray's closest point on Right or Left is
        // not past the last one, the parameter steps by 0.01 instead: 0.30 with a closest value of
        // 0.28 becomes 0.31.
        float paramOnRight = 0.0f;
        float paramOnLeft = 0.0f;

        // The projection frame must exist before the first PlanarProjection call in the loop.
        InitPlanarProjection();

		for (int i = 0; i < SliceCount; i++)
		{
            // exact ray
            float u = (float)i / (float)(SliceCount - 1);
            Vector3 pos = Center.GetPositionOnSpline(u);
            // A missed surface is only logged. Generation goes on with whatever GetSurface
            // returned, and the normal it gives becomes the hint for the next slice.
            if (!ClosestSurfaceFinder.GetSurface(out pos, out normalCenter, pos, 1, normalCenter))
            {
                Debug.Log("u, v" + u + ",center at i " + i);
            }
            // Every point is lifted HeightFromGround along its own surface normal.
            pos = pos + HeightFromGround * normalCenter;

            // The tangent crossed with the surface normal points across the road. The ray along it
            // meets Right, and the reversed ray meets Left.
            Vector3 direction = Vector3.Cross(Center.GetTangentToSpline(u), normalCenter);

            Ray ray;
            ray = new Ray(pos, direction);
            float closestParam = Right.GetClosestPointParamToRay(ray, 5, 0.0f, 1.0f, 0.01f);
            if (closestParam - paramOnRight <= 0)
            {
                paramOnRight += 0.01f;
            }
            else
            {
                paramOnRight = closestParam;
            }
            Vector3 pRight = Right.GetPositionOnSpline(paramOnRight);
            if (!ClosestSurfaceFinder.GetSurface(out pRight, out normalRight, pRight, 1, normalRight))
            {
                Debug.Log("u, v" + u + ",1 at i " + i);
            }

            pRight = pRight + HeightFromGround * normalRight;

            ray = new Ray(pos, -direction);
            closestParam = Left.GetClosestPointParamToRay(ray, 5, 0.0f, 1.0f, 0.01f);
            if (closestParam - paramOnLeft <= 0)
            {
                paramOnLeft += 0.01f;
            }
            else
            {
                paramOnLeft = closestParam;
            }
            Vector3 pLeft = Left.GetPositionOnSpline(paramOnLeft);
            if (!ClosestSurfaceFinder.GetSurface(out pLeft, out normalLeft, pLeft, 1, normalLeft))
            {
                Debug.Log("u, v" + u + ",0 at i " + i);
            }
            pLeft = pLeft + HeightFromGround * normalLeft;

            // End slices get no edge vertices. A middle slice gets a left edge vertex with alpha
            // 0, lifted by the first profile height.
            if (i > 0 && i < SliceCount - 1)
            {
                newVertices.Add(pLeft + SliceProfile[0].y * normalLeft);
                newUV.Add(PlanarProjection(newVertices[vtxCount]));
                colors32.Add(new Color32(255,255,255,0));
                vtxCount++;
            }

            Vector3 leftToRight = pRight - pLeft;
            // Each inner vertex starts at fraction x of the chord from pLeft to pRight and is then
            // snapped to the ground; x of 0.5 starts at the chord's midpoint.
            for (int j = 1; j < SliceVtxCount - 1; j++)
            {
                float vwidth = SliceProfile[j].x;
                // correct height
                Vector3 pWidth = pLeft + vwidth * leftToRight;
                Vector3 hint = vertexNormals[j];
                if (!ClosestSurfaceFinder.GetSurface(out pWidth, out hint, pWidth, 1, hint))
                {
                    Debug.Log("u, v" + u + "," + vwidth + " at i " + i);
                }
                vertexNormals[j] = hint;
                pWidth = pWidth + HeightFromGround * hint;
                // The first and last slices use the first profile height for all their vertices
                // and get alpha 0. Inner vertices of middle slices use their own heights and get
                // alpha 255.
                if (i == 0 || i == SliceCount - 1)
                {
                    newVertices.Add(pWidth + SliceProfile[0].y * hint);
                    newUV.Add(PlanarProjection(newVertices[vtxCount]));
                }
                else
                {
                    newVertices.Add(pWidth + SliceProfile[j].y * hint);
                    newUV.Add(PlanarProjection(newVertices[vtxCount]));
                }
                if (i == 0 || i == SliceCount - 1)
                {
                    colors32.Add(new Color32(255, 255, 255, 0));
                }
                else
                {
                    colors32.Add(new Color32(255, 255, 255, 255));
                }
                vtxCount++;
            }
            // Right edge vertex of a middle slice, lifted by the last profile height.
            if (i > 0 && i < SliceCount - 1)
            {
                newVertices.Add(pRight + SliceProfile[SliceProfile.Count - 1].y * normalRight);
                newUV.Add(PlanarProjection(newVertices[vtxCount]));
                colors32.Add(new Color32(255, 255, 255, 0));
                vtxCount++;
            }

            // at least two slices
            if (i == 0)
            {
                continue;
            }

            // stitch triangles
            if (SliceCount == 2)
            {
                // Both slices are end slices of SliceVtxCount - 2 vertices, the second starting
                // where the first ends: a plain strip joins them.
                int second = SliceVtxCount - 2;
                for (int j = 0; j < SliceVtxCount - 3; j++)
                {
                    triangles.Add(j);
                    triangles.Add(second + j);
                    triangles.Add(j + 1);

                    triangles.Add(j + 1);
                    triangles.Add(second + j);
                    triangles.Add(second + j + 1);
                }
            }
            else if (i == 1)
            {
                // First joint. Slice 0 has SliceVtxCount - 2 vertices from index 0, and slice 1
                // starts with its left edge at vtxCount - SliceVtxCount. With 4 profile entries,
                // slice 0 is 0 and 1 and slice 1 is 2 to 5, giving (0,2,3), (0,3,1), (1,3,4) and
                // the closing (1,4,5).
                triangles.Add(0);
                triangles.Add(vtxCount - SliceVtxCount);
                triangles.Add(vtxCount - SliceVtxCount + 1);
                for (int j = 0; j < SliceVtxCount - 3; j++)
                {
                    triangles.Add(0 + j);
                    triangles.Add(vtxCount - SliceVtxCount + j + 1);
                    triangles.Add(0 + j + 1);

                    // second triangle
                    triangles.Add(0 + j + 1);
                    triangles.Add(vtxCount - SliceVtxCount + j + 1);
                    triangles.Add(vtxCount - SliceVtxCount + j + 2);
                }
                triangles.Add(SliceVtxCount - 3);
                triangles.Add(vtxCount - 2);
                triangles.Add(vtxCount - 1);
            }
            else if (i == SliceCount - 1)
            {
                // left edge tri
                triangles.Add(vtxCount - 2 * SliceVtxCount + 2);
                triangles.Add(vtxCount - SliceVtxCount + 2);
                triangles.Add(vtxCount - 2 * SliceVtxCount + 2 + 1);

                // Last joint. The previous middle slice starts at vtxCount - 2 * SliceVtxCount +
                // 2, and the shorter last slice starts at vtxCount - SliceVtxCount + 2. The two
                // edge triangles fold the previous slice's edge vertices onto the last slice's
                // first and last vertices.
                for (int j = 0; j < SliceVtxCount - 3; j++)
                {
                    triangles.Add(vtxCount - 2 * SliceVtxCount + 2 + 1 + j);
                    triangles.Add(vtxCount - SliceVtxCount + 2 + j);
                    triangles.Add(vtxCount - 2 * SliceVtxCount + 2 + 1 + j + 1);

                    // right verts
                    triangles.Add(vtxCount - 2 * SliceVtxCount + 2 + 1 + j + 1);
                    triangles.Add(vtxCount - SliceVtxCount + 2 + j);
                    triangles.Add(vtxCount - SliceVtxCount + 2 + j + 1);
                }

                // right edge tri
                triangles.Add(vtxCount - 1 - (SliceVtxCount - 2) - 1);
                triangles.Add(vtxCount - 1);
                triangles.Add(vtxCount - 1 - (SliceVtxCount - 2));
            }
            else
            {
                // Two middle slices hold SliceVtxCount vertices each: the previous starts at
                // vtxCount - 2 * SliceVtxCount and the current one SliceVtxCount later. Each j
                // joins a quad of two triangles.
                for (int j = 0; j < SliceVtxCount - 1; j++)
                {
                    triangles.Add(vtxCount - (2 * SliceVtxCount - j));
                    triangles.Add(vtxCount - (2* SliceVtxCount - j) + SliceVtxCount);
                    triangles.Add(vtxCount - (2* SliceVtxCount - j) + 1);

                    // right verts
                    triangles.Add(vtxCount - (2 * SliceVtxCount - j) + 1);
                    triangles.Add(vtxCount - (2 * SliceVtxCount - j) + SliceVtxCount);
                    triangles.Add(vtxCount - (2 * SliceVtxCount - j) + SliceVtxCount + 1);
                }
            }
		}
	}

    void InitPlanarProjection()
    {
        // trace the normal of the position at the center of the spline
        float u = 0.5f;
        // The frame center is the point at u = 0.5 on Center, snapped to the surface below, and
        // the tangent there becomes the U axis.
        m_planarMapCenter = Center.GetPositionOnSpline(u);
        m_planarMapNormal = (m_planarMapCenter - FindObjectOfType<Planet>().GetCoM(m_planarMapCenter)).normalized;
        m_planarMapUDir = Center.GetTangentToSpline(u).normalized;
        if (!ClosestSurfaceFinder.GetSurface(out m_planarMapCenter, out m_planarMapNormal, m_planarMapCenter, 1, m_planarMapNormal))
        {
            Debug.Log("uv projection normal, no hit");
        }
        // V is perpendicular to both U and the surface normal, so it runs across the road.
        m_planarMapVDir = Vector3.Cross(m_planarMapUDir, m_planarMapNormal).normalized;
        Debug.Log("Center " + m_planarMapCenter + " U " + m_planarMapUDir + " V " + m_planarMapVDir);
    }
    Vector2 PlanarProjection(Vector3 pos)
    {
        // The UV is the offset from the frame center measured along U and V and divided by
        // UVScale. A point 4 along U and 2 along V with a scale of (2, 2) maps to (2, 1).
        Vector3 directionToPos = pos - m_planarMapCenter;
        return new Vector2(Vector3.Dot(directionToPos, m_planarMapUDir) / UVScale[0], Vector3.Dot(directionToPos, m_planarMapVDir) / UVScale[1]);
    }
}
