/*
 * Holds a friend's id, display name and icon texture.
 */
using UnityEngine;
public class FriendFbData
{
    public Texture2D Icon = null;
    public string Id = null;
    public string Name = null;
}
