/*
 * Holds a planet's detail layers and its centre-of-mass source; on Start it enables detail layers
 * up to the game's configured level.
 */
using UnityEngine;
using System.Collections.Generic;

public class Planet : MonoBehaviour
{
	public string PlanetId;
	public List<GameObject> ObjectLayers;
    public CoM CoM;
    public Transform CameraPos;
    public MeshFilter PlanetMesh;

	void Start()
	{
		SetObjectLevel(GameController.Instance.ObjectDetailLevel);
	}

	/// <summary>
	/// A level past the end is clamped to the last index; with four layers and level 1, layers 0
	/// and 1 are active and the rest are inactive.
	/// </summary>
	public void SetObjectLevel(int level)
	{
		if (ObjectLayers.Count <= level)
		{
			level = ObjectLayers.Count - 1;
		}

		for (int i = 0; i < ObjectLayers.Count; i++)
		{
			if (i <= level)
			{
				ObjectLayers[i].SetActive(true);
			}
			else
			{
				ObjectLayers[i].SetActive(false);
			}
		}
	}
    public Vector3 GetCoM(Vector3 vehiclePos)
    {
        // Without a CoM component, the planet's own position is returned.
        if (CoM == null)
            return transform.position;
        return CoM.GetCoM(vehiclePos);
        
    }
}
