using UnityEngine;

/// <summary>
/// A collection of methods of Mesh manipulation.
/// </summary>
public static class MeshTools
{
	/// <summary>
	/// Copies the mesh of the argument and returns it.
	/// The new Mesh is not being saved anywhere and should be released explicitly. 
	/// </summary>
	/// <returns>
	/// The mesh.
	/// </returns>
	/// <param name='go'>
	/// Owner of a new mesh
	/// </param>
	public static Mesh CopyMesh(GameObject go)
	{
		// Returns null when the object has no MeshFilter.
		MeshFilter filter = go.GetComponent<MeshFilter>();
		Mesh newMesh = null;
		if(filter != null)
		{
			newMesh = CopyMesh(filter);
		}
		
		return newMesh;
	}
	
	/// <summary>
	/// Copies the mesh if the argument and returns it.
	/// The new Mesh is not being saved anywhere and should be released explicitly.
	/// </summary>
	/// <returns>
	/// The mesh.
	/// </returns>
	/// <param name='renderer'>
	/// Rendered a copy of mesh is extracted from.
	/// </param>
	public static Mesh CopyMesh(Renderer renderer)
	{
		return CopyMesh(renderer.gameObject);
	}
	
	/// <summary>
	/// Copies the mesh from it's filter.
	/// The new Mesh is not being saved anywhere and should be released explicitly.
	/// </summary>
	/// <returns>
	/// The mesh.
	/// </returns>
	/// <param name='filter'>
	/// MeshFilter of which mesh to create copy from
	/// </param>
	public static Mesh CopyMesh(MeshFilter filter)
	{
			Mesh originalMesh = filter.sharedMesh;
		
                // Copies sharedMesh, so reading the source never instantiates the filter's own
                // mesh. The result is a separate Mesh object.
                return (Mesh)GameObject.Instantiate(originalMesh);
	}
	public static void CalculateAtlasUV_2_VertexColor(UISpriteData spriteData, Texture atlasTexture, Mesh mesh)
    {
        if (spriteData == null || atlasTexture==null || mesh == null) {
            UnityEngine.Debug.LogWarning("Cannot calculate UV2 atlas coords!");
            return;
        }

        //x/Width, y/Height
        float texW = atlasTexture.width;
        float texH = atlasTexture.height;
        
        //Offset is lower left corner
        //In photoshop y counts from top left, need to invert
        //invert: texH-y
        float offX = spriteData.x / texW;
        // Sprite y counts from the top while UV v counts from the bottom. With texH 1024, y 100
        // and height 50, offY = 1 - 150/1024 ≈ 0.854.
        float offY = 1-(spriteData.y+spriteData.height) / texH;
        float regionW = spriteData.width/ texW;
        float regionH = spriteData.height / texH;
        
        // Packed as (width, height, offsetX, offsetY) into the RGBA of every vertex. This replaces
        // any existing vertex colours.
        Vector4 tc = new Vector4(regionW, regionH, offX, offY);
        
        Color[] vertexColors = new Color[mesh.vertexCount];

        for (int i = 0; i < vertexColors.Length; i ++)
        {
                vertexColors[i] = tc;
        }

        mesh.colors = vertexColors;
        mesh.Optimize();
    }
}
