/*
 * Widget references for one rank row, with no logic; the name field hides the inherited name.
 */
using UnityEngine;

public class RankItemScrip : MonoBehaviour {

	
	public UILabel name;
	public StringIDLabel rongyu;
	public UISprite flag;
	public UILabel rank;
}
