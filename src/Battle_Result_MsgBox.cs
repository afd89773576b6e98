/*
 * Battle result popup. Init sets the win or lose title sprite and background, then the panel
 * methods choose which reward group is shown and fill its labels. Init hides only WorldTreeGroup,
 * so later panel calls decide the rest. SetCoins and SetExp write their labels without changing
 * any group's visibility. The shared hint label keeps the text of whichever of SetHint,
 * SetCondition or SetHornor runs last, and OnSureButton destroys the box before reporting 1 to the
 * callback.
 */
using UnityEngine;

public class Battle_Result_MsgBox : MessageBox
{
	public UISprite    m_pobjSpriteWinSmall;   	//战斗胜利或失败的标题UISprite
	public UITexture   m_pobjSpriteWinBG;    	//战斗胜利或失败背景图片

	public UILabel     m_pobjLabelCoins;       	//铜钱个数
	public UILabel     m_pobjLabelExp;         	//经验个数
    public UILabel     m_pobjLabelRongyu;      	//荣誉

	public UILabel     m_pobjLabelCoins2;      	// 铜钱个数
	public UILabel     m_pobjLabelExp2;        	// 经验个数
	public UILabel     m_pobjLabelRongyu2;     	//荣誉
    
	public StringIDLabel m_pobjLabelHint;      	// 奖励提示

	public GameObject   QitaGroup;
	public GameObject   RongyuGroup;
	public GameObject   RankGroup;
    public GameObject   WorldTreeGroup;

    //世界树
    public UISprite     m_Sprite_Score;
    public UISprite     m_Sprite_Combo;
    public UILabel      m_Label_Score;
    public UILabel      m_Label_Combo;
    public UILabel      m_Label_ScoreX;
    public UILabel      m_Label_ComboX;

    /// <summary>
    /// 战斗胜利背景图
    /// </summary>
    public Texture winbg;

    /// <summary>
    /// 战斗失败背景图
    /// </summary>
    public Texture lostbg;

    void Start( )
    {
        // BossWar is looked up by scene path and refreshed only when it exists.
        GameObject BossWarObj = GameObject.Find("UI Root (2D)/Camera/BossWar");
        if(BossWarObj != null)
        {
            BossWarObj.GetComponent<BossWar>().NetSGetBoss();
        }
    }
	public void Init( bool win )   // 传入是否战斗胜利
	{
        // 根据传入的战斗输赢情况来加载有关的通知信息
		if( win )
		{
            //替换胜利或失败的标题图片和背景图片
			m_pobjSpriteWinSmall.spriteName = "youwin";
			m_pobjSpriteWinBG.mainTexture  = winbg;
		}
		else
		{
            //替换胜利或失败的标题图片和背景图片
			m_pobjSpriteWinSmall.spriteName = "youlose";
			m_pobjSpriteWinBG.mainTexture  = lostbg;
		}
        // The event is sent when FreshStep has exactly one entry, on a win or a loss alike.
        if (UserData.Instance.Info.FreshStep.Count == 1)
        {
            MixpanelControlInterface.Instance.SendEvent("113_Frame_Quest1-1Victory");
            FlurryControlInterface.flurryTrackEvent("113_Frame_Quest1-1Victory");
        }
        WorldTreeGroup.gameObject.SetActive(false);
		// Resizes the title sprite to the image that was just assigned.
		m_pobjSpriteWinSmall.MakePixelPerfect();

	}
	public void SetRankGroup(string exp, string coin, string caifu)
	{
        WorldTreeGroup.gameObject.SetActive(false);
		RongyuGroup.SetActive(false);
		QitaGroup.SetActive(false);
		RankGroup.SetActive(true);
		m_pobjLabelCoins2.text = coin;
		m_pobjLabelExp2.text = exp;
		m_pobjLabelRongyu2.text = caifu;
	}
	public void SetCoins( int n32Coins )
	{
		m_pobjLabelCoins.text = n32Coins.ToString();
	}
	public void SetRongyu(int n32Coins)
	{
		// RankGroup keeps its current state here; only RongyuGroup, QitaGroup and WorldTreeGroup
		// are set.
		RongyuGroup.SetActive(true);
		QitaGroup.SetActive(false);
		WorldTreeGroup.gameObject.SetActive(false);
		m_pobjLabelRongyu.text = n32Coins.ToString();
	}

    public void SetWorldTreeResult(int score, int combo, int comboScore)
    {
		WorldTreeGroup.gameObject.SetActive(true);
        RongyuGroup.SetActive(false);
        QitaGroup.SetActive(false);
        RankGroup.SetActive(false);
        m_Label_Score.text = score.ToString();
        m_Label_Combo.text = comboScore.ToString();
        
        // Combo 0 or 1 hides the combo sprite and both combo labels. Only a combo of exactly 5
        // uses "max"; any other value above 1 uses its own digits, e.g. combo 3 gives "3" and
        // combo 7 gives "7".
        if ( combo <= 1)
        {
            m_Sprite_Combo.gameObject.SetActive(false);
            m_Label_ComboX.gameObject.SetActive(false);
            m_Label_Combo.gameObject.SetActive(false);
        }
        else
        {
            m_Sprite_Combo.gameObject.SetActive(true);
            m_Label_ComboX.gameObject.SetActive(true);
            m_Label_Combo.gameObject.SetActive(true);
            if (combo == 5)
            {
                m_Sprite_Combo.spriteName = "max";
            }
            else
            {
                m_Sprite_Combo.spriteName = combo.ToString();
            }
        }
    }
	public void SetExp( int n32Exp )
	{
		m_pobjLabelExp.text = n32Exp.ToString();
	}

	public void SetHint( string hintID )
	{
        if (hintID == "0")
        {
            // Random.Range(1, 38) on ints yields 1 to 37, so an ID of "0" becomes a key from hint1
            // to hint37.
            hintID = UnityEngine.Random.Range(1, 38).ToString();
        }
        m_pobjLabelHint.stringID = string.Empty;
		m_pobjLabelHint.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("hint") + " " + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("hint" + hintID);
	}

	public void SetCondition( string condition, bool finished )
	{
		// The flag chooses the format key, and condition fills that key's one parameter.
		if( finished )
			m_pobjLabelHint.stringID = "stageFinished";
		else 
			m_pobjLabelHint.stringID = "stageUnFinished";
		m_pobjLabelHint.Format(new string[] {condition});
	}

    public void SetHornor(int hornor)
    {
        m_pobjLabelHint.stringID = null;
        // Example: hornor 20 gives the localized "honor" text followed by ": +20".
        m_pobjLabelHint.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("honor") + ": +" + hornor;
    }
	void OnSureButton()
	{
        // The box is destroyed first, and the callback receives 1 afterwards.
        UISystem.Instance.DestroyMessageBox(this.gameObject);
		if( m_pfunCallback != null )
			m_pfunCallback( 1 );
	}
}
