/*
 * Holds the label and round button prefabs as a ScriptableObject loaded from one fixed asset path.
 */
using System;
using UnityEngine;

[Serializable]
public class PRButtonGraphicData : ScriptableObject
{
    private const string ASSET_DIRECTORY = "Assets/UI/Data/";
    private const string ASSET_NAME = "PRButtonGraphicData.asset";

    public GameObject LabelButton_Prefab;
    public GameObject RoundButton_Prefab;

    /// <summary>
    /// The as cast yields null if the asset is missing or of another type.
    /// </summary>
    public static PRButtonGraphicData LoadAsset()
    {
        return Resources.LoadAssetAtPath(ASSET_DIRECTORY + ASSET_NAME, typeof(PRButtonGraphicData)) as
            PRButtonGraphicData;
    }
}
