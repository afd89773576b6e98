/*
 * Fills one ranking row from a RankUser: the avatar texture loads asynchronously, and the level
 * ("LEVEL." plus the value), honor, name and rank labels are set at once. Under Japanese the rank
 * label gets a 26-point font and a fixed position.
 */
using UnityEngine;

public class RankingElement : MonoBehaviour 
{
	public UITexture m_texHeaderPic;

	public UILabel m_labelLevel;
	public UILabel m_labelHonor;
	public UILabel m_labelName;
	public UILabel m_labelRankNum;
    public StringIDLabel rank;

	public void SetRank(RankUser rankUser)
	{
		ResourceSystem.Load(Common.GetCardHeadPath(rankUser.Avatar, rankUser.Sex), (asset)=>{
			m_texHeaderPic.mainTexture = asset as Texture;
		});
		
		m_labelLevel.text = "LEVEL." + rankUser.Level;
		m_labelHonor.text = rankUser.Honor.ToString();
		m_labelName.text = rankUser.Name;
		m_labelRankNum.text = rankUser.Rank.ToString();
        // No branch restores the prefab's font size or position for other languages.
        if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "JP")
        {
            rank.FontSize = new Vector2(26, 26);
            rank.gameObject.transform.localPosition = new Vector3(65, -30, -1);
        }

    }

	void OnApplicationPause(bool pause)
	{
		DebugLog.Log("OnApplicationPause = " + pause);
		if (pause)
		{
		}
	}
}
