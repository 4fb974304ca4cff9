/*
 * Gives a ghost car its look. SetFlag writes the atlas position of a flag sprite into every vertex
 * of this car's own mesh copy. SetGhostMode swaps the body's shared material for the ghost
 * material and hides the shadow renderer, then restores both when turned off.
 */
using UnityEngine;

public class GhostCarAppearance : MonoBehaviour {
    private const string COLOR_PROPERTY = "_Color";
    private const string FLAG_TEXTURE = "_FlagTex";

    public Material GhostMaterial;
    public MeshRenderer Renderer;
    public Color GhostColor;

    public MeshRenderer ShadowRenderer;
    public Material GhostShadowMaterial;

    public UIAtlas FlagAtlas;
    private string m_flagId = "fi";

    private Material m_originalSharedMaterial;

    private Material m_originalShadowMaterial;

    private Mesh m_meshCopy;

    public bool IsGhostMode = false;

    public void SetFlag(string flagId) {
        // A null or empty id is kept as given, which makes CalculateFlagUV return without touching
        // the mesh; other ids are lowercased before the atlas lookup.
        m_flagId = string.IsNullOrEmpty(flagId) ? flagId : flagId.ToLower();

        // The mesh is copied once and assigned back to the filter, so the flag UVs land on this
        // car's own mesh; later calls reuse the same copy.
        if (m_meshCopy == null) {
            MeshFilter filter = Renderer.GetComponent<MeshFilter>();
            m_meshCopy = MeshTools.CopyMesh(filter);

            filter.mesh = m_meshCopy;
        }
        CalculateFlagUV(m_meshCopy);
    }

    public void SetGhostMode(bool active) {
        IsGhostMode = active;
        if (active) {
            m_originalSharedMaterial = Renderer.sharedMaterial;

            Renderer.sharedMaterial = GhostMaterial;
            
            ShadowRenderer.enabled = false;
        } else {
            // Restores only when an earlier activation saved a material; otherwise the renderer
            // and shadow are left as they are.
            if (m_originalSharedMaterial != null) {             
                Renderer.sharedMaterial = m_originalSharedMaterial;

                ShadowRenderer.enabled = true;
            }
        }
    }

    private void CalculateFlagUV(Mesh carMesh) {
        if (string.IsNullOrEmpty(m_flagId))
            return;

        UISpriteData flag = FlagAtlas.GetSprite(m_flagId);

        if (flag != null) {

            Texture atlasTexture = FlagAtlas.texture;

            Vector2 uvOffset;
            // Atlas sprite coordinates run from the top and UVs from the bottom: a 32-pixel-high
            // flag at y 32 in a 256-pixel texture gives 1 - 64/256 = 0.75, its lower edge.
            uvOffset.x = (float)flag.x / (float)atlasTexture.width;

            //1-(y+h)/height
            uvOffset.y = 1.0f - ((float)flag.y + (float)flag.height) / (float)atlasTexture.height;

            // Every vertex gets the same uv2 offset, so the whole car reads the flag from one
            // spot.
            Vector2[] carUvs = new Vector2[carMesh.vertexCount];
            for (int i = 0; i < carUvs.Length; i++) {
                carUvs[i] = uvOffset;
            }

            carMesh.uv2 = carUvs;
            carMesh.Optimize();
        } else {
            Debug.Log("No flag for id: " + m_flagId);
        }
    }
}
