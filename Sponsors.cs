/*
 * Supplies sponsor visuals by ad size: 3D prefabs spawned under a transform, and logo materials
 * for renderers. The texture paths apply a default material first. A coroutine then asks the
 * sponsor server for a content URL, downloads it, and writes the texture into a per-URL material
 * that later requests reuse. Asset bundles are also cached by URL, with a null entry marking a
 * download in progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Sponsors : MonoBehaviour {

	public UIAtlas DefaultAdAtlas = null;

	/// <summary>
	/// These lists are indexed by (int)AdSize, so each needs at least three entries in Small,
	/// Medium, Large order; Large reads index 2.
	/// </summary>
	public List<GameObject> DefaultAssets;

	public List<Material> DefaultMaterialTransparent;
	public List<Material> DefaultMaterialOpaque;

    public enum AdSize
    {
		Small = 0,
		Medium = 1,
		Large = 2
    }

    public enum AdType
    {
		TransparentTexture = 0,
		OpaqueTexture = 1,
		Asset3D = 2
    }

	/// <summary>
	/// A key mapped to null means its bundle is still downloading, so later requests for that URL
	/// are queued in m_assetSpawnRequests instead of starting a second download.
	/// </summary>
	private Dictionary<string, AssetBundle> m_assetCache; // Cached AssetBundles
	private Dictionary<string, Material> m_textureCache; // Cached Materials for textures
	private List<SpawnAssetRequest> m_assetSpawnRequests; // AssetBundles which have not finished loading yet.

	private class SpawnAssetRequest
	{
		public string Url;
		public Transform Parent;
        public AdSize AdSize;
		
		public SpawnAssetRequest(string url, AdSize adSize, Transform parent)
		{
			Url = url;
			Parent = parent;
			AdSize = adSize;
		}
	}

	/// <summary>
	/// Recreating the collections here drops every cached bundle, material and queued request
	/// whenever the component is re-enabled.
	/// </summary>
	private void OnEnable()
	{
		m_assetCache = new Dictionary<string, AssetBundle>();
		m_textureCache = new Dictionary<string, Material>();
		m_assetSpawnRequests = new List<SpawnAssetRequest>();
	}
    
	public void SpawnSponsorAsset(AdSize adSize, Transform root)
	{
		SpawnObject(DefaultAssets[(int)adSize], root);
	}

	/// <summary>
	/// The default material is visible at once; the coroutine replaces it after the server replies,
	/// and does nothing further if the renderer is gone by then.
	/// </summary>
	public void SetSponsorTexturedMaterial(AdSize adSize, AdType adType, Renderer logoRenderer)
	{
		if (adType == AdType.TransparentTexture)
		{
			logoRenderer.sharedMaterial = DefaultMaterialTransparent[(int)adSize];
			StartCoroutine(GetTextureUrl(adSize, adType, logoRenderer));
		}
		else
        {
			logoRenderer.sharedMaterial = DefaultMaterialOpaque[(int)adSize];
			StartCoroutine(GetTextureAsset(adSize, adType, logoRenderer));
        }
	}
	
	public UIAtlas GetAdAtlas()
	{
		return DefaultAdAtlas;
	}

	private IEnumerator<object> GetSponsorAssetUrl(AdSize adSize, Transform root)
    {
		// The size and type go into the query as integers, so Medium gives s1 and Asset3D gives
		// t2; the response body is taken as the bundle URL.
		string url = "http://sponsors.example:45081/get?fi,s" + (int)adSize + ",t" + (int)AdType.Asset3D + ",p0";
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            string assetUrl = www.text;
			if (m_assetCache.ContainsKey(assetUrl))
			{
				if (m_assetCache[assetUrl] == null)
				{
					m_assetSpawnRequests.Add(new SpawnAssetRequest(assetUrl, adSize, root));
					yield break;
				}

				SpawnObject(m_assetCache[assetUrl].mainAsset, root);
				yield break;
			}

			// The key is reserved before yielding, so requests that arrive during the download see
			// the null marker and wait.
			m_assetCache.Add(assetUrl, null);
			www = new WWW(assetUrl);
			yield return www;
		
			if (string.IsNullOrEmpty(www.error))
			{
				m_assetCache[assetUrl] = www.assetBundle;
				SpawnObject(www.assetBundle.mainAsset, root);
			}
			else
			{
				SpawnObject(DefaultAssets[(int)adSize], root);
			}

			// Queued requests are released after either outcome; SpawnCachedRequests uses the
			// default prefab when the cache entry is still null.
			SpawnCachedRequests(assetUrl);
        }
		else
		{
			Debug.Log("Error while getting sponsor asset url: " + www.error);
			SpawnObject(DefaultAssets[(int)adSize], root);
		}
    }

	/// <summary>
	/// A new list of non-matching requests is built rather than removing items, because
	/// m_assetSpawnRequests cannot be modified while it is being enumerated.
	/// </summary>
	private void SpawnCachedRequests(string url)
	{
		List<SpawnAssetRequest> incompleteRequests = new List<SpawnAssetRequest>();

		foreach (SpawnAssetRequest request in m_assetSpawnRequests)
		{
			if (request.Url == url)
			{
				if (m_assetCache[url] != null && m_assetCache[url].mainAsset != null)
				{
					SpawnObject(m_assetCache[url].mainAsset, request.Parent);
				}
				else
				{
					SpawnObject(DefaultAssets[(int)request.AdSize], request.Parent);
				}
			}
			else
				incompleteRequests.Add(request);
		}

		m_assetSpawnRequests = incompleteRequests;
	}
	
	/// <summary>
	/// The clone is parented under root with zero local position and identity rotation, so it sits
	/// at root's origin.
	/// </summary>
	private void SpawnObject(UnityEngine.Object obj, Transform root)
	{
		GameObject inst = Instantiate(obj) as GameObject;
		inst.transform.parent = root;
        inst.transform.localPosition = Vector3.zero;
        inst.transform.localRotation = Quaternion.identity;
	}

    private IEnumerator<object> GetTextureUrl(AdSize adSize, AdType adType, Renderer logoRenderer)
    {
		string url = "http://sponsors.example:45081/get?fi,s" + (int)adSize + ",t" + (int)adType + ",p0";
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error) && logoRenderer!=null)
        {
			string textureUrl = www.text;
			// A cached material is reused even if its texture is still downloading; every renderer
			// sharing it updates once the texture is assigned.
			if (m_textureCache.ContainsKey(textureUrl))
			{
				logoRenderer.material = m_textureCache[textureUrl];
				yield break;
			}			

			// The default material is copied so that the downloaded texture lands on a per-URL
			// instance and not on the shared default asset.
			Material mat = new Material(logoRenderer.sharedMaterial); // Create new material instance.
			m_textureCache.Add(textureUrl, mat); // Add to cache.
			logoRenderer.sharedMaterial = mat; // Assign material to the renderer.

			// Create new WWW object
			www = new WWW(textureUrl);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				mat.mainTexture = www.texture;
			}
			else
				Debug.Log("Texture fetch failed: " + www.error);
        }
		else
		{
			Debug.Log("Error while getting sponsor logo url: " + www.error);
		}
    }

	private IEnumerator<object> GetTextureAsset(AdSize adSize, AdType adType, Renderer logoRenderer)
	{
		string url = "http://sponsors.example:45081/get?fi,s" + (int)adSize + ",t" + (int)adType + ",p0";
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error) && logoRenderer != null)
		{
			string textureUrl = www.text;
			if (m_textureCache.ContainsKey(textureUrl))
			{
				logoRenderer.material = m_textureCache[textureUrl];
				yield break;
			}

			Material mat = new Material(logoRenderer.sharedMaterial); // Create new material instance.
			m_textureCache.Add(textureUrl, mat); // Add to cache.
			logoRenderer.sharedMaterial = mat; // Assign material to the renderer.

			// Create new WWW object
			www = new WWW(textureUrl);
			yield return www;

			if (string.IsNullOrEmpty(www.error))
			{
				Debug.Log("Fetching " + www.url);
				// The bundle must hold exactly one Texture2D; otherwise the copied material keeps
				// the default's texture.
				UnityEngine.Object[] assets = www.assetBundle.LoadAll(typeof(Texture2D));
				if (assets.Length == 1)
				{
					mat.mainTexture = (Texture2D)assets[0];
				}
				else
					Debug.Log("Invalid texture asset. Too many assets...");
			}
			else
				Debug.Log("Texture fetch failed: " + www.error);
		}
		else
		{
			Debug.Log("Error while getting sponsor logo url: " + www.error + " from url " + url);
		}
	}
}
