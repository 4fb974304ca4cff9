/*
 * Keeps its object alive across scene loads from its first frame.
 */
using UnityEngine;

public class MainSceneDontDestroyer : MonoBehaviour 
{
	void Start()
	{
		DontDestroyOnLoad( gameObject );
	}	
}
