/*
 * Shows and drives the detail panel for a maze stage. Init picks the stage title image, shows a
 * loading overlay and asks the server for the maze status. OnGetMazeData stores the reply in
 * m_pobjMazeInfo, and OnStartMaze, OnResetMaze and OnResetResponse read it later, so they depend
 * on at least one successful status reply. A reset goes through a free or a paid confirmation path
 * to maze.php?do=Reset and then asks for the status again. The whole-tower path confirms the
 * OneKeyCash cost, calls the VIP endpoint, sums the rewards of each layer into bonus entries for
 * BonusShow, updates the user's cash, exp and coins locally, and then refreshes.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class MazeUI : DetailUI
{
    public UISprite m_pobjName;
    public UITexture m_pobjNameTex;
    public UISprite m_pobjHint;
    public UIButton m_pobjMazeButton;
    public UIButton m_Button_WholeTower;
    public StringIDLabel m_pobjLabelFloor;
    public StringIDLabel m_pobjLabelBrief;
    /// <summary>
    /// Cost of the whole-tower run, replaced by the OneKeyCash value of each status reply.
    /// </summary>
    public int OneKeyCash = 0;//一键刷塔

    private UISprite m_pobjButtonBackground;
    private JsonData m_pobjMazeInfo;
    public UILabel Label_mazeInfo;//“层数太多，快速重置塔”

	string Name;

    /// <summary>
    /// Only sprites from the ui_text atlas are resized to their pixel size; all other child sprites
    /// keep their layout scale.
    /// </summary>
    void Start()
    {
        UISprite[] sprites = gameObject.transform.GetComponentsInChildren<UISprite>();
        foreach (UISprite sprite in sprites)
        {
            if (sprite.atlas.name != "ui_text")
                continue;
            sprite.MakePixelPerfect();
        }

        //"层数太多，快速重置遗迹"
        Label_mazeInfo.text = LanguageSystem.Instance.IDTable.GetUIString("mazeInfo");
        // The hint label is shown for every language except ZH_CN, where it is hidden again right
        // after being activated.
        Label_mazeInfo.gameObject.SetActive(true);
        if (LanguageSystem.Instance.CurrentLanguage == "ZH_CN")
        {
            Label_mazeInfo.gameObject.SetActive(false);
        }


    }

    /// <summary>
    /// Sets the fields that OnGetMazeData needs later, since the status reply arrives after this
    /// method returns.
    /// </summary>
    public override void Init(MapUI pMapUI, string stageID)
    {
        m_pobjMapUI = pMapUI;
        m_strStageID = stageID;

        MapDataBase.StageData stageData = MapDataBase.Instance.GetStageData(stageID);
        //setName
        if (int.Parse(stageData.MapID) <= 14)//Maze_14（1-14关）
        {
            m_pobjName.gameObject.SetActive(true);
            m_pobjNameTex.gameObject.SetActive(false);
            m_pobjName.spriteName = "Crossing" + stageData.MapID + "_" + (stageData.Rank + 1).ToString();
            m_pobjName.MakePixelPerfect();
        }
        else//Maze_15（15-20关）
        {
            m_pobjName.gameObject.SetActive(false);
            m_pobjNameTex.gameObject.SetActive(true);

            // The texture loads asynchronously; the callback sizes the UITexture to the texture's
            // pixel width and height and keeps the current z scale.
            ResourceSystem.Load(Common.GetMapLanPath(
                        "Crossing" + stageData.MapID + "_" + (stageData.Rank + 1).ToString()
                ), delegate(UnityEngine.Object asset)
            {
                Texture txt = asset as Texture;//贴图上任然显示挑战名(15-20关)
                m_pobjNameTex.mainTexture = txt;
                m_pobjNameTex.transform.localScale = new Vector3(txt.width, txt.height, m_pobjNameTex.transform.localScale.z);
            }
            );
        }



		// Kept for the message that OnResetResponse shows after a reset.
		Name = stageData.Name;



        // The sprite of the button's tween target gets a different sprite name in OnGetMazeData
        // for the cleared and the unfinished states.
        m_pobjButtonBackground = m_pobjMazeButton.tweenTarget.GetComponent<UISprite>();

        // This overlay on the map panel is cleared by OnGetMazeData through OnLoadOK.
        UISystem.Instance.ShowLoading(m_pobjMapUI.gameObject);//Loading...

        WWWForm form = new WWWForm();
        form.AddField("MapStageId", stageData.MapID);//当前关卡ID(1-20)
        HttpClient.Instance.Request("maze.php?do=Show", form, new HttpClient.OnResponse(OnGetMazeData));
        // The whole-tower button stays hidden until a reply shows whether the user's VIP level
        // allows it.
        if (m_Button_WholeTower != null)
            m_Button_WholeTower.gameObject.SetActive(false);//一键刷塔的按钮


    }

    /// <summary>
    /// Marks the load operation as pending and asks for the status again; unlike Init, it does not
    /// show the loading overlay itself.
    /// </summary>
    public override void OnRefresh(UISystem.LoadOperation op)
    {
        op.bInLoading = true;

        WWWForm form = new WWWForm();
        MapDataBase.StageData stageData = MapDataBase.Instance.GetStageData(m_strStageID);
        form.AddField("MapStageId", stageData.MapID);
        HttpClient.Instance.Request("maze.php?do=Show", form, new HttpClient.OnResponse(OnGetMazeData));
    }


	void OnGetMazeData(Response ret)//获取到数据后....
	{
		// Loading ends before success is checked, so a failed request closes the stage without
		// leaving the overlay up.
		UISystem.Instance.OnLoadOK(m_pobjMapUI.gameObject);

		if (!ret.Success)
		{
			m_pobjMapUI.CloseStage();
			return;
		}
		DebugLog.Log(ret.ToJson());//Json数据
		m_pobjMazeInfo = ret.Data;//存到新的变量里
		// Shown only for a VIP level above zero.
		if (m_Button_WholeTower != null)
			m_Button_WholeTower.gameObject.SetActive(UserData.Instance.Info.VipLevel > 0);

		// The cost is read from each reply, so OnWholeTower and OnWholeTowerBack use the value
		// from the latest status reply.
		OneKeyCash = int.Parse(ret.Data["OneKeyCash"].ToString());

		MapDataBase.StageData stageData = MapDataBase.Instance.GetStageData(m_strStageID);
		MapDataBase.MapData mapData = MapDataBase.Instance.GetMapData(stageData.MapID);
		int layer = int.Parse(m_pobjMazeInfo["Layer"].ToString());
		// A Clear value of 1 means the maze is finished; any other value is treated as in
		// progress.
		bool isClear = int.Parse(m_pobjMazeInfo["Clear"].ToString()) == 1;
		if (isClear)
		{//已经通关
			m_pobjLabelFloor.stringID = "passed";//“已经通关”(翻译后内容)
			m_pobjButtonBackground.spriteName = "dialog_4";

			// The free-reset hint appears only when the maze is cleared and FreeReset is above
			// zero.
			if (int.Parse(m_pobjMazeInfo["FreeReset"].ToString()) > 0)//免费重置
				m_pobjHint.gameObject.SetActive(true);//免费重置提示,显示(通关后才会想要重置)
			else
				m_pobjHint.gameObject.SetActive(false);//不满足免费重置
		}
		else
		{//没有通关
			m_pobjHint.gameObject.SetActive(false);
			m_pobjLabelFloor.gameObject.SetActive(true);//可以显示挑战层数
			
			//当前挑战层数(有几层)
			string[] param = new string[1];
			// The curLayer text gets the current layer as its only format argument, e.g. layer 7
			// fills the placeholder with 7.
			param[0] = layer.ToString();
			m_pobjLabelFloor.stringID = "curLayer";
			m_pobjLabelFloor.Format(param);
			m_pobjButtonBackground.spriteName = "22";
		}
		// Fires on every successful reply, including the refreshes after a reset or a whole-tower
		// run.
		GuideSystem.Instance.OnEvent(GuideCondition.EnterMaze);
	}

	/// <summary>
	/// Uses the last stored status reply: a cleared maze only gets a notice, otherwise MazeShow
	/// opens at the stored layer.
	/// </summary>
	void OnStartMaze()//开始挑战
	{
		bool isClear = int.Parse(m_pobjMazeInfo["Clear"].ToString()) == 1;
		if (isClear)
		{
			// The OK message box prefab is driven through its Agree_Cancel_MsgBox component.
			UISystem.Instance.CreateMessageBox("CommonWindows/OK_MsgBox", delegate(GameObject layer)
			                                   {//CreateMessageBox--'创建一个确定按钮显示'
				Agree_Cancel_MsgBox msg = layer.GetComponent<Agree_Cancel_MsgBox>();
				msg.Init("mazePass");//"你已经通关"
			});
		}
		else//显示内容
		{
			UISystem.Instance.CreateLayer("Maze/MazeShow", delegate(GameObject layer)
			                              {
				MazeShow show = layer.GetComponent<MazeShow>();
				show.Init(m_strStageID, int.Parse(m_pobjMazeInfo["Layer"].ToString()));
			});
		}
	}
	/// <summary>
	/// Checks in order: a free reset is sent at once; otherwise RmbReset below 1 shows a limit
	/// notice, and any remaining paid reset asks for confirmation and shows ResetCash as the price.
	/// </summary>
	void OnResetMaze()
	{
		if (int.Parse(m_pobjMazeInfo["FreeReset"].ToString()) > 0)
		{
			UISystem.Instance.ShowLoading(gameObject);
			WWWForm form = new WWWForm();
			// The reset request names the map by the map panel's SelectMapID, while status
			// requests use the stage data's MapID.
			form.AddField("MapStageId", m_pobjMapUI.SelectMapID);
			HttpClient.Instance.Request("maze.php?do=Reset", form, new HttpClient.OnResponse(OnResetResponse));
		}
		else
		{
			if (int.Parse(m_pobjMazeInfo["RmbReset"].ToString()) < 1)//重置次数 已满
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
				                                   {
					Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
					msg.Init("resetMazeInfo", "dialog_sclose");
				});
			}
			else//"重置"花费金钱
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(GameObject layer)
				                                   {
					Agree_Cancel_Buy_MsgBox msg = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
					// OnConfirmReset gets the pressed button's result, and only 1 goes on to the
					// reset request.
					msg.SetCallback(new MessageBox.MessageBoxCallback(OnConfirmReset));
					string[] param = new string[1];
					param[0] = m_pobjMazeInfo["ResetCash"].ToString();
					msg.Init("mazeResetCost", param);
				});
			}
		}
	}
	/// <summary>
	/// Any result other than 1 leaves everything as it is.
	/// </summary>
	void OnConfirmReset(int ret)//确认重置
	{
		if (ret == 1)
		{
			UISystem.Instance.ShowLoading(gameObject);

			WWWForm form = new WWWForm();
			form.AddField("MapStageId", m_pobjMapUI.SelectMapID);
			HttpClient.Instance.Request("maze.php?do=Reset", form, new HttpClient.OnResponse(OnResetResponse));
		}
	}
	void OnResetResponse(Response ret)//重置 返回
	{
		UISystem.Instance.OnLoadOK(gameObject);
		
		if (ret.Success)
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/OK_MsgBox", delegate(GameObject layer) {//提示:你重置了
				Agree_Cancel_MsgBox msg = layer.GetComponent<Agree_Cancel_MsgBox>();
				msg.Init("mazeReset");
				string[] param = new string[1];
				param[0] = Name;
				msg.Format(param);
			});

			// Cash is deducted locally using the reply stored before the reset: if FreeReset was 0
			// or less, ResetCash is subtracted, e.g. a ResetCash of 50 lowers Cash by 50.
			if (int.Parse(m_pobjMazeInfo["FreeReset"].ToString()) <= 0)
			{
				int cash = int.Parse(m_pobjMazeInfo["ResetCash"].ToString());//消耗cash
				UserData.Instance.Info.Cash -= cash;
			}

			// Asks for the status again so the stored reply, layer label and hint reflect the
			// reset; the overlay goes on the map panel because OnGetMazeData clears it there.
			UISystem.Instance.ShowLoading(m_pobjMapUI.gameObject);
			WWWForm form = new WWWForm();
			MapDataBase.StageData stageData = MapDataBase.Instance.GetStageData(m_strStageID);
			form.AddField("MapStageId", stageData.MapID);
			HttpClient.Instance.Request("maze.php?do=Show", form, new HttpClient.OnResponse(OnGetMazeData));//受到消息--OnGetMazeData
		}
	}

    /// <summary>
    /// A positive OneKeyCash asks for confirmation and shows that cost; zero or less runs at once
    /// by passing 1, as if confirmed.
    /// </summary>
    void OnWholeTower()
    {
        if (OneKeyCash > 0)
        {
            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(GameObject layer)
            {
                Agree_Cancel_Buy_MsgBox msg = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
                msg.SetCallback(new MessageBox.MessageBoxCallback(okOnWholeTower));                
                string[] param = new string[1];
                param[0] = OneKeyCash.ToString();
                msg.Init("一键刷塔", param);
            });
        }
        else
        {
            okOnWholeTower(1);
        }
    }

    /// <summary>
    /// Only a result of 1 sends the request; the reply is handled by OnWholeTowerBack.
    /// </summary>
    void okOnWholeTower(int ret)
    {
        if (ret == 1)
        {
            UISystem.Instance.ShowLoading(gameObject);

            WWWForm form = new WWWForm();  
            form.AddField("MapStageId", m_pobjMapUI.SelectMapID);           
            HttpClient.Instance.Request(Url.VIP_WHOLETOWER, form, new HttpClient.OnResponse(OnWholeTowerBack));
        }
    }

    /// <summary>
    /// On success, applies the reply's user values locally and then calls RequestUserInfo so the
    /// server sends a full user update.
    /// </summary>
    void OnWholeTowerBack(Response ret)//返回数据
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            DebugLog.Log(ret.ToJson());

            // Subtracts the OneKeyCash from the last status reply, not a value from this reply.
            UserData.Instance.Info.Cash = UserData.Instance.Info.Cash - OneKeyCash;//减去Cash
            UserData.Instance.Info.Exp = int.Parse(ret.Data["User"]["Exp"].ToString());//经验变化
            UserData.Instance.Info.PrevExp = int.Parse(ret.Data["User"]["PrevExp"].ToString());
            // A NextExp of MAX is stored as -1; any other value is parsed as a number.
            if (ret.Data["User"]["NextExp"].ToString() == "MAX")
                UserData.Instance.Info.NextExp = -1;
            else
                UserData.Instance.Info.NextExp = int.Parse(ret.Data["User"]["NextExp"].ToString());
            UserData.Instance.Info.Energy = int.Parse(ret.Data["User"]["Energy"].ToString());
            UserData.Instance.RequestUserInfo();


            ArrayList cards = new ArrayList();//卡牌
            ArrayList cardChips = new ArrayList();//碎片
            int exp = 0;
            int coin = 0;
            CardInfo eliteCard = null;
            // Walks each entry in ExtData and sums its Exp and Coins awards. A cleared entry also
            // adds its CardId and its clear coins, SecondDrop cards are appended, and any CardChip
            // is recorded as Id*Num.
            for (int i = 0; i < ret.Data["ExtData"].Count; i++)//获取每一层的数据
            {
                JsonData extData = ret.Data["ExtData"][i];

                //获取经验
                exp += int.Parse(extData["Award"]["Exp"].ToString());

                //获取金币
                coin += int.Parse(extData["Award"]["Coins"].ToString());
                if (int.Parse(extData["Clear"]["IsClear"].ToString()) == 1)
                {
                    cards.Add(extData["Clear"]["CardId"].ToString());
                    CardInfo eliteCheck = CardDataBase.Instance.GetCardForID(extData["Clear"]["CardId"].ToString());
                    // eliteCard keeps the last card of 5 stars or more seen in order, across clear
                    // cards and second drops, so later matches replace earlier ones.
                    if (eliteCheck != null && eliteCheck.Star >= 5)
                    {
                        eliteCard = eliteCheck;
                    }
                    coin += int.Parse(extData["Clear"]["Coins"].ToString());
                }

                for (int j = 0; j < extData["Award"]["SecondDrop"].Count; j++)
                {
                    string c = extData["Award"]["SecondDrop"][j].ToString();
                    CardInfo eliteCheck = CardDataBase.Instance.GetCardForID(c);
                    if (eliteCheck != null && eliteCheck.Star >= 5)
                    {
                        eliteCard = eliteCheck;
                    }
                    cards.Add(c);
                }
                // Entries without a CardChip key add nothing; e.g. Id 12 with Num 3 gives 12*3.
                if (extData["Award"].Contains("CardChip"))
                {
                    cardChips.Add(extData["Award"]["CardChip"]["Id"] + "*" + extData["Award"]["CardChip"]["Num"]);
                }
            }

            // Coins and exp go out as one bonus entry, e.g. 300 coins and 40 exp give
            // CoinsExp_300_40.
            string coinsExp = "CoinsExp_" + coin + "_" + exp;
            BonusShow.AddBonus(coinsExp);

            //获取卡牌
            string tempAll = string.Empty;
            // Card ids are joined with * in batches of up to six per MostCards_ entry, and the
            // last batch is sent at the last index; e.g. 8 cards give one entry of six ids and one
            // of two.
            for (int i = 0; i < cards.Count; i++)
            {
                if (i % 6 <= 5)
                {
                    if (i % 6 == 5 || i == (cards.Count - 1))
                    {
                        tempAll += cards[i];
                        tempAll = "MostCards_" + tempAll;
                        DebugLog.Log(tempAll);
                        BonusShow.AddBonus(tempAll);
                        tempAll = string.Empty;
                    }
                    else
                    {
                        tempAll += (cards[i] + "*");
                    }
                }
            }

            //获取碎片
            tempAll = string.Empty;
            // Chips use the same batches of six but are joined with _, since each chip string
            // already contains *, e.g. 12*3 and 7*1 give MostCardChips_12*3_7*1.
            for (int i = 0; i < cardChips.Count; i++)
            {
                if (i % 6 <= 5)
                {
                    if (i % 6 == 5 || i == (cardChips.Count - 1))
                    {
                        tempAll += cardChips[i];
                        tempAll = "MostCardChips_" + tempAll;
                        DebugLog.Log(tempAll);
                        BonusShow.AddBonus(tempAll);
                        tempAll = string.Empty;
                    }
                    else
                    {
                        tempAll += (cardChips[i] + "_");
                    }
                }
            }

            // Coins are added only locally here; exp, energy and the exp bounds were set from the
            // reply's User block.
            UserData.Instance.Info.Coins += coin;

            // The callback runs after the bonus display; if an elite card was found and showAD is
            // 0 or 2, a share message box opens on the high message layer with the card's star,
            // its name and the user's invite code.
            BonusShow.Show(delegate(int res)
            {
                //Ranger PRの表示。
                if (eliteCard != null)
                {
                    if (UserData.Instance.Info.showAD == 0 || UserData.Instance.Info.showAD == 2)
                    {
                        UISystem.Instance.CreateMessageBox("CommonWindows/SoftBlogMsgBox", UISystem.Layer.Layer_MessageBox_High, delegate(GameObject layer)
                        {
                            SoftBlogMsgBox msg = layer.GetComponent<SoftBlogMsgBox>();
                            layer.AddComponent<TwitterShare>();
                            TwitterShare.m_instant.m_ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
                            TwitterShare.m_instant.m_ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
                            string[] names = new string[3];
                            names[0] = eliteCard.Star.ToString();
                            names[1] = eliteCard.CardName;
                            names[2] = UserData.Instance.Info.InviteCode;
                            msg.Init("Push_facebook2_arc", names, "M");
                        });
                    }
                }
            });


            // Runs right after the bonus display is queued and shows no loading overlay;
            // OnGetMazeData then updates the floor label, the hint and the buttons.
            RefreshMaze();//刷新页面
        }
    }

    /// <summary>
    /// Asks for the maze status again for the current stage; the reply goes through OnGetMazeData
    /// like the other status requests.
    /// </summary>
    void RefreshMaze()
    {
        WWWForm form = new WWWForm();
        MapDataBase.StageData stageData = MapDataBase.Instance.GetStageData(m_strStageID);
        form.AddField("MapStageId", stageData.MapID);
        HttpClient.Instance.Request("maze.php?do=Show", form, new HttpClient.OnResponse(OnGetMazeData));
    }
}
