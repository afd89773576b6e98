/*
 * Keeps the shared state of card editing in one lazily created instance and runs two server flows.
 * Before a card is equipped, getFindCardNum asks the findNum callback how many copies the deck
 * would hold. It compares that count with the card's MaxInDeck and then either calls the
 * cardLoopSelectedCard callback or shows a limit message. The achievement flow is a chain of two
 * requests: GetAchievement stores the achievement definitions in achimentData, then requests the
 * user's progress. OnAckGetUserAchievementBack matches the two lists by id and reports finished
 * achievements to the Social platform.
 */
using LitJson;
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

public class EditCardModel{
	
	/// <summary>
	/// Callback that finishes equipping the card; it is invoked only after the deck-limit check
	/// allows the card.
	/// </summary>
	public delegate void selectedCardElementInfo();
	public delegate int findCardNum(string id);
	
	public string currentEquipId;
	
	public string currentEquipCardId;
	
	public bool currentEquipStauts;

	public selectedCardElementInfo cardLoopSelectedCard;

	public findCardNum findNum;
	
	public string CurrentEditCardGroupId;
	
	public bool exitEditCardRune;
	
	public bool equipCard = true;
	
	private JsonData[] achimentData;
	///////////////////////////////////////////////////单例模式
	private static EditCardModel s_Instance = null;
	public static EditCardModel Instance {
		get {
			if(s_Instance == null){
				s_Instance = new EditCardModel();
			}
			return s_Instance;
		}
	}
	////////////////////////////////////////
	
	public void setCardloopBack(selectedCardElementInfo cb){
		
		cardLoopSelectedCard = cb;
		
	}
	
	/// <summary>
	/// Needs setCardloopBack to have been called first, because the stored delegate is invoked
	/// without a null check.
	/// </summary>
	public void getCardloopBack(){
		
		cardLoopSelectedCard();
	}
	
	public void setFindCardNum(findCardNum cb){
	
		findNum = cb;
	}
	//判断数量是否允许 
	
	public void getFindCardNum(){
		
		// Reset on every call, so only an over-limit result leaves equipCard false for callers to
		// read afterwards.
		equipCard = true;
		
		// Without a counting callback no limit can be checked, so the card is accepted directly.
		if (findNum == null){
			
			getCardloopBack();
			
			return;
		}
		
		int loop_num = findNum (currentEquipCardId);
		
		CardInfo ret = Singleton<CardDataBase>.Instance.GetCardForID(currentEquipCardId);
		
		// A MaxInDeck of 0 means the card has no limit.
		if (int.Parse(ret.MaxInDeck) == 0){
			
			getCardloopBack();
			
			return;
		}
		
		// For example, with MaxInDeck "3", a count of 3 is accepted and a count of 4 shows the
		// message filled with the card name and "3".
		if(loop_num <= int.Parse(ret.MaxInDeck)){
				
			getCardloopBack();
			
		}else{
			
			equipCard = false;
			
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.Init("limitCardTips", "dialog_sclose");
					
				string[] paramA = { ret.CardName, ret.MaxInDeck };
				
				msgBox.setFormatInfo(paramA);
			 });
		}

	}
	
	public void GetAchievement(){
		
		WWWForm param = new WWWForm ();

		param.AddField ("PageNum",1);
		
		param.AddField ("achievementType",1);

		HttpClient.Instance.Request ("achievement.php?do=GetAchievement", param, OnAckGetAchievement);
	}
	
	public void GetUserAchievement(){
		
		GetAchievement ();
	}
	
	
	private void OnAckGetAchievement(Response res){
		
		Debug.Log("OnAckGetAchievement");
		
		if (res.Success) {
			
			Debug.Log("Amazon________" + res.Data.ToJson ());
				
			// Definitions are copied into achimentData before the second request is sent, so
			// OnAckGetUserAchievementBack has them to match against.
			achimentData = new JsonData [res.Data ["Achievement"].Count];
			
			for (int i = 0; i < res.Data ["Achievement"].Count; i ++) {
				
				achimentData [i] = res.Data ["Achievement"] [i];
			}
			
			WWWForm param = new WWWForm ();
		
			param.AddField ("PageNum",1);
		
			param.AddField ("achievementType",1);
		
			HttpClient.Instance.Request ("achievement.php?do=GetUserAchievement", param, OnAckGetUserAchievementBack);
		}

	}
	
	private void OnAckGetUserAchievementBack(Response res){
		
		Debug.Log("OnAckGetUserAchievementBack");
		
		if (res.Success) {
			
			Debug.Log(res.Data.ToJson ());
			
			for(int i= 0; i < achimentData.Length; i ++){
				
				for(int j = 0; j < res.Data ["Achievement"].Count; j ++){
					
					// Only entries with a non-empty id of at most 31 are considered, because the
					// id minus one indexes GameMenu.m_listAch.
					if(res.Data ["Achievement"] [j] ["AchievementId"].ToString() != string.Empty && int.Parse(res.Data ["Achievement"] [j] ["AchievementId"].ToString()) <= 31){
						
						if(int.Parse(achimentData[i] ["AchievementId"].ToString()) == int.Parse(res.Data ["Achievement"] [j] ["AchievementId"].ToString())){
				
							// An achievement counts as done once the user's Num reaches the
							// definition's Amount; for example, Amount 10 with Num 12 reports id
							// 12's entry m_listAch[11]... at 100 percent.
							if(int.Parse(achimentData[i]["Amount"].ToString()) <= int.Parse(res.Data ["Achievement"] [j] ["Num"].ToString())){
					
								Debug.Log(int.Parse(res.Data ["Achievement"] [j] ["AchievementId"].ToString()) + "-----Num--" + int.Parse(res.Data ["Achievement"] [j] ["Num"].ToString()));
							
								if (!Social.localUser.authenticated){
									
									Debug.Log("909090");
								}else{
									
									Social.ReportProgress (GameMenu.m_listAch[int.Parse(res.Data ["Achievement"] [j] ["AchievementId"].ToString()) - 1], 100.0f, (bool success) => {
							// handle success or failure
										
										if (success) {
											Debug.Log("Revealing/Unlocking an Achievement");
										}else{
											Debug.Log("Achievement is not Unlock!!!!!!!!!!!!!!!!!");
										}
								
									});
							
								}
							
							}
					
						}
					
					}
				}
			
			}

		}
	}
}
