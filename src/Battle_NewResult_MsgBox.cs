/*
 * Drives the battle result popup. Init picks the win or lose title sprite, background texture and
 * shortcut buttons. Then a panel method (SetRankGroup, SetCoins/SetExp, SetRongyu,
 * SetWorldTreeResult, SetThiefBossResult or SetFieldOfHonor) decides which reward group is visible
 * and fills its labels. Init hides ThiefBossGroup, WorldTreeGroup and FieldOfHonor, so it has to
 * run before the panel methods or it will undo them. SetHint, SetCondition and SetHornor share one
 * hint label, so whichever runs last sets its text. The button handlers in this class close the
 * box through OnSureButton, which destroys it and reports 1 to the callback.
 */
using UnityEngine;

public class Battle_NewResult_MsgBox : MessageBox
{
	public UISprite    m_pobjSpriteWinSmall;   // 战斗胜利或失败的标题UISprite
	public UITexture   m_pobjSpriteWinBG;    // 战斗胜利或失败背景图片

	public UILabel     m_pobjLabelCoins;       // 铜钱个数
	public UILabel     m_pobjLabelExp;         // 经验个数
    public UILabel     m_pobjLabelRongyu;      //荣誉

	public UILabel     m_pobjLabelCoins2;       // 铜钱个数
	public UILabel     m_pobjLabelExp2;         // 经验个数
	public UILabel     m_pobjLabelRongyu2;      //荣誉

	public StringIDLabel m_pobjLabelHint;      // 奖励提示

	public GameObject   QitaGroup;
	public GameObject   RongyuGroup;
	public GameObject   RankGroup;
    public GameObject   WorldTreeGroup;
    public GameObject   ThiefBossGroup;
    public GameObject   FieldOfHonor;

    //世界树
    public UISprite m_Sprite_Combo;
    public UILabel m_Label_Score;
    public UILabel m_Label_Combo;

    //明日复明日
    public StringIDLabel m_Label_Point;
    public StringIDLabel m_Label_Reduce;
    public UILabel m_Label_Gold;

    /// <summary>
    /// 战斗胜利背景图
    /// </summary>
    public Texture winbg;

    /// <summary>
    /// 战斗失败背景图
    /// </summary>
    public Texture lostbg;
    /// <summary>
    /// Init shows these two only after a loss; SetFieldOfHonor hides both.
    /// </summary>
    public UIButton m_Button_Qianghua;
    public UIButton m_Button_Store;

    void Start( )
    {
        // BossWar is looked up by its full scene path, and NetSGetBoss is skipped when no such
        // object exists.
        GameObject BossWarObj = GameObject.Find("UI Root (2D)/Camera/BossWar");
        if(BossWarObj != null)
        {
            BossWarObj.GetComponent<BossWar>().NetSGetBoss();
        }
    }
	public void Init( bool win )   // 传入是否战斗胜利
	{
        // 根据传入的战斗输赢情况来加载有关的通知信息
        m_Button_Qianghua.gameObject.SetActive( false == win );
        m_Button_Store.gameObject.SetActive(false == win);
        if (win)
        {
            //替换胜利或失败的标题图片和背景图片
            m_pobjSpriteWinSmall.spriteName = "youwin";
            m_pobjSpriteWinBG.mainTexture = winbg;
        }
        else
        {
            //替换胜利或失败的标题图片和背景图片
            m_pobjSpriteWinSmall.spriteName = "youlose";
            m_pobjSpriteWinBG.mainTexture = lostbg;
            if (UserData.Instance.Info.Level < 7)
            {
                m_Button_Qianghua.gameObject.SetActive(false);
            }
        }
        // The analytics event is sent whenever FreshStep holds exactly one entry, on a win or a
        // loss alike.
        if (UserData.Instance.Info.FreshStep.Count == 1)
        {
            MixpanelControlInterface.Instance.SendEvent("113_Frame_Quest1-1Victory");
            FlurryControlInterface.flurryTrackEvent("113_Frame_Quest1-1Victory");
        }
        // The panel methods turn on only the group they need, so these three are hidden here
        // first.
        ThiefBossGroup.gameObject.SetActive( false );
        WorldTreeGroup.gameObject.SetActive(false);
        FieldOfHonor.gameObject.SetActive(false);
        // Runs after the sprite name changes, so the title sprite takes the size of the new image.
        m_pobjSpriteWinSmall.MakePixelPerfect();
	}
    
    public void SetRankGroup(string exp, string coin, string caifu)
    {
        // FieldOfHonor keeps its current state, and the three rank labels get the caller's strings
        // unchanged.
        WorldTreeGroup.gameObject.SetActive(false);
        ThiefBossGroup.gameObject.SetActive( false );
        RongyuGroup.SetActive(false);
        QitaGroup.SetActive(false);
        RankGroup.SetActive(true);
        m_pobjLabelCoins2.text = coin;
        m_pobjLabelExp2.text = exp;
        m_pobjLabelRongyu2.text = caifu;
    }
	public void SetCoins( int n32Coins )
	{
		// Only QitaGroup is switched on and ThiefBossGroup off; the other groups keep their state,
		// which is why SetCoins and SetExp are meant to follow Init.
		QitaGroup.SetActive(true);
        ThiefBossGroup.gameObject.SetActive( false );
		m_pobjLabelCoins.text = n32Coins.ToString();
	}
    public void SetRongyu(int n32Coins)
    {
        // RongyuGroup becomes the only visible group among these five; FieldOfHonor is left as it
        // is.
        RongyuGroup.SetActive(true);
        QitaGroup.SetActive(false);
        ThiefBossGroup.gameObject.SetActive( false );
        RankGroup.SetActive(false);
        WorldTreeGroup.gameObject.SetActive(false);
        m_pobjLabelRongyu.text = n32Coins.ToString();
    }

    public void SetWorldTreeResult(int score, int combo, int comboScore)
    {
        WorldTreeGroup.gameObject.SetActive(true);
        RongyuGroup.SetActive(false);
        QitaGroup.SetActive(false);
        RankGroup.SetActive(false);
        ThiefBossGroup.gameObject.SetActive( false );
        m_Label_Score.text = score.ToString();
        m_Label_Combo.text = comboScore.ToString();
        
        // The combo sprite is chosen from combo, while the label shows comboScore. Example: combo
        // 1 hides both, combo 3 uses sprite "3", and combo 5 or 9 uses "max".
        if ( combo <= 1)
        {
            m_Sprite_Combo.gameObject.SetActive(false);
            m_Label_Combo.gameObject.SetActive(false);
        }
        else
        {
            m_Sprite_Combo.gameObject.SetActive(true);
            m_Label_Combo.gameObject.SetActive(true);
            if (combo >= 5)
            {
                m_Sprite_Combo.spriteName = "max";
            }
            else
            {
                m_Sprite_Combo.spriteName = combo.ToString();
            }
           
        }

        Debug.Log("wrold Tree__________()()()()())()");
    }

	public void SetExp( int n32Exp )
	{
		QitaGroup.SetActive(true);
        ThiefBossGroup.gameObject.SetActive( false );
		m_pobjLabelExp.text = n32Exp.ToString();
	}

	public void SetHint( string hintID )
	{
        // An ID of "0" picks a random hint. Random.Range with int bounds excludes the upper bound,
        // so the keys run from hint1 to hint37.
        if (hintID == "0")
        {
            hintID = UnityEngine.Random.Range(1, 38).ToString();
        }
        m_pobjLabelHint.stringID = string.Empty;
		// The text joins two UI strings with a space: the "hint" prefix and the numbered entry.
		// For example, ID 12 looks up "hint12".
		m_pobjLabelHint.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("hint") + " " + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("hint" + hintID);
	}

	public void SetCondition( string condition, bool finished )
	{
		// The finished flag only selects the format key; condition fills that key's single
		// parameter.
		if( finished )
			m_pobjLabelHint.stringID = "stageFinished";
		else 
			m_pobjLabelHint.stringID = "stageUnFinished";
		m_pobjLabelHint.Format(new string[] {condition});
	}

    public void SetHornor(int hornor)
    {
        m_pobjLabelHint.stringID = null;
        // Example: hornor 50 gives the localized "honor" text followed by ": +50".
        m_pobjLabelHint.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("honor") + ": +" + hornor;
    }

    public void SetThiefBossResult( string gold, string p, string cd )
    {
        WorldTreeGroup.gameObject.SetActive(false);
        RongyuGroup.SetActive(false);
        QitaGroup.SetActive(false);
        RankGroup.SetActive(false);
        ThiefBossGroup.gameObject.SetActive(true);
        m_Label_Gold.text = gold;
        m_Label_Point.stringID = string.Empty;
        // FillString inserts p into the localized template, and the result is then trimmed of
        // leading and trailing whitespace.
        m_Label_Point.text = Common.FillString( Singleton<LanguageSystem>.Instance.IDTable.GetUIString("屠龙点数"), new string[] { p } );
        m_Label_Point.text = m_Label_Point.text.Trim();
        // The reduce line is hidden when cd is exactly "0", but it is formatted either way.
        m_Label_Reduce.gameObject.SetActive( cd != "0" );
        m_Label_Reduce.Format(new string[] { cd });
    }

    void OnQiangHua()
    {
        // The box closes and the callback receives 1 before the strengthen layer is created.
        OnSureButton();
        UISystem.Instance.CreateLayer("StrengthenRoom/StrengthenNewMainInterface");
    }

    void OnStore()
    {
        // Same order as OnQiangHua: the box closes and the callback runs, then the store layer
        // opens.
        OnSureButton();
        UISystem.Instance.CreateLayer("Store/UIStore");
    }

    void OnKamcord()
    {
         
    }

	void OnSureButton()
	{
        UISystem.Instance.DestroyMessageBox(this.gameObject);
		if( m_pfunCallback != null )
			m_pfunCallback( 1 );
        // GuideFinish ends up false every time the box closes through this handler.
        if (UserData.Instance.GuideFinish)
        {
            UserData.Instance.GuideFinish = false;
        }


	}


    /// <summary>
    /// Call this after Init. Init hides FieldOfHonor and sets both buttons, and this method
    /// overrides both.
    /// </summary>
    public void SetFieldOfHonor(string winName, string lostName)
    {
        m_Button_Qianghua.gameObject.SetActive(false);
        m_Button_Store.gameObject.SetActive(false);
        FieldOfHonor.gameObject.SetActive(true);
        // The labels are found by child name, so the FieldOfHonor object must have children named
        // LabelUp and LabelDown.
        UILabel winNameLabel = FieldOfHonor.transform.FindChild("LabelUp").GetComponent<UILabel>();
        UILabel lostNameLabel = FieldOfHonor.transform.FindChild("LabelDown").GetComponent<UILabel>();

        winNameLabel.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorWinner") + winName;
        lostNameLabel.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorLoster") + lostName;
        
        // The win background is used whichever side the player was on, and the title sprite is
        // hidden completely.
        m_pobjSpriteWinBG.mainTexture  = winbg;
        m_pobjSpriteWinSmall.gameObject.SetActive(false);
    }

}
