/*
 * Every LateUpdate, keeps a friend's icon above a tournament node on a scrolling view, and reports
 * that node when clicked.
 */
using UnityEngine;

public class FriendProgressIndicator : MonoBehaviour 
{
	public delegate void OnFriendClicked(TournamentParameters node);
	
	public Transform ScrollView;
	public TournamentParameters TargetNode;
	public Transform BackgroundPivot;
	public OnFriendClicked FriendClicked;
	public UITexture Texture;
	public UISprite Frame;
	
	private int m_offsetIndex;
	
	private void LateUpdate()
	{
		// Node position plus scroll offset, raised by 100, then shifted 10 up and 10 right per
		// offset index so friends on one node fan out; index 2 adds (20, 20).
		Vector3 point = (Vector3)TargetNode.PositionInGraph + ScrollView.localPosition + Vector3.up * 100 + m_offsetIndex * 10 * (Vector3.up + Vector3.right);
		point.x = Mathf.Clamp(point.x, -ScrollView.GetComponent<UIPanel>().width / 2 + 60, ScrollView.GetComponent<UIPanel>().width / 2 - 60);
		transform.localPosition = point;
		// The x position is clamped to 60 from each panel edge, and within 80 of an edge the
		// background pivot turns by ±90°.
		if(point.x > ScrollView.GetComponent<UIPanel>().width/2 - 80)
		{
			BackgroundPivot.localEulerAngles = 90 * Vector3.forward;
		}
		else if(point.x < - ScrollView.GetComponent<UIPanel>().width/2 + 80)
		{
			BackgroundPivot.localEulerAngles = -90 * Vector3.forward;
		}
		else
		{
			BackgroundPivot.localEulerAngles = Vector3.zero;
		}
	}
	
	public void SetData(FriendProgress data, TournamentParameters targetNode, Transform scrollView, int offsetIndex, int orderNumber)
	{
		Texture.mainTexture = data.Data.Icon;
		TargetNode = targetNode;
		ScrollView = scrollView;
		m_offsetIndex = offsetIndex;
		// Depth drops 40 per order number and 2 per offset index, so later entries draw beneath
		// earlier ones.
		GetComponentInChildren<UISprite>().depth -= (orderNumber + 1) * 40;
		GetComponentInChildren<UISprite>().depth -= 2*offsetIndex;
		Texture.depth -= (orderNumber + 1) * 40;
		Texture.depth -= 2*offsetIndex;
	}
	
	private void OnClick()
	{
		if(FriendClicked != null)
		{
			FriendClicked(TargetNode);
		}
	}
}
