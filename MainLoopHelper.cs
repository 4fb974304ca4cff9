/*
 * Calls Update on registered MainLoopExtension objects once per frame from a single persistent
 * object. Attach and Detach only queue changes; Update applies attachments before the pass and
 * detachments after it, so the list is never changed while it is enumerated, which would throw.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainLoopHelper : MonoBehaviour
{
    private List<MainLoopExtension> mainLoopExtensions = null, toBeDetached = null, toBeAttached;
    private static MainLoopHelper instance = null;

    void Awake()
    {
        // A later copy destroys its own object, so only the first stays as the instance.
        if (null != instance)
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            mainLoopExtensions = new List<MainLoopExtension>();
            toBeDetached = new List<MainLoopExtension>();
            toBeAttached = new List<MainLoopExtension>();
            instance = this;
        }
    }

    void Update()
    {
        foreach (MainLoopExtension item in toBeAttached)
        {
            mainLoopExtensions.Add(item);
        }
        toBeAttached.Clear();

        foreach (MainLoopExtension mainLoopExtension in mainLoopExtensions)
        {
            mainLoopExtension.Update();
        }
        // An extension detached during the pass still gets this frame's update, and Remove drops
        // only one occurrence.
        foreach (MainLoopExtension item in toBeDetached)
        {
            mainLoopExtensions.Remove(item);
        }
        toBeDetached.Clear();
    }

    /// <summary>
    /// Calls made before the first Awake are logged and lost; an extension attached twice runs
    /// twice per frame.
    /// </summary>
    public static void Attach(MainLoopExtension me)
    {
        if (null == instance || null == instance.mainLoopExtensions)
        {
            Debug.Log("MainLoopHelper not initialized yet!");
            return;
        }

        instance.toBeAttached.Add(me);
    }

    public static void Detach(MainLoopExtension me)
    {
        if (null == instance || null == instance.mainLoopExtensions)
        {
            Debug.Log("MainLoopHelper not initialized yet!");
            return;
        }

        instance.toBeDetached.Add(me);
    }
}
