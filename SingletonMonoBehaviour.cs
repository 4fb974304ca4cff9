/*
 * On first Instance access, creates a GameObject that is kept across scene loads and holds the
 * single T component.
 */
using UnityEngine;

public class SingletonMonoBehaviour<T> : MonoBehaviour where T : Component
{
	private static T s_instance;
	
	public static T Instance {
		get {
			if (s_instance == null) {
				GameObject go = new GameObject("(S)" + typeof(T).Name);
				DontDestroyOnLoad(go);
				s_instance = go.AddComponent<T>();
			}

			return s_instance; 
		}
    }
}
