/*
 * Fills one best-finish row: the position badge, the name label text and the flag sprite name.
 */
using UnityEngine;

public class BestFinishRow:MonoBehaviour
{
    public PositionBadge MyPosition;
    public UILabel MyName;
    public UISprite MyFlag;


    public void SetData(int pos, string name, string flag)
    {
        MyPosition.SetPosition(pos);
        MyName.text = name;
        MyFlag.spriteName = flag;
    }
}
