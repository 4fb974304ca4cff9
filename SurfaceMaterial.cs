using UnityEngine;

/// <summary>
/// What a driven surface is made of.
/// </summary>
public class SurfaceMaterial : MonoBehaviour
{
    public enum SurfaceMaterialType
    {
        Road,
        Offroad,
    }

    public SurfaceMaterialType MaterialType;
}
