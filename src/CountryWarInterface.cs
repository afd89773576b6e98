/*
 * Runs the country war map screen. It polls the server for map state on a repeating timer and
 * redraws map points, resources, personal stats and buff timers from CountryData.Instance.Info.
 * Chat pushes patch that data and redraw one section at a time. OnLoad resets state and shows a
 * loading indicator, and Start begins polling. The first countryWarMapUpdate call starts the
 * once-a-second countdown coroutines and closes the indicator. Battle requests are retried after
 * 17-second waits, and the ifBattle and Over flags decide whether the screen reopens after a
 * battle or closes with the final war status.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class CountryWarInterface : MonoBehaviour
{
	
	/// <summary>
	/// Stays true until the first countryWarMapUpdate has done its one-time setup. The chat
	/// handlers check it so that pushed data is ignored before the first full redraw.
	/// </summary>
	bool isfirstload=true;
	int times=1;
	private WarPoint[] warPointList;
	/// <summary>
	/// Map offsets indexed by force_id. countryWarMapUpdate moves MapPos to the entry for the
	/// player's force, so the array needs an entry for every force_id the server can send.
	/// </summary>
	public Vector3[] CountryBorth;
	public GameObject WarInfoGroup;
	public StringIDLabel warinflab;
	public UILabel maohao;
	public UILabel[] bufflab;
	public GameObject[] buffButton;
	public UILabel m_pobjHuoPoint;
	public UILabel m_pobjSenPoint;
	public UILabel m_pobjBingPoint;
	public UILabel m_pobjZhaoPoint;
	public UILabel m_pobjCashPoint;
	public UILabel m_pobjGiftPoint;
	public UILabel m_pobjCDTime;
	public UILabel m_pobjKillPoint;
	public UILabel m_pobjDeathPoint;
	public UILabel m_pobjRongyuPoint;
	public UILabel m_pobjName;
	public UISprite m_pobjForce;
	public UITexture m_pobjhead;
	public UIButton m_backBtn;
	public UIButton m_helpBtn;
	public Transform hearts;
	public Transform lefttimegroup;
	public Transform MapPos;
	
	public UIAnchor honerAnchor;
	public UILabel endlefttimelab;
	/// <summary>
	/// Polling interval in seconds for UpdateMap; OnLoad sets it to 15 and Start reads it.
	/// </summary>
	private float updaterandomtime;
	
	public UITweener bartween;
	public UITweener menutween;
	public GameObject[] Buffplane;
	
	public ChatUI chatuiscript;
	/// <summary>
	/// Localized prefix put in front of the formatted remaining war time by UpdateWarLeftTime.
	/// </summary>
	string tempendteimstr;
	/// <summary>
	/// Seconds of war left. It is reset to Info.surplustime on every countryWarMapUpdate and
	/// decremented once a second by UpdateWarLeftTime.
	/// </summary>
	int currwarlefttime;
	/// <summary>
	/// Resets per-visit state before the screen is used. leftscened starts at the 9999 sentinel
	/// that Counttime treats as no cooldown running. The loading indicator shown here is closed by
	/// the OnLoadOK call at the end of countryWarMapUpdate.
	/// </summary>
	private void OnLoad(UISystem.LoadOperation op)
	{
		isfirstload=true;
		updaterandomtime = 15f;
		leftscenedbuff = new int[4];
		leftscened=9999;
		upordown=true;
		// Every WarPoint in the scene. countryWarMapUpdate indexes the first 33 entries, so at
		// least 33 must exist.
		warPointList=FindObjectsOfType(typeof(WarPoint)) as WarPoint[];
		UISystem.Instance.ShowLoading(gameObject);
		CountryData.Instance.is_going=false;
		op.bInLoading = true;
	}
	
	/// <summary>
	/// 类似actionscript中的定时器
	/// 启动执行
	/// </summary>
	void Start () {
		// Requests the map at once and then every updaterandomtime seconds, using the value OnLoad
		// set. CancelInvoke("UpdateMap") in the exit paths stops this polling.
		InvokeRepeating("UpdateMap", 0, updaterandomtime);
	}
	
	/// <summary>
	/// Changes the bottom label only while it shows the key that countryWarMapUpdate assigns when
	/// fight_status is 1 and is_going is set, and only while it is visible. The new key is then
	/// formatted with the name of the point at current_id, if that id is positive.
	/// </summary>
	public void UpdateBottomTip(string stringid){
		if(warinflab.stringID=="您正在入驻"&&warinflab.gameObject.activeSelf){
			warinflab.stringID=stringid;
			string[] temp=new string[1];
			if(CountryData.Instance.Info.current_id>0){
				tempstring=CountryData.Instance.Info.current_id.ToString();
				temp[0]=CountryData.Instance.Info.map[tempstring]["point_name"].ToString();
				warinflab.Format(temp);
			}
		}
	}

	string tempstring;
	int _status;
	#region 国战
	/// <summary>
	/// Status 1 starts the attack retry sequence; any other value starts the defence wait. _status
	/// is kept because loadCountryWarBattleData uses it to decide whether to restart the defence
	/// wait.
	/// </summary>
	private void FightRequestWait (int status)
	{
		_status=status;
		if (status == 1) {
			StartCoroutine ("RegquestBattle");
		} else {
			StartCoroutine ("RegquestDefineBattle");
		}		
	}
	
	/// <summary>
	/// Waits 17 seconds, then tries to load the battle. Because loadCountryWarBattleData restarts
	/// this coroutine when _status is not 1, defence attempts repeat every 17 seconds until
	/// StopFightRequestWait stops them.
	/// </summary>
	IEnumerator RegquestDefineBattle ()
	{
		yield return new WaitForSeconds (17.0f);		
		loadCountryWarBattleData();
	}
	
	/// <summary>
	/// Makes three battle load attempts 17 seconds apart. If after another 5 seconds (56 seconds in
	/// all) it has not been stopped, it shows the fight error box and hides the war info group.
	/// </summary>
	IEnumerator RegquestBattle ()
	{
		yield return new WaitForSeconds (17.0f);
		
		
		
		loadCountryWarBattleData();
		yield return new WaitForSeconds (17.0f);
		
		
		loadCountryWarBattleData();
		
		yield return new WaitForSeconds (17.0f);
		
		
		loadCountryWarBattleData();
		yield return new WaitForSeconds (5.0f);
		UISystem.Instance.CreateMessageBox ("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
			Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox> ();
			script.Init ("countryWarFightError", "dialog_sclose");
		});
		WarInfoGroup.SetActive (false);
	}
	#endregion

	
	/// <summary>
	/// True while a BattleGround layer created by loadCountryWarBattleData is running; it blocks a
	/// second layer and tells loadForceFightOver to defer closing.
	/// </summary>
	private bool ifBattle = false;
	/// <summary>
	/// Set once when the server reports the war is over; after that, OnBattleResult and
	/// OnBackButton close the screen instead of resuming.
	/// </summary>
	private bool Over = false;
	/// <summary>
	/// Set by UpdateWarLeftTime when the local countdown reaches zero or below, letting the back
	/// button leave without a quit request.
	/// </summary>
	private bool OverLocal = false;
	
	/// <summary>
	/// Cycles the label through one, two and three dots, one step per second, then starts again
	/// from one dot.
	/// </summary>
	IEnumerator MaohaoAnimation ()
	{
		int count = 0;
		string str = string.Empty;
		while (true) {
			if (count == 3) {
				count = 0;
				str = string.Empty;
			}
			str += ".";
			count++;
			maohao.text=str;
			yield return new WaitForSeconds (1.0f);
			
		}
	}
	
	/// <summary>
	/// Per-second tick for the four buff slots. A positive count disables the slot button,
	/// decrements, and shows mm:ss. For example, 90 becomes 89 and shows 01:29. At zero the button
	/// is re-enabled and shows the buff name, then the count drops to -1 so this runs once. If Info
	/// is still null, the count stays at zero and this is retried next tick. Negative counts are
	/// left alone.
	/// </summary>
	IEnumerator Countbufftime(){
		while (true) {
			for(int i=0;i<4;i++){
				if(leftscenedbuff[i]>0){
					buffButton[i].GetComponent<UIButtonMessage>().enabled=false;
					leftscenedbuff[i]--;
					TimeSpan timer = new TimeSpan(0, 0, leftscenedbuff[i]);
					bufflab[i].text = timer.Minutes.ToString("00") + ":" + timer.Seconds.ToString("00");
				}else if(leftscenedbuff[i]==0){
					if(CountryData.Instance.Info!=null){
						buffButton[i].GetComponent<UIButtonMessage>().enabled=true;
						bufflab[i].text=CountryData.Instance.Info.m_buffVoArray[i].Name;
						leftscenedbuff[i]--;
					}
				}
			}
			yield return new WaitForSeconds(1*Time.timeScale);
		}
	}
	
	/// <summary>
	/// Per-second tick for the revive cooldown in leftscened. The 9999 sentinel is held without
	/// counting. Other positive values count down and show mm:ss in place of the hearts, so 125
	/// shows 02:04. Zero refreshes the hearts once and drops to -1. Negative values keep the hearts
	/// visible.
	/// </summary>
	IEnumerator Counttime ()
	{
		yield return new WaitForSeconds (1.0f);
		UILabel timelabel = m_pobjCDTime.GetComponent<UILabel>();
		while (true) {
			if(leftscened>0){
				
				if(leftscened!=9999){
					leftscened--;
					TimeSpan timer = new TimeSpan(0, 0, leftscened);
					timelabel.text=timer.Minutes.ToString("00") + ":" + timer.Seconds.ToString("00");
					lefttimegroup.gameObject.SetActive(true);
					hearts.gameObject.SetActive(false);
				}
				
			}else if(leftscened==0){
				UpdatLife();
				leftscened--;
			}else if(leftscened<0){
				lefttimegroup.gameObject.SetActive(false);
				hearts.gameObject.SetActive(true);
			}
			yield return new WaitForSeconds (1.0f);
			
		}
	}
	
	/// <summary>
	/// Shows one heart child per remaining life and hides the rest, for the first three children of
	/// hearts. With left_life 1, child 0 is shown and children 1 and 2 are hidden.
	/// </summary>
	public void UpdatLife(){
		if(CountryData.Instance.Info==null){
			return;
		}
		int left=CountryData.Instance.Info.left_life;
		for(int i=0;i<3;i++){
			
			if(i<left){
				hearts.GetChild(i).gameObject.SetActive(true);
			}else{
				hearts.GetChild(i).gameObject.SetActive(false);
			}
			
		}
	}
	
	
	/// <summary>
	/// 定时刷新地图
	/// </summary>
	void UpdateMap()
	{
		// The request result is not used here, and the hearts are refreshed from whatever Info
		// currently holds.
		CountryData.Instance.RequestGoCountryWar ();
		UpdatLife();
		
	}
	
	/// <summary>
	/// Plays both tweens in the direction given by upordown, then flips it so the next call
	/// reverses them. OnLoad starts it at true.
	/// </summary>
	private void listDownUp(){
		
		if(upordown){
			bartween.Play(upordown);
			menutween.Play(upordown);
			upordown = false;
		}else{
			bartween.Play(upordown);
			menutween.Play(upordown);
			upordown = true;
		}
	}
	
	/// <summary>
	/// Runs once a second after the first map update when surplustime was not negative. OverLocal
	/// follows the count before it is decremented, so a value of 0 marks the war as over.
	/// </summary>
	void UpdateWarLeftTime(){
		endlefttimelab.text=tempendteimstr+Common.SecondToStrTime(currwarlefttime);
		if(currwarlefttime<=0){
			OverLocal=true;
		}else{
			OverLocal=false;
		}
		currwarlefttime--;
	}
	
	
	
	private int leftscened;
	private int[] leftscenedbuff;
	private bool upordown;
	/// <summary>
	/// Redraws the screen from CountryData.Instance.Info, which must be non-null. updataMapAct
	/// selects the section: 0 redraws everything, 1 resources and cooldown, 2 map points, 3 stats
	/// and force, 4 buff timers. The first call also runs the one-time setup.
	/// </summary>
	public void countryWarMapUpdate(int updataMapAct = 0)
	{
		if(isfirstload){
			
			// The first call starts the three countdown coroutines. OnBattleResult starts them
			// again after a battle, because deactivating the GameObject stops running coroutines.
			StartCoroutine ("Counttime");
	
			StartCoroutine ("MaohaoAnimation");
			StartCoroutine ("Countbufftime");
			chatuiscript.IniChatForce();
			ChatCenter.Instance.EnterChannel2();
			// Avatar "0" loads a head chosen by the player's sex through the two-argument path
			// overload.
			if(UserData.Instance.Info.Avatar.ToString()!="0"){
				ResourceSystem.Load(Common.GetCardHeadPath(UserData.Instance.Info.Avatar), (UnityEngine.Object asset) => {
					m_pobjhead.mainTexture=asset as Texture;
				});
			}else{
				ResourceSystem.Load (Common.GetCardHeadPath (UserData.Instance.Info.Avatar, UserData.Instance.Info.Sex.ToString ()), (UnityEngine.Object asset) => {
   					m_pobjhead.mainTexture=asset as Texture;
				});	
			}
			endlefttimelab.gameObject.SetActive(false);
			// A negative surplustime hides the end-time label and moves the honor anchor down from
			// y 0.14 to -0.04. Otherwise the label is shown and the per-second countdown starts.
			if(CountryData.Instance.Info.surplustime<0){
				honerAnchor.relativeOffset= new Vector3(0.42f, -0.04f);
				endlefttimelab.gameObject.SetActive(false);
			}else{
				honerAnchor.relativeOffset= new Vector3(0.42f, 0.14f);
				endlefttimelab.gameObject.SetActive(true);
				tempendteimstr=Singleton<LanguageSystem>.Instance.IDTable.GetUIString("CountryWarLeftTime");
				InvokeRepeating("UpdateWarLeftTime", 0, 1);
			}
			isfirstload=false;
		}
		
		// Every call, whatever the mode, resyncs the local war countdown to the server value.
		currwarlefttime=CountryData.Instance.Info.surplustime;
		
		if (updataMapAct == 2 || updataMapAct == 0) {
			for (int i = 0; i < 33; ++i) {
				
				WarPoint p = warPointList [i];
				p.showInfo (p.name);
			}
		}
		
		if(updataMapAct == 1 || updataMapAct == 0){
			// The null check covers only the first label; the remaining labels are assumed to be
			// assigned too.
			UILabel objlabel = m_pobjBingPoint.GetComponent<UILabel>();
			if (objlabel != null)
			{
				// Resource keys "1" to "4" fill the Bing, Sen, Zhao and Huo labels in that order.
				objlabel.text = CountryData.Instance.Info.resource["1"].ToString();
				objlabel = m_pobjSenPoint.GetComponent<UILabel>();
				objlabel.text = CountryData.Instance.Info.resource["2"].ToString();
				objlabel = m_pobjZhaoPoint.GetComponent<UILabel>();
				objlabel.text = CountryData.Instance.Info.resource["3"].ToString();
				objlabel = m_pobjHuoPoint.GetComponent<UILabel>();
				objlabel.text = CountryData.Instance.Info.resource["4"].ToString();
				objlabel = m_pobjCashPoint.GetComponent<UILabel>();
				objlabel.text = UserData.Instance.Info.Cash.ToString();
				objlabel = m_pobjGiftPoint.GetComponent<UILabel>();
				objlabel.text = CountryData.Instance.Info.wealth.ToString();
				objlabel = m_pobjCDTime.GetComponent<UILabel>();
				// Restarting the cooldown from the server value replaces any local count,
				// including the 9999 sentinel. A cd_time of 0 makes Counttime refresh the hearts
				// on its next tick.
				leftscened=int.Parse(CountryData.Instance.Info.cd_time.ToString());
			}
		}
		
		if(updataMapAct == 4 || updataMapAct == 0){
			for(int i=0;i<4;i++){
				// my_buff_info must hold at least four entries; each is a remaining buff time in
				// seconds that Countbufftime counts down.
				JsonData temp=CountryData.Instance.Info.my_buff_info;
				leftscenedbuff[i]=int.Parse(temp[i].ToString());
			}
		}
		
		if(updataMapAct == 3 || updataMapAct == 0){
			UILabel klabel = m_pobjKillPoint.GetComponent<UILabel>();
			if (klabel != null)
			{
				klabel.text = CountryData.Instance.Info.battle_win.ToString();
				klabel = m_pobjDeathPoint.GetComponent<UILabel>();
				klabel.text = CountryData.Instance.Info.battle_dead.ToString();
				klabel = m_pobjRongyuPoint.GetComponent<UILabel>();
				klabel.text = CountryData.Instance.Info.medal.ToString();
				klabel = m_pobjName.GetComponent<UILabel>();
				klabel.text = UserData.Instance.Info.NickName;
			}
			// The frame sprite name is built from force_id; force 2 gives "legion_frame02".
			m_pobjForce.spriteName="legion_frame0"+CountryData.Instance.Info.force_id.ToString();
			
			MapPos.localPosition=CountryBorth[CountryData.Instance.Info.force_id];
		}
		
		if(updataMapAct == 0){
		//战争状态, 控制进入按钮
			CountryData.Instance.atk_lock = false;
			// Status 0 hides the war info group. Status 2 shows the attack key. Status 1 shows the
			// defence key, or the entering key when is_going is set. Any other non-zero status
			// shows the group with its previous key. The key is then formatted with the current
			// point's name when current_id is positive.
			if (CountryData.Instance.Info.fight_status == 0) {
				WarInfoGroup.SetActive (false);
			} else {
				WarInfoGroup.SetActive (true);
				if (CountryData.Instance.Info.fight_status == 2) {

					warinflab.stringID="$0进攻中";

				} else if (CountryData.Instance.Info.fight_status == 1) {
					if(!CountryData.Instance.is_going){
						warinflab.stringID="$0防守中";
					}else{
						warinflab.stringID="您正在入驻";
					}

				}
				string[] temp=new string[1];
				if(CountryData.Instance.Info.current_id>0){
					temp[0]=CountryData.Instance.Info.map[CountryData.Instance.Info.current_id.ToString()]["point_name"].ToString();
					warinflab.Format(temp);
				}
			}
			
		}
		UISystem.Instance.OnLoadOK (gameObject);
		
	}
	


	/// <summary>
	/// Deactivating the GameObject halts its coroutines; the named stops also clear both retry
	/// sequences so they do not resume on reactivation.
	/// </summary>
	private void StopFightRequestWait ()
	{
		gameObject.SetActive (false);
		StopCoroutine ("RegquestBattle");
		StopCoroutine ("RegquestDefineBattle");
	}
	
	private void loadCountryWarBattleData()
	{
		// Dismisses an open Alpha_MsgBox at that fixed hierarchy path by simulating its click
		// before the battle opens.
		GameObject obj=GameObject.Find("UI Root (2D)/Camera/Alpha_MsgBox");
		if(obj!=null){
			obj.GetComponent<Alpha_MsgBox>().OnClick();
		}
		
		// For defence, the 17-second wait is rescheduled before the ifBattle check, so the retries
		// keep running even while a battle is open.
		if(_status!=1){
			StartCoroutine ("RegquestDefineBattle");
		}
		if(ifBattle==true){
			return;
		}
		ifBattle = true;
		// OnBattleResult is passed as the callback; it clears ifBattle and decides whether the
		// screen resumes.
		UISystem.Instance.CreateLayer("Battle/BattleGround", delegate(GameObject layer) {					
			BattleGround s = layer.GetComponent<BattleGround>();
			s.StartCountryWarBattle(OnBattleResult);	});
	}
	

	
	private void loadCountryWarForceChange()
	{
		UpdateMap();		
	}
	
	
	/// <summary>
	/// Cancels its own repeating invoke, so the five-second delayed close set up in CloseData runs
	/// only once.
	/// </summary>
	void CloseView(){
		CancelInvoke("CloseView");
		UISystem.Instance.Backward (gameObject);
	}
	
	/// <summary>
	/// Closes the screen five seconds later whether or not the status request has answered, stops
	/// map polling, and asks the server for the final war status.
	/// </summary>
	void CloseData(){
		 InvokeRepeating ("CloseView", 5f, 1f);
		 CancelInvoke ("UpdateMap");
		UISystem.Instance.ShowLoading(gameObject);
		WWWForm form = new WWWForm();
		form.AddField("NewVersion", 1);
		HttpClient.Instance.Request("forcefight.php?do=GetForceStatus", form, getCountryStateBack);
	}
	
	
	/// <summary>
	/// Server status "3" opens the king layer and "2" the end info layer. Any status then shows the
	/// war-over message box.
	/// </summary>
	void getCountryStateBack(Response ret){
		DebugLog.Log(ret.ToJson());
		UISystem.Instance.OnLoadOK(gameObject);
		if(ret.CurrentStatus=="3"){
			UISystem.Instance.CreateLayer("CountryWar/CountryKing");
		}else if(ret.CurrentStatus=="2"){
			UISystem.Instance.CreateLayer("CountryWar/CountryEndInfo");
		}			
		UISystem.Instance.CreateMessageBox ("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
											Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox> ();
											script.Init ("CountryWarMainViewOver", "dialog_sclose");
		});
		

	}
	
	/// <summary>
	/// Only the first call acts. During a battle, the close is deferred until OnBattleResult sees
	/// Over set.
	/// </summary>
	private void loadForceFightOver(){
		if(Over==true){
			return;
		}
		Over=true;
		if(ifBattle==false){
			CloseData();
		}
	}
	
	#region 恢复战斗
	void OnCdBtn(){
		UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(GameObject layer){
			Agree_Cancel_Buy_MsgBox script = layer.GetComponent<Agree_Cancel_Buy_MsgBox> ();
			// The cost is 10 per started minute of cooldown, plus 10: for 125 seconds left, 125/60
			// is 2, so the cost is (2+1)*10 = 30.
			script.Init ("clearCoolTime", new string[]{((int)(leftscened/60+1)*10).ToString()});
			script.SetCallback (BuyCds);						
		});
		
	}
	
	private void BuyCds(int ret){
		if(ret==1){
			CountryData.Instance.RequestBuyCDTime();
		}
	}
	
	/// <summary>
	/// Repeats the OnCdBtn cost formula against the current leftscened. It subtracts the cost from
	/// the displayed cash label only, then sets the 9999 sentinel so Counttime stops counting and
	/// the hearts show again.
	/// </summary>
	public void OnBuyCDsOk(){		
		if(UserData.Instance.Info.Cash>=((int)(leftscened/60+1)*10)){
			m_pobjCashPoint.text=(int.Parse(m_pobjCashPoint.text)-((int)(leftscened/60+1)*10)).ToString();
			lefttimegroup.gameObject.SetActive(false);
			hearts.gameObject.SetActive(true);
			leftscened=9999;
			

		}
	}
	#endregion
	/// <summary>
	/// After war end, the screen closes instead of resuming. Otherwise the screen is reactivated,
	/// the coroutines stopped by deactivation are restarted, and the map is requested again.
	/// </summary>
	private void OnBattleResult (bool bWin, JsonData result)
	{

		if(Over==true){
			CloseData();
			return;
		}
		ifBattle=false;
		gameObject.SetActive(true);
		StartCoroutine ("Counttime");
		StartCoroutine ("MaohaoAnimation");
		StartCoroutine ("Countbufftime");
		UpdateMap ();
	}
	
	public void FaileBack(){
		CancelInvoke ("UpdateMap");
		UISystem.Instance.Backward (gameObject);
		
	}

	private void OnBackButton ()
	{
	
		// When the war is over by either flag, the screen leaves without asking the server.
		if (Over == true||OverLocal == true) {
			CancelInvoke ("UpdateMap");
			UISystem.Instance.Backward (gameObject);
		} else {
			
			if(CountryData.Instance.Info!=null){
				// With no cooldown running, the player must confirm, and a QuitFight request for
				// current_id is sent before leaving. While the cooldown group is visible, the
				// screen is left directly.
				if(!lefttimegroup.gameObject.activeSelf){
					UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer){
						Agree_Cancel_MsgBox script = layer.GetComponent<Agree_Cancel_MsgBox> ();
						script.Init ("LeftCountrywryMainView");
						script.SetCallback (delegate(int ret) {
							if(ret==1){
									WWWForm form = new WWWForm ();
									form.AddField("point_id", CountryData.Instance.Info.current_id);
									UISystem.Instance.ShowLoading(gameObject);
									HttpClient.Instance.Request ("forcefight.php?do=QuitFight", form, AckBack);
								}
						});
					});
				}else{
					
					CancelInvoke ("UpdateMap");
					UISystem.Instance.Backward (gameObject);
				}
				
			}else{
				CancelInvoke ("UpdateMap");
				UISystem.Instance.Backward (gameObject);
			}
		}
	}
	
	/// <summary>
	/// The screen is left only on a successful quit; on failure it stays open with polling running.
	/// </summary>
	void AckBack(Response res){
		UISystem.Instance.OnLoadOK(gameObject);
		if(res.Success){
			CancelInvoke ("UpdateMap");
			UISystem.Instance.Backward (gameObject);
		}
	}
	
	#region BUFF
	/// <summary>
	/// Toggles buff panel 0 and hides the other three. Cash read from the label must be above 150
	/// to enable the cash button, so exactly 150 still greys it out.
	/// </summary>
	private void OnGongClick(){
		if(!Buffplane[0].activeSelf){
			Transform tempTran=  Buffplane[0].transform;
			Buffplane[0].SetActive(true);
			Buffplane[1].SetActive(false);
			Buffplane[2].SetActive(false);
			Buffplane[3].SetActive(false);
		
			if(150>=int.Parse(m_pobjCashPoint.text)){
				tempTran.FindChild("CashButton").collider.enabled=false;
				tempTran.FindChild("CashButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonhui";
				tempTran.FindChild("CashButton").FindChild("crash").GetComponent<UISprite>().spriteName="jingzuanhui";
			}else{
				tempTran.FindChild("CashButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonred";
				tempTran.FindChild("CashButton").FindChild("crash").GetComponent<UISprite>().spriteName="晶钻";
				tempTran.FindChild("CashButton").collider.enabled=true;
				
			}
		}else{
			Buffplane[0].SetActive(false);
		}
	}
	/// <summary>
	/// Same toggle for panel 1, with the same 150 cash threshold.
	/// </summary>
	private void OnXueClick(){
		if(!Buffplane[1].activeSelf){
			Transform tempTran=  Buffplane[1].transform;
			Buffplane[1].SetActive(true);
			Buffplane[0].SetActive(false);
			Buffplane[2].SetActive(false);
			Buffplane[3].SetActive(false);
			if(150>=int.Parse(m_pobjCashPoint.text)){
				tempTran.FindChild("CashButton").collider.enabled=false;
				tempTran.FindChild("CashButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonhui";
				tempTran.FindChild("CashButton").FindChild("crash").GetComponent<UISprite>().spriteName="jingzuanhui";
			}else{
				tempTran.FindChild("CashButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonred";
				tempTran.FindChild("CashButton").FindChild("crash").GetComponent<UISprite>().spriteName="晶钻";
				tempTran.FindChild("CashButton").collider.enabled=true;
				
			}
		}else{
			Buffplane[1].SetActive(false);
		}
	}
	/// <summary>
	/// Toggles panel 2. The wealth button needs more than 100000 on the gift label and the cash
	/// button more than 300 cash; equal values count as not enough.
	/// </summary>
	private void OnAGongClick(){
		if(!Buffplane[2].activeSelf){
			Transform tempTran=  Buffplane[2].transform;
			Buffplane[2].SetActive(true);
			Buffplane[0].SetActive(false);
			Buffplane[1].SetActive(false);
			Buffplane[3].SetActive(false);
			if(100000>=int.Parse(m_pobjGiftPoint.text)){
				tempTran.FindChild("GongxunButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonhui";
				tempTran.FindChild("GongxunButton").FindChild("gongxian").GetComponent<UISprite>().spriteName="caifu_hui";
				tempTran.FindChild("GongxunButton").collider.enabled=false;
			}else{
				tempTran.FindChild("GongxunButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonyellow";
				tempTran.FindChild("GongxunButton").FindChild("gongxian").GetComponent<UISprite>().spriteName="lcoinpicegion";
				tempTran.FindChild("GongxunButton").collider.enabled=true;
			}
			if(300>=int.Parse(m_pobjCashPoint.text)){
				tempTran.FindChild("CashButton").collider.enabled=false;
				tempTran.FindChild("CashButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonhui";
				tempTran.FindChild("CashButton").FindChild("crash").GetComponent<UISprite>().spriteName="jingzuanhui";
			}else{
				tempTran.FindChild("CashButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonred";
				tempTran.FindChild("CashButton").FindChild("crash").GetComponent<UISprite>().spriteName="晶钻";
				tempTran.FindChild("CashButton").collider.enabled=true;
				
			}
		}else{
			Buffplane[2].SetActive(false);
		}
	}
	
	
	/// <summary>
	/// Same toggle for panel 3, with the 100000 wealth and 300 cash thresholds.
	/// </summary>
	private void OnAXueClick(){
		if(!Buffplane[3].activeSelf){
			Transform tempTran=  Buffplane[3].transform;
			Buffplane[3].SetActive(true);
			Buffplane[1].SetActive(false);
			Buffplane[2].SetActive(false);
			Buffplane[0].SetActive(false);
			if(100000>=int.Parse(m_pobjGiftPoint.text)){
				tempTran.FindChild("GongxunButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonhui";
				tempTran.FindChild("GongxunButton").FindChild("gongxian").GetComponent<UISprite>().spriteName="caifu_hui";
				tempTran.FindChild("GongxunButton").collider.enabled=false;
			}else{
				tempTran.FindChild("GongxunButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonyellow";
				tempTran.FindChild("GongxunButton").FindChild("gongxian").GetComponent<UISprite>().spriteName="lcoinpicegion";
				tempTran.FindChild("GongxunButton").collider.enabled=true;
			}
			if(300>=int.Parse(m_pobjCashPoint.text)){
				tempTran.FindChild("CashButton").collider.enabled=false;
				tempTran.FindChild("CashButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonhui";
				tempTran.FindChild("CashButton").FindChild("crash").GetComponent<UISprite>().spriteName="jingzuanhui";
			}else{
				tempTran.FindChild("CashButton").FindChild("Background").GetComponent<UISprite>().spriteName="buttonred";
				tempTran.FindChild("CashButton").FindChild("crash").GetComponent<UISprite>().spriteName="晶钻";
				tempTran.FindChild("CashButton").collider.enabled=true;
				
			}
		}else{
			Buffplane[3].SetActive(false);
		}
	}
	
	public void buffmenuoff(){
		Buffplane[3].SetActive(false);
		Buffplane[1].SetActive(false);
		Buffplane[2].SetActive(false);
		Buffplane[0].SetActive(false);
	}
	
	
	/// <summary>
	/// Requests buff slot 2 paid in diamonds (first argument 1) and closes all panels at once; the
	/// callback updates the labels.
	/// </summary>
	void gongHandle(){
		CountryData.Instance.RequestAddBuff(1,CountryData.Instance.Info.m_buffVoArray[2].id,CountryData.Instance.Info.m_buffVoArray[2].CostDiamond,gongHandleBack);
		buffmenuoff();
	}
	
	
	/// <summary>
	/// Each callback deducts the cost from the displayed label and starts that slot's countdown at
	/// the buff's full Duration.
	/// </summary>
	void gongHandleBack(){
		m_pobjCashPoint.text=(int.Parse(m_pobjCashPoint.text)-CountryData.Instance.Info.m_buffVoArray[2].CostDiamond).ToString();
		leftscenedbuff[2]=CountryData.Instance.Info.m_buffVoArray[2].Duration;
	}
	
	void xueHandle(){

		CountryData.Instance.RequestAddBuff(1,CountryData.Instance.Info.m_buffVoArray[3].id,CountryData.Instance.Info.m_buffVoArray[3].CostDiamond,xueHandleBack);
		buffmenuoff();
	}
	
	
	void xueHandleBack(){
		m_pobjCashPoint.text=(int.Parse(m_pobjCashPoint.text)-CountryData.Instance.Info.m_buffVoArray[3].CostDiamond).ToString();
		leftscenedbuff[3]=CountryData.Instance.Info.m_buffVoArray[3].Duration;
	}
	
	void quantiGongHandle(){
		CountryData.Instance.RequestAddBuff(1,CountryData.Instance.Info.m_buffVoArray[0].id,CountryData.Instance.Info.m_buffVoArray[0].CostDiamond,quantiGongHandleBack);
		buffmenuoff();
	}
	
	
	void quantiGongHandleBack(){
		m_pobjCashPoint.text=(int.Parse(m_pobjCashPoint.text)-CountryData.Instance.Info.m_buffVoArray[0].CostDiamond).ToString();
		leftscenedbuff[0]=CountryData.Instance.Info.m_buffVoArray[0].Duration;
	}
	
	void quantiXueHandle(){

		CountryData.Instance.RequestAddBuff(1,CountryData.Instance.Info.m_buffVoArray[1].id,CountryData.Instance.Info.m_buffVoArray[1].CostDiamond,quantiXueHandleBack);
		buffmenuoff();
	}
	
	
	void quantiXueHandleBack(){
		m_pobjCashPoint.text=(int.Parse(m_pobjCashPoint.text)-CountryData.Instance.Info.m_buffVoArray[1].CostDiamond).ToString();
		leftscenedbuff[1]=CountryData.Instance.Info.m_buffVoArray[1].Duration;
	}
	
	/// <summary>
	/// First argument 2 pays with gift wealth (CostGift) instead of diamonds, for the same slot 0
	/// buff.
	/// </summary>
	void quantiGongHandle2(){
		CountryData.Instance.RequestAddBuff(2,CountryData.Instance.Info.m_buffVoArray[0].id,CountryData.Instance.Info.m_buffVoArray[0].CostGift,quantiGongHandle2Back);
		buffmenuoff();
	}
	
	
	void quantiGongHandle2Back(){
		m_pobjGiftPoint.text=(int.Parse(m_pobjGiftPoint.text)-CountryData.Instance.Info.m_buffVoArray[0].CostGift).ToString();
		leftscenedbuff[0]=CountryData.Instance.Info.m_buffVoArray[0].Duration;
	}
	
	void quantiXueHandle2(){
		
		CountryData.Instance.RequestAddBuff(2,CountryData.Instance.Info.m_buffVoArray[1].id,CountryData.Instance.Info.m_buffVoArray[1].CostGift,quantiXueHandle2Back);
		buffmenuoff();
	}
	
	
	void quantiXueHandle2Back(){
		m_pobjGiftPoint.text=(int.Parse(m_pobjGiftPoint.text)-CountryData.Instance.Info.m_buffVoArray[1].CostGift).ToString();
		leftscenedbuff[1]=CountryData.Instance.Info.m_buffVoArray[1].Duration;
	}
	#endregion
	#region help
	void HelpClick(){
		UISystem.Instance.CreateLayer ("CountryWar/CountryWarHelp");
		
	}
	#endregion
	/// <summary>
	/// Restarts one buff countdown from buff_info. Chat keys map to slots out of order: "1" to 1,
	/// "2" to 0, "3" to 3 and "4" to 2. One second is taken off the Duration; a Duration of 60
	/// starts the slot at 59.
	/// </summary>
	public void OnBuffCDUpdateByChat(string str){
		if(isfirstload==false){
			JsonData aJson=(JsonData)CountryData.Instance.Info.buff_info;
			switch(str){
			case "1":
				leftscenedbuff[1]=int.Parse(aJson[str]["Duration"].ToString())-1;
				break;
			case "2":
				leftscenedbuff[0]=int.Parse(aJson[str]["Duration"].ToString())-1;
				break;
			case "3":
				leftscenedbuff[3]=int.Parse(aJson[str]["Duration"].ToString())-1;
				break;
			case "4":
				leftscenedbuff[2]=int.Parse(aJson[str]["Duration"].ToString())-1;
				break;
			default:
				print("No BuffChange");
				break;
			}
		}
	}
	
	/// <summary>
	/// Replaces the whole resource object with the pushed JSON, then redraws only mode 1. That
	/// redraw also resets the cooldown from cd_time.
	/// </summary>
	private void OnCountryInfoUpdataByChat(string str){
		if(isfirstload==false){
			JsonData aJson=JsonMapper.ToObject(str);
			CountryData.Instance.Info.resource=aJson;
			countryWarMapUpdate(1);
		}
	}
	
	/// <summary>
	/// Expects a JSON array of point_id and new_force_id pairs. Entries whose id is not a positive
	/// integer are skipped. new_force_id is stored as a string in the map before the points are
	/// redrawn.
	/// </summary>
	public void OnCountryMapUpdataByChat(string str){
		if(isfirstload==false){
			JsonData aJson=JsonMapper.ToObject(str);
			if(aJson==null){
				return;
			}
			int tempInt =0;
			for(int i=0;i<aJson.Count;i++){
				tempInt=0;
				if(int.TryParse(aJson[i]["point_id"].ToString(), out tempInt) && tempInt > 0){
					CountryData.Instance.Info.map[tempInt.ToString()]["force_id"]=(JsonData)aJson[i]["new_force_id"].ToString();	
				}
				
			}
			countryWarMapUpdate(2);
		}
	}
	
	/// <summary>
	/// Only fields that are present and non-null are copied. Mode 3 redraws the stats labels, but
	/// the stored cd_time reaches the countdown only on the next mode 0 or 1 call, and left_life
	/// reaches the hearts on the next UpdatLife.
	/// </summary>
	public void OnCountryMyInfoUpdataByChat(string str){
		if(isfirstload==false){
			JsonData aJson=JsonMapper.ToObject(str);
			if(aJson.Contains("user_medal")&&aJson["user_medal"]!=null){
				CountryData.Instance.Info.medal=int.Parse(aJson["user_medal"].ToString());
			}
			if(aJson.Contains("user_cd")&&aJson["user_cd"]!=null){
				CountryData.Instance.Info.cd_time=int.Parse(aJson["user_cd"].ToString());
			}
			if(aJson.Contains("user_life")&&aJson["user_life"]!=null){
				CountryData.Instance.Info.left_life=int.Parse(aJson["user_life"].ToString());
			}
			if(aJson.Contains("battle_dead")&&aJson["battle_dead"]!=null){
				CountryData.Instance.Info.battle_dead=int.Parse(aJson["battle_dead"].ToString());
			}
			if(aJson.Contains("battle_win")&&aJson["battle_win"]!=null){
				CountryData.Instance.Info.battle_win=int.Parse(aJson["battle_win"].ToString());
			}
			countryWarMapUpdate(3);
		}
	}
	
	public void OnCountryCaifuInfoUpdataByChat(string str){
		if(isfirstload==false){
			// The pushed text goes straight into the label that the buff panels later read with
			// int.Parse.
			m_pobjGiftPoint.text=str;
		}
	}
	
	
	/// <summary>
	/// Replaces the "around" data of one point with a positive integer id, then redraws the map
	/// points.
	/// </summary>
	public void OnCountryPointUpdataByChat(string str){
		if(isfirstload==false){
			JsonData aJson=JsonMapper.ToObject(str);
			if(aJson==null){
				return;
			}
			int tempInt =0;
			if(int.TryParse(aJson["point_id"].ToString(), out tempInt) && tempInt > 0){
				CountryData.Instance.Info.map[tempInt.ToString()]["around"]=aJson["around"];
				countryWarMapUpdate(2);
			}
		}
	}
	
	private void Update ()
	{	
		// Escape acts as the back button only while no BattleGround object exists in the scene.
		if (Input.GetKeyDown (KeyCode.Escape) && GameObject.Find ("BattleGround") == null) {
			OnBackButton ();
		} 
	}
	
}
