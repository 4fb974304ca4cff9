/*
 * Returns the internal storage path string from the static getInternal method of an Android Java
 * class.
 */
using UnityEngine;

public static class StorageLocator {
	public static string InternalDataPath() {
		using(AndroidJavaObject jLoc = new AndroidJavaClass("com.pritetra.utilities.StorageLocator")) {
			return jLoc.CallStatic<string>("getInternal");
		}
	}
}
