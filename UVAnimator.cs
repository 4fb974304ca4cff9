using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scrolls textures of a material: each animation moves its texture's offset at its speed, in
/// texture widths per second.
/// </summary>
public class UVAnimator : MonoBehaviour
{
    [Serializable]
    public class Anim
    {
        public string textureName;
        public Vector2 uv_OffsetSpeed;
    }

    private Material m_material;
    private readonly List<Anim> m_anims = new List<Anim>();
    private readonly List<Vector2> m_offsets = new List<Vector2>();

    public void SetAnimatableMaterial(Material material)
    {
        m_material = material;
    }

    public void AddAnim(Anim anim)
    {
        m_anims.Add(anim);
        m_offsets.Add(Vector2.zero);
    }

    void Update()
    {
        if (m_material == null)
            return;
        for (int i = 0; i < m_anims.Count; i++)
        {
            Vector2 o = m_offsets[i] + m_anims[i].uv_OffsetSpeed * Time.deltaTime;
            m_offsets[i] = new Vector2(o.x % 1f, o.y % 1f);
            m_material.SetTextureOffset(m_anims[i].textureName, m_offsets[i]);
        }
    }
}
