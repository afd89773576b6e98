/*
 * Detail layer for the thief chosen in the list, read from SpriteWarModel.CurrentId and
 * CurrentData. OnLoad shows the remaining tries plus the thief's level and HP. OnFight opens the
 * battle layer, and OnBattleResult lowers the local try count, broadcasts refreshes to the other
 * layers, adds up the bonus for BonusShow and may open a share box for a high-star card. OnAdd,
 * OnBuyEnergy and OnAckBuyNum buy more tries and broadcast OnRefreshTimes so every open layer
 * updates its count.
 */
using UnityEngine;

public class SpriteWarThieve : MonoBehaviour {

	public UILabel m_Times;

	public UILabel m_Battle;
	
	public UILabel m_Level;
	
	public UISprite m_Sprite_Exp;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnReturn()
	{
		UISystem.Instance.Backward( gameObject );
	}

	void OnFight()
	{
		// The battle layer is created through a callback, and OnBattleResult is passed on to
		// report the outcome.
		UISystem.Instance.CreateLayer( "Battle/BattleGround", delegate (GameObject layer) {
			BattleGround bg = layer.GetComponent< BattleGround >();
			bg.StartSpriteWarThieveBattle( SpriteWarModel.Instance.CurrentId.ToString(),new BattleGround.BattleCallback(OnBattleResult) );
		});
	}

	void OnBattleResult(bool bWin, LitJson.JsonData result)
	{
		// A null result skips all of this, so no try is used up locally.
		if (result != null) { 
			DebugLog.Log (result.ToJson());
			SpriteWarModel.Instance.SpriteWarTimes--;
			UISystem.Instance.BroadcastMessage ("OnRefreshTimes");

			// This makes the list layer fetch the thieves again, which in turn refreshes
			// CurrentData and this layer's HP display.
			UISystem.Instance.BroadcastMessage ("OnSpriteWarGetThieves");

            // The layer is left only on a win; the bonus below is shown in both cases.
            if(bWin)
                OnReturn ();

            CardInfo eliteCard = null;
            string numCoins = "0";
            string numExp = "0"; 
            int numTicket = 0;
            int numDMCash = 0;

            // Bonus entries are "Kind_amount" strings. Coins and Exp keep the last value seen,
            // while Cash and Ticket are summed; e.g. ["Cash_5","Cash_10","Coins_200"] gives
            // numDMCash 15 and numCoins "200".
            for (int i = 0; i < result ["Bonus"].Count; i++) {
                string itemStr = result ["Bonus"] [i].ToString ();
                if (itemStr.StartsWith ("Coins")) {
                    numCoins = itemStr.Split('_')[1];
                } else if (itemStr.StartsWith ("Exp")) {
                    numExp = itemStr.Split('_')[1];
                } else if (itemStr.StartsWith ("Cash")) {
                    numDMCash += int.Parse(itemStr.Split('_')[1]);
                } else if (itemStr.StartsWith ("Ticket")) {
                    numTicket += int.Parse (itemStr.Split('_') [1]);
                }
            }

            if (numTicket > 0) {
                BonusShow.AddBonus("Ticket_" + numTicket.ToString());
            }

            if (numDMCash > 0) {
                BonusShow.AddBonus("Cash_" + numDMCash.ToString());
            }

            // Coins and Exp are shown together as one entry, e.g. "CoinsExp_200_0". Only the coins
            // are added to the local user info.
            if (int.Parse (numCoins) > 0 || int.Parse(numExp) > 0) {
                UserData.Instance.Info.Coins += int.Parse (numCoins);
                string bonusStr = "CoinsExp_" + numCoins + "_" + numExp;
                BonusShow.AddBonus (bonusStr);
            }

            // Second pass adds every other entry: Coins, Exp, Cash and Ticket were already added
            // as totals.
            for (int i = 0; i < result ["Bonus"].Count; i++) {
                string itemStr = result ["Bonus"] [i].ToString ();
                if (itemStr.StartsWith ("Coins") || itemStr.StartsWith ("Exp") || itemStr.StartsWith ("Cash") || itemStr.StartsWith ("Ticket"))
                    continue;
                // "CardChip" entries also start with "Card", so they are excluded here; of the
                // whole cards with Star 5 or more, the last one is kept for the share box.
                if (itemStr.StartsWith ("Card") && !itemStr.StartsWith ("CardChip")) {
                        string Id = itemStr.Split('_')[1];
						CardInfo ci = Singleton<CardDataBase>.Instance.GetCardForID (Id);
						if (null != ci) {
								if (ci.Star >= 5) {
										eliteCard = ci;
								}
						}
            }
                BonusShow.AddBonus (itemStr);
            }
			// User info is requested again from the server after the local coin change.
			UserData.Instance.RequestUserInfo ();
			// After the bonus display closes, the share box opens only for an elite card and when
			// showAD is 0 or 2, filled with the star count, the card name and the invite code.
			BonusShow.Show(delegate(int res)
			            { 
							if (eliteCard != null) {
								if (UserData.Instance.Info.showAD == 0 || 
								    UserData.Instance.Info.showAD == 2) {
									UISystem.Instance.CreateMessageBox("CommonWindows/SoftBlogMsgBox", UISystem.Layer.Layer_MessageBox_High,
											delegate (GameObject layer) {
												   SoftBlogMsgBox msgbox = layer.GetComponent<SoftBlogMsgBox>();
												   layer.AddComponent<TwitterShare>();
 												   TwitterShare.m_instant.m_ConsumerKey = "YOUR_TWITTER_CONSUMER_KEY";
	 								   			   TwitterShare.m_instant.m_ConsumerSecret = "YOUR_TWITTER_CONSUMER_SECRET";
												   msgbox.Init("Push_facebook2_arc", 
								                   new string[] { eliteCard.Star.ToString(), 
																   eliteCard.CardName, 
																   UserData.Instance.Info.InviteCode }, "M");
											}
												);																  }
							}
						} );
		}
	}

	void OnLoad (UISystem.LoadOperation op)
	{
			OnRefreshTimes();
			SpriteWarThieveInfo();

	}
	
	void SpriteWarThieveInfo()
	{
		// Unity's overloaded comparison makes this false once the component has been destroyed, so
		// a late broadcast does not touch the labels.
		if( this != null )
		{
			m_Level.text = "Lv."+SpriteWarModel.Instance.CurrentData["level"].ToString();
			
			m_Battle.text = SpriteWarModel.Instance.CurrentData["currHp"].ToString()+"/"+SpriteWarModel.Instance.CurrentData["maxHp"].ToString();

			// The bar shows the HP ratio, e.g. currHp 30 and maxHp 120 give a fill of 0.25.
			m_Sprite_Exp.fillAmount = float.Parse(SpriteWarModel.Instance.CurrentData["currHp"].ToString())/float.Parse(SpriteWarModel.Instance.CurrentData["maxHp"].ToString());
		}
	}

	void OnAdd()
	{

		// When CanBuy is 1 a purchase is offered at the BuyCrash price; any other value shows the
		// no-more-tries box.
		if (SpriteWarModel.Instance.CanBuy == 1) {
						UISystem.Instance.CreateMessageBox ( "CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(GameObject layer) {
								Agree_Cancel_Buy_MsgBox msg = layer.GetComponent<Agree_Cancel_Buy_MsgBox> ();
								msg.Init ( "SpriteWarBuyTimesInfo", new string[]{ SpriteWarModel.Instance.BuyCrash.ToString () }); 
								msg.SetCallback (new MessageBox.MessageBoxCallback (OnBuyEnergy));
						});
				} else {
						UISystem.Instance.CreateMessageBox ( "CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
								Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox> ();
								msg.Init ("SpriteWarBuyNoTimes", "dialog_sclose");
						});
				}
	}
	
	void OnBuyEnergy( int ret )
	{
		// A request is sent only when the callback value is 1, and the loading display stays until
		// OnAckBuyNum.
		if (ret == 1) {
			WWWForm paramForm1 = new WWWForm ();
			paramForm1.AddField ("isNew", 1);
			HttpClient.Instance.Request (Url.SPRITEWAR_BUYNUM, paramForm1, OnAckBuyNum);	
			UISystem.Instance.ShowLoading(gameObject);
		}	
	}
	
	void OnAckBuyNum( Response res )
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if (res.Success) {
			// Cash is lowered by the old price before BuyCrash is overwritten with the next price
			// from the server, so these two lines must stay in this order.
			UserData.Instance.Info.Cash = UserData.Instance.Info.Cash - SpriteWarModel.Instance.BuyCrash;
			SpriteWarModel.Instance.SpriteWarTimes = int.Parse( res.Data ["surplusNum"].ToString ());
			SpriteWarModel.Instance.BuyCrash = int.Parse( res.Data ["buyNumPrice"].ToString ());
			SpriteWarModel.Instance.CanBuy = int.Parse( res.Data ["canBuyNum"].ToString ());
			
			UISystem.Instance.BroadcastMessage ("OnRefreshTimes");	
		}
	}

	public void OnRefreshTimes()
	{
		m_Times.text = SpriteWarModel.Instance.SpriteWarTimes.ToString();
	}
}
