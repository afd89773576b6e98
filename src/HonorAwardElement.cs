/*
 * Fills one row of an award list: rank and award type sprites, rank, coin and award numbers, and a
 * head picture. Awake makes every child UISprite pixel-perfect and removes any UIPanel on the
 * row's own object. SetHonorAward picks the award sprite from an integer code. SetAwardType takes
 * the AwardType enum and also chooses whether the head appears as a loaded texture or as a fixed
 * sprite. Head textures load asynchronously through ResourceSystem.Load, so they can appear after
 * the labels.
 */
using UnityEngine;

public class HonorAwardElement : MonoBehaviour 
{
	public UISprite m_sprHeaderPic;
	public UITexture m_texHeaderPic;
	public UILabel m_labelCoin;

	public UISprite m_spriteRankType;
	public UILabel m_labelRankNum;
	public UISprite m_spriteAwardType;
	public UILabel m_labelAwardNum;

	void Awake()
	{
		UISprite[] sprites = transform.GetComponentsInChildren<UISprite>();
		for (int i = 0; i < sprites.Length; i++)
		{
			sprites[i].MakePixelPerfect();
		}
		// Only a panel on this object is removed; panels on children stay.
		UIPanel panel = transform.GetComponent<UIPanel>();
		if (panel != null)
		{
			Object.Destroy(panel);
		}
	}

	/// <summary>
	/// Award codes 1 to 4 map to four sprite names. Any other code, such as 0 or 5, keeps the
	/// default "kapai", the same as 1. The rank and coin labels are set at once, and the texture is
	/// set when the load completes.
	/// </summary>
	public void SetHonorAward(string id, string sex,int rank, int type, int coin)
	{
		ResourceSystem.Load(Common.GetCardHeadPath(id, sex), (asset)=>{
			// If the loaded asset is not a Texture, the cast yields null and the head texture is
			// cleared.
			m_texHeaderPic.mainTexture = asset as Texture;
		});

		m_labelRankNum.text = rank.ToString();
		m_labelCoin.text = coin.ToString();
        string sprName = "kapai";
        switch (type)
        {
            case 1:
                sprName = "kapai";
                break;
            case 2:
                sprName = "fuwen";
                break;
            case 3:
                sprName = "jingzuan";
                break;
            case 4:
                sprName = "jinbi";
                break;
        }

        m_spriteAwardType.spriteName = sprName;
		m_spriteAwardType.MakePixelPerfect();

	}

    /// <summary>
    /// Loads only the head texture, the same way SetHonorAward does, and leaves the labels alone.
    /// </summary>
    public void SetTexHead(string id, string sex)
    {
        ResourceSystem.Load(Common.GetCardHeadPath(id, sex), (asset) =>
        {
            m_texHeaderPic.mainTexture = asset as Texture;
        });
    }

	void OnApplicationPause(bool pause)
	{
		DebugLog.Log("OnApplicationPause = " + pause);
		if (pause) {
        }
	}

	public enum AwardType{
		Card,
		Rune,
		Magic,
		Coins
	}

	public enum RankType{
		RankAwards,//排名奖励
		WinAward,//击败魔神奖励
		HonorAwards,//战勋奖励
	}

	/// <summary>
	/// Each enum member has its own case, so the initial sprite name matters only for values
	/// outside the enum.
	/// </summary>
	public void SetRankType( RankType type )
	{
		string sprName = "moshenzhangpaiminjiangli";

		switch ( type ) 
		{
			case RankType.RankAwards:
				sprName = "moshenzhangpaiminjiangli";
				break;
			case RankType.WinAward:
				sprName = "jibaimoshenjiangli";
				break;
			case RankType.HonorAwards:
				sprName = "moshenzhangongxunjiangli";
				break;
		}

		m_spriteRankType.spriteName = sprName;
		m_spriteRankType.MakePixelPerfect();
	}

	public void SetRankNum( string num )
	{
		m_labelRankNum.text = num;
	}

	/// <summary>
	/// Card and Rune show the texture head, which SetTexHead or SetHonorAward fills. Magic and
	/// Coins hide it and show a sprite head with a fixed sprite name. The head sprite is made
	/// pixel-perfect even when it is hidden.
	/// </summary>
	public void SetAwardType( AwardType type )
	{
		string sprName = "kapai";

		switch ( type ) {
			case AwardType.Card:
				sprName = "kapai";
				m_sprHeaderPic.gameObject.SetActive( false );
				m_texHeaderPic.gameObject.SetActive( true );
				break;
			case AwardType.Rune:
				sprName = "fuwen";
				m_sprHeaderPic.gameObject.SetActive( false );
				m_texHeaderPic.gameObject.SetActive( true );
				break;
			case AwardType.Magic:
				sprName = "mohuanquan_2";
				m_sprHeaderPic.gameObject.SetActive( true );
				m_sprHeaderPic.spriteName = "cash.jpg";
				m_texHeaderPic.gameObject.SetActive( false );
				break;
			case AwardType.Coins:
				sprName = "jinbi";
				m_sprHeaderPic.gameObject.SetActive( true );
				m_sprHeaderPic.spriteName = "coin.jpg";
				m_texHeaderPic.gameObject.SetActive( false );
				break;
		}

		m_spriteAwardType.spriteName = sprName;
		m_spriteAwardType.MakePixelPerfect();
		m_sprHeaderPic.MakePixelPerfect();
	}

	public void SetAwardNum( string num )
	{
		m_labelAwardNum.text = num;
	}
}
