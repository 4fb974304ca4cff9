/*
 * Either builds a simple road mesh from three splines or paints the road onto a planet mesh's
 * vertex colors, as chosen by the Paint flag when Create is ticked. Both paths share
 * GenerateSurface, which walks SliceCount slices along Center, finds left and right edge points
 * and snaps them to the ground. Per slice it either adds three vertices and stitches them to the
 * previous slice, or hands the edges to PaintTrackSlice. Painting also records every planet
 * triangle it hits and saves that list under the track's id.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TrackSurfaceGenerator : MonoBehaviour
{
	public Transform			SurfaceObject;
	public GameObject			Planet;
    public Track                Track;
    public float                HeightFromGround;
    public float                Width;
    public float                Interval;
    public float                HeightThreshold;
	public int					SliceCount;
	public Spline               Left;
	public Spline               Center;
	public Spline               Right;
	
	// generation
	private List<Vector3>	newVertices;
	private List<Vector2>	newUV;
	private	List<int>		triangles;
    /// <summary>
    /// Spacing between paint rays across a slice.
    /// </summary>
    public float            PaintResolution;
    public Color32          PaintColor;

    // the road mesh the latest Create made
    private Mesh                    m_mesh;

    // paint
    private Mesh                    m_planetMesh;
    private MeshCollider            m_planetCollider;
    private Color32[]               m_colors;
    /// <summary>
    /// Indices of the planet triangles under the road, each stored once; PaintTrack writes them to
    /// disk.
    /// </summary>
    private TrackSurfaceData        m_surfaceTriangles;

    public bool                     Create;
    public bool                     Paint;

    void Update()
    {
        if (Create)
        {
            Create = false;
            if (Paint)
            {
                PaintTrack();
            }
            else
            {
                CreateMesh();
            }
        }
    }
    
    /// <summary>
    /// Colors every vertex used by any triangle of the planet's shared mesh red with alpha 1. This
    /// changes the mesh asset for all its users, and the mesh must already carry one color per
    /// vertex.
    /// </summary>
    public void Repaint()
    {
        Mesh mesh = Planet.GetComponent<MeshFilter>().sharedMesh;
        Color32[] colors = mesh.colors32;
        int[] triangles = mesh.triangles;
        for (int i = 0; i < triangles.GetLength(0); i++)
        {
            colors[triangles[i]] = new Color32(255, 0, 0, 1);
        }
        mesh.colors32 = colors;
    }

    public void PaintTrack()
    {
                // MeshFilter.mesh gives this renderer its own copy of the planet mesh, so the
                // painted colors stay on that copy.
                m_planetMesh = Planet.GetComponent<MeshFilter>().mesh;
                m_planetCollider = Planet.GetComponent<MeshCollider>();
                m_surfaceTriangles = new TrackSurfaceData();
                m_colors = m_planetMesh.colors32;


                // GenerateSurface paints only while Paint is true; with Paint false it builds road
                // vertices instead and an empty list is saved.
                GenerateSurface();

                m_planetMesh.colors32 = m_colors;

                
                // Saved in the internal data path as TrackSurface_ plus the TrackId, with a .bytes
                // ending.
                ObjectReadWriter.SerializeObject(m_surfaceTriangles, StorageLocator.InternalDataPath() + "/TrackSurface_" + Track.TrackId + ".bytes");
    }


    public void CreateMesh()
	{
		// The mesh of an earlier Create is replaced, so it goes.
		if (m_mesh != null)
		{
			DestroyImmediate(m_mesh);
		}
		Mesh mesh = new Mesh();
		m_mesh = mesh;
		SurfaceObject.GetComponent<MeshFilter>().mesh = mesh;

		GenerateSurface();
		mesh.vertices = newVertices.ToArray();
		mesh.uv = newUV.ToArray();
		mesh.SetTriangles(triangles.ToArray(), 0);
		
		mesh.RecalculateNormals();
		mesh.RecalculateBounds();
		
		SurfaceObject.GetComponent<MeshCollider>().sharedMesh = mesh;
	}
        
	void GenerateSurface()
	{
        newVertices = new List<Vector3>(3 * SliceCount);
        newUV = new List<Vector2>(3 * SliceCount);
        triangles = new List<int>(4 * SliceCount);
		
		int vtxCount = 0;
        
        bool firstPass = true;
        // The normal hints start as the direction from the world origin to each spline's start
        // point.
        Vector3 normalCenter = Center.GetPositionOnSpline(0).normalized;
        Vector3 normalRight, normalLeft;
        // Without both edge splines, the edges are made up before snapping: Width to each side
        // across the road, and 3 units up along the last normal.
        if (Right == null || Left == null)
        {
            firstPass = false;
            normalRight = normalCenter;
            normalLeft = normalCenter;
        }
        else
        {
            normalRight = Right.GetPositionOnSpline(0).normalized;
            normalLeft = Left.GetPositionOnSpline(0).normalized;
        }


        float paramOnRight = 0.0f;
        float paramOnLeft = 0.0f;
		
		for (int i = 0; i < SliceCount; i++)
		{
            float u = (float)i / (float)(SliceCount - 1);
            Vector3 pos = Center.GetPositionOnSpline(u);
            ClosestSurfaceFinder.GetSurface(out pos, out normalCenter, pos, 1, normalCenter);
            pos = pos + HeightFromGround * normalCenter;

            Vector3 direction = Vector3.Cross(Center.GetTangentToSpline(u), normalCenter);

            Ray ray;
            if (firstPass)
            {
                ray = new Ray(pos, direction);
                // The edge parameter is whatever the ray finds on each slice; it is not held to
                // increase.
                paramOnRight = Right.GetClosestPointParamToRay(ray, 5, 0.0f, 1.0f, 0.01f);
            }
            Vector3 pRight = firstPass ? Right.GetPositionOnSpline(paramOnRight) : pos + direction * Width + 3 * normalRight;
            ClosestSurfaceFinder.GetSurface(out pRight, out normalRight, pRight, 1, normalRight);

            pRight = pRight + HeightFromGround * normalRight;

            if (firstPass)
            {
                ray = new Ray(pos, -direction);
                paramOnLeft = Left.GetClosestPointParamToRay(ray, 5, 0.0f, 1.0f, 0.01f);
            }
            Vector3 pLeft = firstPass ? Left.GetPositionOnSpline(paramOnLeft) : pos - direction * Width + 3 * normalLeft;
            ClosestSurfaceFinder.GetSurface(out pLeft, out normalLeft, pLeft, 1, normalLeft);
            pLeft = pLeft + HeightFromGround * normalLeft;

            if (Paint)
            {
                PaintTrackSlice(pLeft, normalLeft, pRight, normalRight, PaintColor);
            }
            else
            {
                newVertices.Add(pos);
                newVertices.Add(pLeft);
                newVertices.Add(pRight);
                // UV x is 0, 1 and -1 for the center, left and right vertices; UV y alternates
                // between 0 and 1 by slice parity.
                newUV.Add(new Vector2(0, i % 2));
                newUV.Add(new Vector2(1, i % 2));
                newUV.Add(new Vector2(-1, i % 2));
                vtxCount += 3;
                if (i == 0)
                {
                    continue;
                }
                // The previous slice sits at vtxCount - 6 (center), -5 (left) and -4 (right), and
                // this slice at -3, -2 and -1. The four triangles join the center-right and
                // center-left strips.
                triangles.Add(vtxCount - 4);
                triangles.Add(vtxCount - 3);
                triangles.Add(vtxCount - 6);
                triangles.Add(vtxCount - 4);
                triangles.Add(vtxCount - 1);
                triangles.Add(vtxCount - 3);
                triangles.Add(vtxCount - 6);
                triangles.Add(vtxCount - 3);
                triangles.Add(vtxCount - 2);
                triangles.Add(vtxCount - 6);
                triangles.Add(vtxCount - 2);
                triangles.Add(vtxCount - 5);
            }
		}
	}
    
    private void PaintTrackSlice(Vector3 posL, Vector3 nL, Vector3 posR, Vector3 nR, Color32 color)
    {
        float length = (posR - posL).magnitude;
        // Sample count along the slice: a length of 10 at resolution 2 gives 6 evenly spaced rays.
        // A slice shorter than the resolution takes its one ray at the left end.
        int count = (int)(length / PaintResolution) + 1;

        for (int i = 0; i < count; i++)
        {
            // Max keeps the divisor at least 1, so a slice with one ray takes u = 0.
            float u = (float)i / (float)Mathf.Max(count - 1, 1);
            Vector3 position = posL + u * (posR - posL);
            // The ray's normal blends from the left edge normal to the right edge normal, and the
            // ray starts 5 units above the point.
            Vector3 normal = Vector3.Slerp(nL, nR, u);
            Ray ray = new Ray(position + 5.0f * normal, -normal);
            
            // Only the planet's own collider is hit, as the triangle index is read on its mesh.
            RaycastHit raycast;
            if (m_planetCollider.Raycast(ray, out raycast, Mathf.Infinity))
            {
                // Contains keeps each triangle index in the list only once.
                if (!m_surfaceTriangles.Data.Contains(raycast.triangleIndex))
                {
                    m_surfaceTriangles.Data.Add(raycast.triangleIndex);
                }

                // The triangle index times 3 is its first entry in the index array, and all three
                // of its vertices take the color.
                m_colors[m_planetMesh.triangles[raycast.triangleIndex * 3]] = color;
                m_colors[m_planetMesh.triangles[raycast.triangleIndex * 3 + 1]] = color;
                m_colors[m_planetMesh.triangles[raycast.triangleIndex * 3 + 2]] = color;
            }
        }
        
    }
}
