/*
 * Fills one participant row with position, name, rating and flag, striping the background and
 * highlighting the player.
 */
using UnityEngine;

public class RaceParticipantDelegate : MonoBehaviour 
{
	public UILabel Position;
	public UILabel Name;
	public UILabel Rating;
	public UISprite Flag;
	public Color HighlightColor;
	public UISprite Background;
	public Color Color1;
	public Color Color2;

	public void SetData(int position, string name, float rating, string flag, bool isPlayer)
	{
		Position.text = position + ".";
		Name.text = name;
		// The cast truncates, so 1499.9 shows as "1499".
		Rating.text = ((int)rating).ToString();
		Flag.spriteName = flag;
		
		// Even positions take Color1 and odd ones Color2, e.g. position 3 gets Color2.
		if (position%2 == 0)
		{
			Background.color = Color1;
		}
		else
		{
			Background.color = Color2;
		}

		// Rows of other participants keep whatever label colours they already have.
		if (isPlayer)
		{
			Name.color = HighlightColor;
			Rating.color = HighlightColor;
		}
	}
}
