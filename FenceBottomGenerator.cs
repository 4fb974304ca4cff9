/*
 * Builds edit-time fence geometry along a spline or along a row of child objects. Whenever Create
 * is ticked, it clears FenceRoot's children and generates a ground-hugging base mesh with poles,
 * then a force-field mesh, each from its own cross-section profile. Each mesh walks slices along
 * the path, snaps every slice's center, edges and profile vertices onto the nearest surface, and
 * stitches consecutive slices into quads. CreateMesh, GenerateSurface and UVProjection share the
 * profile, the UV scale and the vertex buffers through fields, so the scale and profile must be
 * set before a surface is generated.
 */
using System.Collections.Generic;
using UnityEngine;
[ExecuteInEditMode]
public class FenceBottomGenerator : MonoBehaviour
{
	public Transform FenceRoot;
	public Transform FenceBaseObject;
	public Transform ForceFieldObject;
	public string MeshName;
	public float HeightFromGround;
	public float HeightThreshold;
	public float Width;
	public int SliceCount;
	private int m_sliceVtxCount;
	public Spline Center;
	
	public Transform FenceObjectRoot;
	public float ObjectLength;
	public GameObject FencePole;
	public GameObject ForceFieldPrefab;
	public GameObject FenceBasePrefab;
	public int PoleCount;
	/// <summary>
	/// Each profile point's x is the fraction of the way from the left edge to the right edge, y is
	/// an extra lift along the surface normal, and z is the V texture coordinate.
	/// </summary>
	public List<Vector3> SliceProfile;
	public List<Vector3> FenceProfile;
	public List<Vector3> BaseProfile;
	public Vector2 UVScale;
	public Vector2 UVScaleForceField;
	private Vector2 m_usingUVScale;
	
	public Vector2 URange;
	
	//GEN Buffers
	private List<Vector3> newVertices;
	private List<Vector2> newUV;
	private List<int> triangles;
	private List<Color32> colors32;
	
	/// <summary>
	/// Acts as an inspector button: Update resets it at once, so one tick rebuilds the fence
	/// exactly once.
	/// </summary>
	public bool Create;
	void Update()
	{
		if(Create)
		{
			Create = false;
			// Poles and both mesh objects are spawned under FenceRoot, so clearing it first keeps
			// each rebuild from stacking another copy.
			ClearOld();
			CreateBase();
			CreateForceField();
		}
	}
	
	void ClearOld()
	{
		GOTools.DestroyChildrenImmediate(FenceRoot.gameObject);
	}
	void CreateForceField()
	{
		// UVProjection reads m_usingUVScale, so it has to be set before CreateMesh generates the
		// surface.
		m_usingUVScale = UVScaleForceField;
		Mesh newMesh = CreateMesh(false, FenceProfile, MeshName+"ForceField");
		ForceFieldObject = SpawnObject(ForceFieldPrefab);
		ForceFieldObject.GetComponent<MeshFilter>().mesh = newMesh;
		ForceFieldObject.GetComponent<MeshCollider>().sharedMesh = newMesh;
	}
	public void CreateBase()
	{
		m_usingUVScale = UVScale;
		Mesh newMesh = CreateMesh(true, BaseProfile, MeshName+"Base");
		FenceBaseObject = SpawnObject(FenceBasePrefab);
		FenceBaseObject.GetComponent<MeshFilter>().mesh = newMesh;
	}
	Transform SpawnObject(GameObject prefab)
	{
		// Spawned under FenceRoot, so the next Create clears it with the rest.
		Transform result = (Instantiate(prefab) as GameObject).transform;
		result.parent = FenceRoot;
		return result;
	}
	Mesh CreateMesh(bool generatePoles, List<Vector3> profile, string meshName)
	{
		Mesh newMesh = new Mesh();
		
		// GenerateSurface reads the profile only through SliceProfile, so the chosen profile
		// replaces whatever was stored there.
		SliceProfile = profile;
		GenerateSurface(generatePoles);
	
		newMesh.vertices = newVertices.ToArray();
		newMesh.uv = newUV.ToArray();
		newMesh.colors32 = colors32.ToArray();
		newMesh.SetTriangles(triangles.ToArray(), 0);
		newMesh.RecalculateNormals();
		newMesh.RecalculateBounds();
		
		return newMesh;
	}
	
	public void GeneratePole(int index, Vector3 pos, Vector3 up)
	{
		if(FencePole == null)
			return;
		
		// Tangents are chords between neighbouring slice positions on the spline. GetSplineU
		// clamps the index, so at the first or last slice one chord is zero and forward becomes
		// half of the other.
		Vector3 nextTangent = (Center.GetPositionOnSpline(GetSplineU(index+1)) - Center.GetPositionOnSpline(GetSplineU(index))).normalized;
		Vector3 prevTangent = (Center.GetPositionOnSpline(GetSplineU(index)) - Center.GetPositionOnSpline(GetSplineU(index-1))).normalized;
		
		Vector3 forward = nextTangent+prevTangent;
		forward *= 0.5f;
		
		Quaternion rot = Quaternion.LookRotation(forward, up);
		Transform pole = SpawnObject(FencePole);
		pole.position = pos;
		pole.rotation = rot;
	}
	string GetId()
	{
		// Uses the first Track found in the scene; without one it logs an error and returns a
		// fixed fallback id.
		Track track = GameObject.FindObjectOfType<Track>();
		if(track != null)
			return track.TrackId;
		
		Debug.LogError("Track object missing");
		return "OhNo";
	}
	private void GenerateSurface(bool generatePoles)
	{
		m_sliceVtxCount = SliceProfile.Count;
		
		newVertices = new List<Vector3>(m_sliceVtxCount*GetSliceCount());
		newUV = new List<Vector2>(m_sliceVtxCount*GetSliceCount());
		triangles = new List<int>(6*(m_sliceVtxCount-1)*GetSliceCount());
		colors32 = new List<Color32>(m_sliceVtxCount * GetSliceCount());
		
		
		
		//Generate slices
		int index=0;
		List<Vector3> normalsHint = new List<Vector3>();		
		// The first hint is the outward direction from the planet's center of mass, and each
		// slice's found up becomes the hint for the next slice.
		Vector3 hintUp = GetHintCenter();
		normalsHint.Add(hintUp);
		for(int i=1; i<m_sliceVtxCount-1; ++i)
		{
			normalsHint.Add(hintUp);
		}
		normalsHint.Add(hintUp);
		
		
		// Starting the counter at zero puts a pole on slice 0, then one every PoleCount slices,
		// plus one on the last slice; with PoleCount 3 and 8 slices, poles land on slices 0, 3, 6
		// and 7.
		int poleCounter = 0;
		for(int s=0; s<GetSliceCount(); ++s)
		{
			//Center
			Vector3 sliceCenterOrigin = GetSliceCenter(s);
			Vector3 sliceCenter = sliceCenterOrigin;
			Vector3 sliceCenterUp;
			if(!ClosestSurfaceFinder.GetSurface(out sliceCenter, out sliceCenterUp, sliceCenter, 1, hintUp)){
				Debug.Log("No hit center slice "+s+" "+sliceCenter);			
			}
			hintUp = sliceCenterUp;
			sliceCenter += sliceCenterUp*HeightFromGround;
			
			if(generatePoles)
			{
				if(poleCounter == 0 || s==GetSliceCount()-1)
				{
					GeneratePole(s, sliceCenter, sliceCenterUp);
					poleCounter = PoleCount;
				}
			}
			
			poleCounter--;
			//Right
			Vector3 sliceRight = GetSliceRight(s, sliceCenterUp);
			Vector3 sliceRightPos = sliceCenter - sliceRight * Width;
			Vector3 sliceRightUp;
			if(!ClosestSurfaceFinder.GetSurface(out sliceRightPos, out sliceRightUp, sliceRightPos, 1, sliceCenterUp)){
				Debug.Log("No hit right slice "+s+" "+sliceRightPos);
			}
			sliceRightPos += sliceRightUp*HeightFromGround;
			
			//Left
			Vector3 sliceLeftPos = sliceCenter + sliceRight * Width;
			Vector3 sliceLeftUp;
			
			if(!ClosestSurfaceFinder.GetSurface(out sliceLeftPos, out sliceLeftUp, sliceLeftPos, 1, sliceCenterUp)){
				Debug.Log("No hit left slice "+s+" "+sliceLeftPos);
			}
			sliceLeftPos += sliceLeftUp*HeightFromGround;
			
			
			//Slice
			Vector3 sliceDir = sliceRightPos-sliceLeftPos;
			
			
			for(int i=0; i < m_sliceVtxCount; ++i)
			{
				//Buffers
				float normalizedU = SliceProfile[i].x;
				// Interpolates between the two edges by the profile's x, re-snaps the result to
				// the ground and lifts it by HeightFromGround, then raises it by the profile's y
				// along the local normal.
				Vector3 vtxPos = 
					sliceLeftPos+normalizedU*sliceDir;
				Vector3 normalHint;
				if(!ClosestSurfaceFinder.GetSurface(out vtxPos, out normalHint, vtxPos, 1, sliceCenterUp))
				{
					Debug.Log("No hit "+i+" slice "+s+" "+vtxPos);
				}
				vtxPos += HeightFromGround*normalHint;
				
				newVertices.Add(vtxPos+SliceProfile[i].y * normalHint);
				newUV.Add(UVProjection(s, SliceProfile[i].z));
				
				//Alpha
				if(s == 0|| s==GetSliceCount()-1)
					colors32.Add(new Color32(255, 255, 255, 0));
				else
					colors32.Add(new Color32(255, 255, 255, 255));
				
				index++;
			}
			//End Slice
			
			if(s!=0)
			{
				// Once slice s is added, index equals (s+1) times the slice vertex count, so
				// index-(2*count-i) is vertex i of the previous slice, and each step adds two
				// triangles forming a quad. With 3 vertices per slice and s=1, index is 6, and i=0
				// gives triangles 0,3,1 and 1,3,4.
				for(int i=0; i < m_sliceVtxCount-1; ++i)
				{
					triangles.Add(index-(2*m_sliceVtxCount-i));
					triangles.Add(index-(2*m_sliceVtxCount-i)+m_sliceVtxCount);
					triangles.Add(index-(2*m_sliceVtxCount-i)+1);
					triangles.Add(index-(2*m_sliceVtxCount-i)+1);
					triangles.Add(index-(2*m_sliceVtxCount-i)+m_sliceVtxCount);
					triangles.Add(index-(2*m_sliceVtxCount-i)+m_sliceVtxCount+1);
				}
			}
		}
	}
	
	/// <summary>
	/// U is the arc distance along the spline, or 2*ObjectLength per slice in object mode, divided
	/// by the current UV scale's x; V is the profile's z unchanged.
	/// </summary>
	Vector2 UVProjection(int sliceIndex, float v)
	{
		float u;
		if(FenceObjectRoot != null)
		{
			u=  2f*ObjectLength*sliceIndex;
		}
		else
		{
			u = Center.ConvertNormalizedParameterToDistance(GetSplineU(sliceIndex));
		}
		return new Vector2(u/m_usingUVScale.x, v);
	}
	/// <summary>
	/// Clamps the index, then maps slice indices 0..SliceCount-1 linearly onto URange; with URange
	/// (0.2, 0.8) and SliceCount 4, index 2 gives 0.2 + 2/3*0.6 = 0.6.
	/// </summary>
	float GetSplineU(int sliceIndex)
	{
		sliceIndex = Mathf.Clamp(sliceIndex, 0, SliceCount-1);
		return URange.x+(float)sliceIndex/(float)(SliceCount-1) * (URange.y-URange.x);
	}
	float GetSplineU(int index, int total)
	{
		return URange.x+(float)index/(float)(total-1) * (URange.y-URange.x);
	}
	Vector3 GetSliceCenter(int sliceIndex)
	{
		// There is one slice per child plus one extra. Slice i sits ObjectLength behind child i
		// along its forward, and slice 0 is pushed back 1.3 times as far. The extra last slice
		// sits 1.3*ObjectLength ahead of the last child, so with ObjectLength 2, slice 0 is 2.6
		// behind the first child.
		if(FenceObjectRoot != null)
		{
			Transform objTr;
			float offset = ObjectLength;
			if(sliceIndex == FenceObjectRoot.childCount)
			{
				objTr = FenceObjectRoot.GetChild(sliceIndex-1);
				offset*=1.3f;
			}
			else
			{
				offset = -offset;
				if(sliceIndex == 0)
					offset*=1.3f;
				objTr = FenceObjectRoot.GetChild(sliceIndex);
			}
			return objTr.position + offset*objTr.forward;
		}
		else
		{
			return Center.GetPositionOnSpline(GetSplineU(sliceIndex));
		}
	}
	Vector3 GetSliceRight(int sliceIndex, Vector3 up)
	{
		Vector3 tangent;
		if(FenceObjectRoot != null)
		{
			// An index equal to childCount is the extra last slice, which reuses the last child's
			// forward; other slices average their child's forward with the next child's when there
			// is one.
			if(sliceIndex == FenceObjectRoot.childCount)
			{
				tangent = FenceObjectRoot.GetChild(sliceIndex-1).forward;
			}
			else
			{
				tangent = FenceObjectRoot.GetChild(sliceIndex).forward;
			}
			if(sliceIndex < FenceObjectRoot.childCount-1)
			{
				tangent+= FenceObjectRoot.GetChild(sliceIndex+1).forward;
				tangent*=0.5f;
			}
		}
		else
		{
			tangent = Center.GetTangentToSpline(GetSplineU(sliceIndex));
		}
		return Vector3.Cross(tangent, up).normalized;
	}
	/// <summary>
	/// Returns the unit direction from the planet's center of mass, as computed for the first slice
	/// center, out to that center.
	/// </summary>
	Vector3 GetHintCenter()
	{
		Planet planet = GameObject.FindObjectOfType<Planet>();
		return (GetSliceCenter(0) - planet.GetCoM(GetSliceCenter(0))).normalized;
	}
	Vector3 GetHintCenter(float u)
	{
		Planet planet = GameObject.FindObjectOfType<Planet>();
		Vector3 center = Center.GetPositionOnSpline(u);
		return (center - planet.GetCoM(center)).normalized;
	}
	/// <summary>
	/// In object mode the slice count is the child count plus one, which matches the extra end
	/// slice in GetSliceCenter.
	/// </summary>
	int GetSliceCount()
	{
		if(FenceObjectRoot != null)
		{
			return FenceObjectRoot.childCount+1;
		}
		return SliceCount;
	}
}
