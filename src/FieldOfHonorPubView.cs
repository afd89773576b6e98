/*
 * Runs a three-reel lottery panel: it shows the remaining free draws and any cooldown, sends a
 * draw request, spins the reels to the result the server returns, and then shows the reward.
 * InitData fills the counters from server JSON, and Update and UpdateTime count the cooldown down.
 * When the cooldown ends, the panel asks the server for fresh data through OnPubInfo. A successful
 * OnDoResult starts reel 1 at once, reel 2 after one second and reel 3 after two. Each reel runs
 * its own chain of timed speed changes, and the last step of reel 3 clears MoveOver and calls
 * showRewardView.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class FieldOfHonorPubView : MonoBehaviour
{
	private int y1 = -120;
	public UILabel m_Label_Tips1;
	private int y2 = 0;
	public UILabel m_Label_Tips2;
	private int y3 = 120;
	private int y4 = 240;
	public UILabel m_Label_LeftTimes;
	public UILabel m_Label_Cash;

	public UISprite m_Sprite_UnFree;
	public UISprite m_Sprite_Cash;
	public UISprite m_Sprite_Free;

	private int LotteryRefreshTimes;
	/// <summary>
	/// Seconds of cooldown from the server. While it is nonzero, Update overwrites it each frame
	/// with the running m_n32Time, so it reaches 0 when the countdown does.
	/// </summary>
	private int CoolDown;
	private int LeagueLotteryRounds;
	private int LotteryRoundRefreshed;
	private int LotteryCash;
	private bool LotteryCashSwitch;
	/// <summary>
	/// Set while a countdown is on screen, so that Update requests fresh panel data only once after
	/// the countdown ends.
	/// </summary>
	private bool showCd = false;
	/// <summary>
	/// Live countdown in seconds, lowered by UpdateTime once a second and clamped at 0.
	/// </summary>
	private int m_n32Time;

	public GameObject a1Text;
	public GameObject a2Text;
	public GameObject a3Text;

	/// <summary>
	/// Icon sprites for each reel. DefaultView and the spin code index 0..6, so each array needs at
	/// least iconMax (7) entries.
	/// </summary>
	public UISprite[] a1;
	public UISprite[] a2;
	public UISprite[] a3;
	
	/// <summary>
	/// Pixels each reel moves per UpdateMoveN tick. A value of 0 stops movement even if the
	/// repeating invoke is still running.
	/// </summary>
	private int distance1 = 0;
	private int distance2 = 0;
	private int distance3 = 0;
	/// <summary>
	/// Index of the icon in each reel that gets the result sprite and stays visible when that reel
	/// stops. Each reel uses a different slot.
	/// </summary>
	private int selectedSp1 = 1;
	private int selectedSp2 = 2;
	private int selectedSp3 = 3;
	
	public UISprite m_Sprite_Do;
	
	/// <summary>
	/// True from the start of a spin until reel 3 stops. OnDo ignores presses while it is set.
	/// </summary>
	private bool MoveOver = false;
	
	/// <summary>
	/// Maps each result string from the server to a number from 1 to 7. DoAnMove adds 2 to it to
	/// pick a sprite from "icon3" to "icon9".
	/// </summary>
	private Dictionary<string, int> DoResultData = new Dictionary<string, int>();
	
	/// <summary>
	/// Callback that lets the owner refresh its cash and point display after a draw or after a
	/// reward box is closed.
	/// </summary>
	public delegate void RefreshCashAndPoint();
	public RefreshCashAndPoint RefreshCash;

	/// <summary>
	/// Records whether the request in flight was paid for, so OnDoResult knows whether to take
	/// LotteryCash off the local cash.
	/// </summary>
	private bool UserCash;

	private int EndMoveY1 = 45;
	private int EndMoveY2 = -105;
	
	/// <summary>
	/// Lays out the idle reels and fills the result table. It also cancels any running reel invokes
	/// so that no reel moves before a draw.
	/// </summary>
	void Start()
	{
		DefaultView();

		DoResultData.Add("Refresh",7);
		DoResultData.Add("Point1",4);
		DoResultData.Add("Point2",5);
		DoResultData.Add("Point3",6);
		DoResultData.Add("Cash1",1);
		DoResultData.Add("Cash2",2);
		DoResultData.Add("Cash3",3);

		CancelInvoke("UpdateMove3");
		CancelInvoke("UpdateMove1");
		CancelInvoke("UpdateMove2");
		
		m_Label_Tips1.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubViewTips1");
	}
		
	/// <summary>
	/// Reads the panel state from a server reply; it is called directly and again through
	/// OnPubInfoBack after each refresh. A missing or non-numeric field makes the Parse calls
	/// throw.
	/// </summary>
	public void InitData(JsonData da)
	{
		LotteryRefreshTimes = int.Parse(da["Info"]["LotteryRefreshTimes"].ToString());
		CoolDown = int.Parse(da["Info"]["CoolDown"].ToString());
		LeagueLotteryRounds = int.Parse(da["Info"]["LeagueLotteryRounds"].ToString());
		LotteryRoundRefreshed = int.Parse(da["Info"]["LotteryRoundRefreshed"].ToString());
		LotteryCash = int.Parse(da["LotteryCash"].ToString());
		LotteryCashSwitch = bool.Parse(da["LotteryCashSwitch"].ToString());
		
		// Round counters that differ mean a cooldown is running, so the label adds a time and the
		// local countdown restarts from CoolDown.
		if(LeagueLotteryRounds != LotteryRoundRefreshed)
		{
			//cd中
			m_Label_LeftTimes.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubViewLeftTimes") + LotteryRefreshTimes.ToString() + "         " + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubViewLeftTime") + Common.SecondToStrTime(CoolDown, "HH:mm:ss");
			this.setTime(CoolDown);
		}
		else
		{
			m_Label_LeftTimes.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubViewLeftTimes") + LotteryRefreshTimes.ToString();
		}
		
		// Shows the free button when free draws remain or paid draws are switched off. Otherwise
		// it shows the paid button with the LotteryCash price.
		if(LotteryRefreshTimes > 0 || LotteryCashSwitch==false)
		{
			m_Sprite_Free.gameObject.SetActive(true);
			m_Sprite_UnFree.gameObject.SetActive(false);
			m_Sprite_Cash.gameObject.SetActive(false);
			m_Label_Cash.gameObject.SetActive(false);
		}
		else
		{
			m_Sprite_Free.gameObject.SetActive(false);
			m_Sprite_UnFree.gameObject.SetActive(true);
			m_Sprite_Cash.gameObject.SetActive(true);
			m_Label_Cash.gameObject.SetActive(true);

			m_Label_Cash.text = LotteryCash.ToString();
		}
	}
	
	/// <summary>
	/// Rebuilds the cooldown label every frame while CoolDown is nonzero. On the first frame after
	/// it reaches 0 with rounds still unequal, it schedules one server refresh a second later.
	/// </summary>
	void Update()
	{
		if(CoolDown != 0)
		{
			m_Label_LeftTimes.text = Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubViewLeftTimes") + LotteryRefreshTimes.ToString() + "         " + Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubViewLeftTime") + Common.SecondToStrTime(m_n32Time, "HH:mm:ss");
			showCd = true;
			CoolDown = m_n32Time;
		}
		else if(LeagueLotteryRounds != LotteryRoundRefreshed && showCd)
		{
			Debug.Log("ccccccccccccccccccccc");
			// Cleared before the refresh is scheduled so the refresh is not queued again on later
			// frames.
			showCd = false;
			GameClient.Instance.NextTick(new Callback(OnPubInfo), 1.0f);
		}
	}
	
	/// <summary>
	/// Restarts the one-second countdown from the given time. Any running UpdateTime invoke is
	/// cancelled first, so two timers never lower m_n32Time at once.
	/// </summary>
	public void setTime(int time)
	{
		if(IsInvoking("UpdateTime"))
		{
			CancelInvoke("UpdateTime");
		}
		m_n32Time = time;
		
		// A negative time starts at 0. UpdateTime then cancels itself on its first tick.
		if(m_n32Time < 0)
		{
			m_n32Time = 0;
		}
		
		InvokeRepeating("UpdateTime",1.0f,1.0f);	
	}

	/// <summary>
	/// Called once a second by InvokeRepeating. At 0 it goes to -1 on the next tick, is clamped
	/// back to 0 and stops itself, so 0 shows for about a second.
	/// </summary>
	private void UpdateTime()
	{
		m_n32Time -= 1;
		if(m_n32Time<0)
		{
			m_n32Time = 0;
			CancelInvoke("UpdateTime");
		}
	}		

	/// <summary>
	/// Reel layout constants. Icon i rests at _MaxY - i*_DefaultDis + 5, so i=0 is at 485, i=3 at 5
	/// and i=6 at -475. Seven icons 160 apart make one wrap cycle of 1120.
	/// </summary>
	private float _MaxY = 480;
	private float _DefaultDis = 160;
	private float _DefaultPos = -480;
	
	/// <summary>
	/// Idle look: every icon hidden except index 3 of each reel, which sits at y=5. The sprites run
	/// from "icon3" to "icon9" in order, and the text objects are hidden.
	/// </summary>
	void DefaultView()
	{
		HideSprite(1);
		HideSprite(2);
		HideSprite(3);

		a1Text.gameObject.SetActive(false);
		a2Text.gameObject.SetActive(false);
		a3Text.gameObject.SetActive(false);

		// Index 3 lands at y = 480 - 3*160 + 5 = 5, the same y the stop steps give the result
		// icon.
		a1[3].gameObject.SetActive(true);
		a2[3].gameObject.SetActive(true);
		a3[3].gameObject.SetActive(true);
				
		for(int i=0; i<iconMax; i++)
		{
			a1[i].spriteName = "icon"+(i+3);
			a1[i].transform.localPosition = new Vector3(a1[i].transform.localPosition.x,_MaxY - i*_DefaultDis + 5,a1[i].transform.localPosition.z);

			a2[i].spriteName = "icon"+(i+3);
			a2[i].transform.localPosition = new Vector3(a2[i].transform.localPosition.x,_MaxY - i*_DefaultDis + 5,a2[i].transform.localPosition.z);

			a3[i].spriteName = "icon"+(i+3);
			a3[i].transform.localPosition = new Vector3(a3[i].transform.localPosition.x,_MaxY - i*_DefaultDis + 5,a3[i].transform.localPosition.z);
		}		
	}

	/// <summary>
	/// Sets every sprite in the array active or inactive.
	/// </summary>
	private void setHideSprite(UISprite[] s,bool show)
	{
		for(int i=0; i<s.Length; i++)
		{
			s[i].gameObject.SetActive(show);
		}
	}

	/// <summary>
	/// Hides every sprite of reel 1, 2 or 3. Any other number does nothing.
	/// </summary>
	void HideSprite(int i)
	{
		if (i == 1)
		{
			setHideSprite(a1,false);
		}
		else if (i == 2)
		{
			setHideSprite(a2,false);
		}
		else if (i == 3)
		{
			setHideSprite(a3,false);
		}
	}

	/// <summary>
	/// Icons per reel. As a field initializer it is set before Start runs, even though it is
	/// declared below the members that use it.
	/// </summary>
	int iconMax = 7;
	

	/// <summary>
	/// One tick of reel 1. It wraps at most one icon that has gone past the bottom, or otherwise
	/// moves all seven down by distance1. The early return means a wrap tick does not move the
	/// reel.
	/// </summary>
	void UpdateMove1()
	{
		if(distance1!=0)
		{
			for(int i=0; i<iconMax; i++)
			{
				if(a1[i].transform.localPosition.y <= _DefaultPos)
				{
					// Adds 1120 to y, which is 480 + (y + 480) + 160, keeping any overshoot and so
					// the spacing. For example, y=-495 becomes 625, 160 above an icon at 465.
					a1[i].transform.localPosition = new Vector3(a1[i].transform.localPosition.x,_MaxY + (a1[i].transform.localPosition.y-_DefaultPos) +_DefaultDis,a1[i].transform.localPosition.z);
					return;
				}
			}
		
			// The seven icons are moved one by one, so this code assumes iconMax is 7.
			a1[0].transform.localPosition = new Vector3(a1[0].transform.localPosition.x,a1[0].transform.localPosition.y - distance1,a1[0].transform.localPosition.z);
			a1[1].transform.localPosition = new Vector3(a1[1].transform.localPosition.x,a1[1].transform.localPosition.y - distance1,a1[1].transform.localPosition.z);
			a1[2].transform.localPosition = new Vector3(a1[2].transform.localPosition.x,a1[2].transform.localPosition.y - distance1,a1[2].transform.localPosition.z);
			a1[3].transform.localPosition = new Vector3(a1[3].transform.localPosition.x,a1[3].transform.localPosition.y - distance1,a1[3].transform.localPosition.z);
			a1[4].transform.localPosition = new Vector3(a1[4].transform.localPosition.x,a1[4].transform.localPosition.y - distance1,a1[4].transform.localPosition.z);
			a1[5].transform.localPosition = new Vector3(a1[5].transform.localPosition.x,a1[5].transform.localPosition.y - distance1,a1[5].transform.localPosition.z);
			a1[6].transform.localPosition = new Vector3(a1[6].transform.localPosition.x,a1[6].transform.localPosition.y - distance1,a1[6].transform.localPosition.z);

			// The text object moves 100 per tick regardless of distance1. Once it is at or below
			// -250 it jumps back to 430.
			if(a1Text.gameObject.activeSelf)
			{
				if(a1Text.transform.localPosition.y <= -250)
				{
					a1Text.transform.localPosition = new Vector3(a1Text.transform.localPosition.x,490-60,a1Text.transform.localPosition.z);
				}
				else
				{
					a1Text.transform.localPosition = new Vector3(a1Text.transform.localPosition.x,a1Text.transform.localPosition.y - 100,a1Text.transform.localPosition.z);
				}
			}
		}
	}

	/// <summary>
	/// Same tick as UpdateMove1, for reel 2, using a2, distance2 and a2Text.
	/// </summary>
	void UpdateMove2()
	{
		if(distance2!=0)
		{
			for(int i=0; i<iconMax; i++)
			{
				if(a2[i].transform.localPosition.y <= _DefaultPos)
				{
					a2[i].transform.localPosition = new Vector3(a2[i].transform.localPosition.x,_MaxY + (a2[i].transform.localPosition.y-_DefaultPos) +_DefaultDis,a2[i].transform.localPosition.z);
					return;
				}
			}
		
			a2[0].transform.localPosition = new Vector3(a2[0].transform.localPosition.x,a2[0].transform.localPosition.y - distance2,a2[0].transform.localPosition.z);
			a2[1].transform.localPosition = new Vector3(a2[1].transform.localPosition.x,a2[1].transform.localPosition.y - distance2,a2[1].transform.localPosition.z);
			a2[2].transform.localPosition = new Vector3(a2[2].transform.localPosition.x,a2[2].transform.localPosition.y - distance2,a2[2].transform.localPosition.z);
			a2[3].transform.localPosition = new Vector3(a2[3].transform.localPosition.x,a2[3].transform.localPosition.y - distance2,a2[3].transform.localPosition.z);
			a2[4].transform.localPosition = new Vector3(a2[4].transform.localPosition.x,a2[4].transform.localPosition.y - distance2,a2[4].transform.localPosition.z);
			a2[5].transform.localPosition = new Vector3(a2[5].transform.localPosition.x,a2[5].transform.localPosition.y - distance2,a2[5].transform.localPosition.z);
			a2[6].transform.localPosition = new Vector3(a2[6].transform.localPosition.x,a2[6].transform.localPosition.y - distance2,a2[6].transform.localPosition.z);
				
			if(a2Text.gameObject.activeSelf)
			{
				if(a2Text.transform.localPosition.y <= -250)
				{
					a2Text.transform.localPosition = new Vector3(a2Text.transform.localPosition.x,490-60,a2Text.transform.localPosition.z);
				}
				else
				{
					a2Text.transform.localPosition = new Vector3(a2Text.transform.localPosition.x,a2Text.transform.localPosition.y - 100,a2Text.transform.localPosition.z);
				}
			}
		}
	}

	/// <summary>
	/// Same tick as UpdateMove1, for reel 3, using a3, distance3 and a3Text.
	/// </summary>
	void UpdateMove3()
	{
		if(distance3!=0)
		{
			for(int i=0; i<iconMax; i++)
			{
				if(a3[i].transform.localPosition.y <= _DefaultPos)
				{
					a3[i].transform.localPosition = new Vector3(a3[i].transform.localPosition.x,_MaxY + (a3[i].transform.localPosition.y-_DefaultPos) +_DefaultDis,a3[i].transform.localPosition.z);
					return;
				}
			}
		
			a3[0].transform.localPosition = new Vector3(a3[0].transform.localPosition.x,a3[0].transform.localPosition.y - distance3,a3[0].transform.localPosition.z);
			a3[1].transform.localPosition = new Vector3(a3[1].transform.localPosition.x,a3[1].transform.localPosition.y - distance3,a3[1].transform.localPosition.z);
			a3[2].transform.localPosition = new Vector3(a3[2].transform.localPosition.x,a3[2].transform.localPosition.y - distance3,a3[2].transform.localPosition.z);
			a3[3].transform.localPosition = new Vector3(a3[3].transform.localPosition.x,a3[3].transform.localPosition.y - distance3,a3[3].transform.localPosition.z);
			a3[4].transform.localPosition = new Vector3(a3[4].transform.localPosition.x,a3[4].transform.localPosition.y - distance3,a3[4].transform.localPosition.z);
			a3[5].transform.localPosition = new Vector3(a3[5].transform.localPosition.x,a3[5].transform.localPosition.y - distance3,a3[5].transform.localPosition.z);
			a3[6].transform.localPosition = new Vector3(a3[6].transform.localPosition.x,a3[6].transform.localPosition.y - distance3,a3[6].transform.localPosition.z);
				
			if(a3Text.gameObject.activeSelf)
			{
				if(a3Text.transform.localPosition.y <= -250)
				{
					a3Text.transform.localPosition = new Vector3(a3Text.transform.localPosition.x,490-60,a3Text.transform.localPosition.z);
				}
				else
				{
					a3Text.transform.localPosition = new Vector3(a3Text.transform.localPosition.x,a3Text.transform.localPosition.y - 100,a3Text.transform.localPosition.z);
				}
			}
		}
	}
	
	
	/// <summary>
	/// Starts a spin with three result numbers. Reel 2 starts one second after reel 1 and reel 3
	/// two seconds after, so the reels stop at 7, 8 and 9 seconds.
	/// </summary>
	private void Test(int a1,int a2,int a3)
	{
		MoveOver = true;
		InitA1(a1);
		GameClient.Instance.NextTick(new CallbackInt(InitA2), a2, 1.0f);
		GameClient.Instance.NextTick(new CallbackInt(InitA3), a3, 2.0f);
	}
	
	private void InitA1(int a)
	{
		DoA1Move(a);
	}
	private void InitA2(int a)
	{
		DoA2Move(a);
	}
	private void InitA3(int a)
	{
		DoA3Move(a);
	}

	/// <summary>
	/// Fills reel 1 with seven different sprites, with the result in slot selectedSp1. It then
	/// plays a speed schedule: distance 100 every 0.01s, the same every 0.03s from 2s, 50 every
	/// 0.05s with sprites shown from 3s, 20 every 0.08s from 5s, and a stop at 7s.
	/// </summary>
	private void DoA1Move(int selected)
	{
		Debug.Log("eeeeeeeeeeeeeeeee111    "+selected);
		// Turns a table value into a sprite number, for example "Point2" → 5 → "icon7". The result
		// is 3..9, which matches temp.
		selected += 2;
		int[] temp = {3,4,5,6,7,8,9};
			
		// Moves the result to temp[0], and the random picks below never draw from that index.
		ExchangeArr(temp,selected,0);
		
		// The icons travel hidden at first, with only the text object shown, until MoveA1_1
		// reveals them.
		setHideSprite(a1,false);
		
		// Slot 0 takes an index from 1 to 5 and swaps it into position 1, and later slot i takes
		// an index from i to 5 into position i. Used values are never picked again, so the sprites
		// do not repeat. Random.Range(6,6) returns 6, so the last slot always gets temp[6].
		for(int i=0; i<iconMax; i++)
		{
			if(i == selectedSp1)
			{
				a1[i].spriteName = "icon"+temp[0];
			}
			else if (i < selectedSp1)
			{
				int r = temp[UnityEngine.Random.Range(i + 1, 6)];
				a1[i].spriteName = "icon"+r;
				ExchangeArr(temp,r,i+1);
			}
			else
			{
				int r = temp[UnityEngine.Random.Range(i, 6)];
				a1[i].spriteName = "icon"+r;
				
				ExchangeArr(temp,r,i);
			}
			
			a1[i].transform.localPosition = new Vector3(a1[i].transform.localPosition.x,_MaxY - i*_DefaultDis + 5,a1[i].transform.localPosition.z);
		}	
	
		// Initial fast speed and the text shown during the hidden phase, then the timed steps that
		// change this reel's speed.
		distance1 = 100;
		a1Text.gameObject.SetActive(true);
		GameClient.Instance.NextTick(new Callback(MoveA1_4), 2.0f);
		GameClient.Instance.NextTick(new Callback(MoveA1_1), 3.0f);
		GameClient.Instance.NextTick(new Callback(MoveA1_2), 5.0f);
		GameClient.Instance.NextTick(new Callback(MoveA1_3), 7.0f);
		InvokeRepeating("UpdateMove1",0.01f,0.01f);
	}
	
	/// <summary>
	/// Same as DoA1Move for reel 2, with the result in slot selectedSp2.
	/// </summary>
	private void DoA2Move(int selected)
	{
		Debug.Log("eeeeeeeeeeeeeeeee222    "+selected);
		
		selected += 2;
		int[] temp = {3,4,5,6,7,8,9};
		ExchangeArr(temp,selected,0);
		
		setHideSprite(a2,false);
		
		for(int i=0; i<iconMax; i++)
		{
			if(i == selectedSp2)
			{
				a2[i].spriteName = "icon"+temp[0];
			}
			else if (i < selectedSp2)
			{
				int r = temp[UnityEngine.Random.Range(i + 1, 6)];
				a2[i].spriteName = "icon"+r;
				ExchangeArr(temp,r,i+1);
			}
			else
			{
				int r = temp[UnityEngine.Random.Range(i, 6)];
				a2[i].spriteName = "icon"+r;
				ExchangeArr(temp,r,i);
			}
			
			a2[i].transform.localPosition = new Vector3(a2[i].transform.localPosition.x,_MaxY - i*_DefaultDis + 5,a2[i].transform.localPosition.z);
		}	
	
		distance2 = 100;
		a2Text.gameObject.SetActive(true);
		GameClient.Instance.NextTick(new Callback(MoveA2_4), 2.0f);
		GameClient.Instance.NextTick(new Callback(MoveA2_1), 3.0f);
		GameClient.Instance.NextTick(new Callback(MoveA2_2), 5.0f);
		GameClient.Instance.NextTick(new Callback(MoveA2_3), 7.0f);
		InvokeRepeating("UpdateMove2",0.01f,0.01f);
	}
	
	/// <summary>
	/// Same as DoA1Move for reel 3, with the result in slot selectedSp3.
	/// </summary>
	private void DoA3Move(int selected)
	{
		Debug.Log("eeeeeeeeeeeeeeeee333    "+selected);
		
		selected += 2;
			
		int[] temp = {3,4,5,6,7,8,9};
					
		ExchangeArr(temp,selected,0);
		
		setHideSprite(a3,false);
		for(int i=0; i<iconMax; i++)
		{
			if(i == selectedSp3)
			{
				a3[i].spriteName = "icon"+temp[0];
			}
			else if (i < selectedSp3)
			{
				int r = temp[UnityEngine.Random.Range(i + 1, 6)];
				a3[i].spriteName = "icon"+r;
				ExchangeArr(temp,r,i+1);
			}
			else
			{
				int r = temp[UnityEngine.Random.Range(i, 6)];
				a3[i].spriteName = "icon"+r;
				
				ExchangeArr(temp,r,i);
			}
			
			a3[i].transform.localPosition = new Vector3(a3[i].transform.localPosition.x,_MaxY - i*_DefaultDis + 5,a3[i].transform.localPosition.z);
		}	
	
		a3Text.gameObject.SetActive(true);
		distance3 = 100;
		GameClient.Instance.NextTick(new Callback(MoveA3_4), 2.0f);
		GameClient.Instance.NextTick(new Callback(MoveA3_1), 3.0f);
		GameClient.Instance.NextTick(new Callback(MoveA3_2), 5.0f);
		GameClient.Instance.NextTick(new Callback(MoveA3_3), 7.0f);
		InvokeRepeating("UpdateMove3",0.01f,0.01f);
	}
	
	/// <summary>
	/// Puts value s at index pos and moves the old value at pos to where s was. s has to be in arr,
	/// because f stays -1 when it is not found.
	/// </summary>
	private void ExchangeArr(int[] arr,int s,int pos)
	{
		int f = -1;
		for(int i=0; i<arr.Length; i++)
		{
			if(arr[i] == s)
			{
				f = i;
				break;
			}
		}
		
		int temp = arr[pos];
		arr[pos] = s;
		arr[f] = temp;
	}
	
	/// <summary>
	/// Keeps distance1 but slows reel 1 to one tick every 0.03s. The old invoke is cancelled so the
	/// two schedules never run together.
	/// </summary>
	private void MoveA1_4()
	{

		if(IsInvoking("UpdateMove1"))
		{
			CancelInvoke("UpdateMove1");
		}
		
		InvokeRepeating("UpdateMove1",0.03f,0.03f);
	}
	
	/// <summary>
	/// Shows reel 1's icons, moves 50 per tick every 0.05s, and hides the text 0.8s later.
	/// </summary>
	private void MoveA1_1()
	{

		if(IsInvoking("UpdateMove1"))
		{
			CancelInvoke("UpdateMove1");
		}
		
		setHideSprite(a1,true);
		distance1 = 50;
		GameClient.Instance.NextTick(new Callback(MoveText1), 0.8f);
		InvokeRepeating("UpdateMove1",0.05f,0.05f);
	}
	
	private void MoveText1()
	{
		a1Text.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Last slow phase for reel 1: 20 per tick every 0.08s.
	/// </summary>
	private void MoveA1_2()
	{

		if(IsInvoking("UpdateMove1"))
		{
			CancelInvoke("UpdateMove1");
		}
		distance1 = 20;
		InvokeRepeating("UpdateMove1",0.08f,0.08f);
	}
	
	/// <summary>
	/// Stops reel 1. Only the result slot stays visible and it snaps to y=5, so the earlier
	/// movement does not change where it ends.
	/// </summary>
	private void MoveA1_3()
	{
		if(IsInvoking("UpdateMove1"))
		{
			CancelInvoke("UpdateMove1");
		}
		
		distance1 = 0;
		
		for(int i=0; i<iconMax; i++)
		{
			if(i == selectedSp1)
			{
				Debug.Log(i+"　　rrrrrrrrrrrrrrr1   "+a1[i].transform.localPosition.y);
				a1[i].gameObject.SetActive(true);
				a1[i].transform.localPosition = new Vector3(a1[i].transform.localPosition.x,5,a1[i].transform.localPosition.z);
			}
			else
			{
				a1[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Reel 2 version of MoveA1_1.
	/// </summary>
	private void MoveA2_1()
	{

		if(IsInvoking("UpdateMove2"))
		{
			CancelInvoke("UpdateMove2");
		}
		
		setHideSprite(a2,true);
		distance2 = 50;
		GameClient.Instance.NextTick(new Callback(MoveText2), 0.8f);
		InvokeRepeating("UpdateMove2",0.05f,0.05f);
	}
	
	private void MoveText2()
	{
		a2Text.gameObject.SetActive(false);
	}
	
	private void MoveA2_2()
	{
		if(IsInvoking("UpdateMove2"))
		{
			CancelInvoke("UpdateMove2");
		}
		distance2 = 20;
		InvokeRepeating("UpdateMove2",0.08f,0.08f);
	}
	
	/// <summary>
	/// Reel 2 version of MoveA1_4.
	/// </summary>
	private void MoveA2_4()
	{
		if(IsInvoking("UpdateMove2"))
		{
			CancelInvoke("UpdateMove2");
		}
		InvokeRepeating("UpdateMove2",0.03f,0.03f);
	}
	
	/// <summary>
	/// Reel 2 version of MoveA1_3.
	/// </summary>
	private void MoveA2_3()
	{
		if(IsInvoking("UpdateMove2"))
		{
			CancelInvoke("UpdateMove2");
		}
		
		distance2 = 0;
		
		for(int i=0; i<iconMax; i++)
		{
			if(i == selectedSp2)
			{
				a2[i].gameObject.SetActive(true);
				a2[i].transform.localPosition = new Vector3(a2[i].transform.localPosition.x,5,a2[i].transform.localPosition.z);
			}
			else
			{
				a2[i].gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// Reel 3 version of MoveA1_1.
	/// </summary>
	private void MoveA3_1()
	{
		if(IsInvoking("UpdateMove3"))
		{
			CancelInvoke("UpdateMove3");
		}
		
		setHideSprite(a3,true);
		distance3 = 50;
		GameClient.Instance.NextTick(new Callback(MoveText3), 0.8f);
		InvokeRepeating("UpdateMove3",0.05f,0.05f);
	}
	
	private void MoveText3()
	{
		a3Text.gameObject.SetActive(false);
	}
	
	private void MoveA3_2()
	{
		if(IsInvoking("UpdateMove3"))
		{
			CancelInvoke("UpdateMove3");
		}
		distance3 = 20;
		InvokeRepeating("UpdateMove3",0.08f,0.08f);
	}
	
	/// <summary>
	/// Reel 3 version of MoveA1_4.
	/// </summary>
	private void MoveA3_4()
	{
		if(IsInvoking("UpdateMove3"))
		{
			CancelInvoke("UpdateMove3");
		}
		InvokeRepeating("UpdateMove3",0.03f,0.03f);
	}
	
	/// <summary>
	/// Stops reel 3, the last reel to stop. It also ends the whole spin and then shows the reward.
	/// </summary>
	private void MoveA3_3()
	{
		if(IsInvoking("UpdateMove3"))
		{
			CancelInvoke("UpdateMove3");
		}
		Debug.Log("MoveA3_3");
		// Clearing MoveOver lets OnDo accept the next press.
		MoveOver = false;
		distance3 = 0;
		FieldOfHonorModal.Instance.ShowMovePic = false;
		for(int i=0; i<iconMax; i++)
		{
			if(i == selectedSp3)
			{
				Debug.Log(i+"　　rrrrrrrrrrrrrrr3   "+a3[i].transform.localPosition.y);
				a3[i].gameObject.SetActive(true);
				a3[i].transform.localPosition = new Vector3(a3[i].transform.localPosition.x,5,a3[i].transform.localPosition.z);
			}
			else
			{
				a3[i].gameObject.SetActive(false);
			}
		}

		showRewardView();
	}
	
	/// <summary>
	/// Starts a draw when no spin is running. With free draws left it sends a free request. With
	/// none left it asks for confirmation to pay LotteryCash when paid draws are on, or just shows
	/// a notice.
	/// </summary>
	private void OnDo()
	{
		if(MoveOver)
		{
			return;
		}
		if(LotteryRefreshTimes > 0)
		{
			UISystem.Instance.ShowLoading(this.gameObject);
			UserCash = false;
			WWWForm w = new WWWForm();
			w.AddField("New", 1);
			HttpClient.Instance.Request(Url.FIELDOFHONOR_PUBDO, w, OnDoResult);
		}
		else
		{
			if(LotteryCashSwitch)
			{	 
				// UserCashDo receives the box's button value and only sends the paid request when
				// that value is 1.
				UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_Buy_MsgBox",(layer)=>{
					Agree_Cancel_Buy_MsgBox agree_Cancel_Puy = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
					agree_Cancel_Puy.Init("FieldOfHonorPubUseCash",new string[] {LotteryCash.ToString()});
					agree_Cancel_Puy.SetCallback(UserCashDo);
				});
			}
			else
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",(layer)=>{
					Alpha_MsgBox alpha_Box = layer.GetComponent<Alpha_MsgBox>();
					alpha_Box.Init("FieldOfHonorPubViewCurrentTimes", "dialog_sclose");
				});
			}
		}		
	}
		
	/// <summary>
	/// Sends a paid draw request, with UseCash=1 next to New=1, when the confirm box returns 1. Any
	/// other value does nothing.
	/// </summary>
	private void UserCashDo(int i)
	{
		if(i==1)
		{
			UISystem.Instance.ShowLoading(this.gameObject);
			WWWForm w = new WWWForm();
			w.AddField("UseCash", 1);
			w.AddField("New", 1);
			
			UserCash = true;
			HttpClient.Instance.Request(Url.FIELDOFHONOR_PUBDO, w, OnDoResult);
		}
	}
				
	
	/// <summary>
	/// Award object from the last draw reply, read later by showRewardView when the reels stop.
	/// </summary>
	private JsonData reward;
	/// <summary>
	/// Handles a draw reply. It takes off the local cash for a paid draw, refreshes the owner's
	/// display and keeps the award. It starts the spin only if all three result strings are keys of
	/// DoResultData, so an unknown string means no spin and no reward box.
	/// </summary>
	private void OnDoResult(Response res)
	{
		UISystem.Instance.OnLoadOK(this.gameObject);
		if (res.Success)
		{
			Debug.Log(res.Data.ToJson());
			
			if(LotteryCashSwitch)
			{
				if(UserCash)
				{
					UserData.Instance.Info.Cash -= LotteryCash;
				}
			}

			OnRefreshCashAndPoint(1);
			reward = res.Data["Award"];

			int selected1;
			int selected2;
			int selected3;

			// Each Result entry goes through ToString() and must match a dictionary key exactly,
			// such as "Cash1".
			if(DoResultData.TryGetValue(res.Data["Result"][0].ToString(), out selected1) == true
			   && DoResultData.TryGetValue(res.Data["Result"][1].ToString(), out selected2) == true
			   && DoResultData.TryGetValue(res.Data["Result"][2].ToString(), out selected3) == true)
			{
				Test(selected1,selected2,selected3);

				m_Sprite_Do.spriteName = "bg15";
				
				// One-shot press animation: bg15, then q3_2 after 0.1s, then bg15 again after
				// another 0.1s.
				InvokeRepeating("ShowDoDown",0.1f,0.1f);

				FieldOfHonorModal.Instance.ShowMovePic = true; 
			}
		}
	}
	
	private static UISystem.OnLayerCreate ps;
	private static UISystem.OnLayerCreate pt;
	
	/// <summary>
	/// Refreshes the panel from the server and shows one reward box. Only the first key found
	/// counts, in the order LeaguePoint, Cash, Refresh, and a box saying nothing was won if none is
	/// found.
	/// </summary>
	private void showRewardView()
	{
		OnPubInfo();
		
		if(reward.Contains("LeaguePoint") == true)
		{
			UserData.Instance.Info.LeaguePoint += int.Parse(reward["LeaguePoint"].ToString());
			
			// Local league points are capped at 1,000,000,000.
			if(UserData.Instance.Info.LeaguePoint > 1000000000)
			{
				UserData.Instance.Info.LeaguePoint = 1000000000;
			}
			
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",(layer)=>{
				Alpha_MsgBox da = layer.GetComponent<Alpha_MsgBox>();
				da.setInfoText(Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubResultPoint"),new string[]{reward["LeaguePoint"].ToString()}));
				da.SetCallback(OnRefreshCashAndPoint);
			});
			return ;
		}
		
		if(reward.Contains("Cash") == true)
		{
			UserData.Instance.Info.Cash += int.Parse(reward["Cash"].ToString());
			
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",(layer)=>{
				Alpha_MsgBox da = layer.GetComponent<Alpha_MsgBox>();
				da.setInfoText(Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubResultCash"),new string[]{reward["Cash"].ToString()}));
				da.SetCallback(OnRefreshCashAndPoint);
			});		
			return ;
		}
		
		// Draw refreshes are not added locally here. The new count arrives through the OnPubInfo
		// call at the start of this method.
		if(reward.Contains("Refresh") == true)
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",(layer)=>{
				Alpha_MsgBox da = layer.GetComponent<Alpha_MsgBox>();
				da.setInfoText(Common.FillString(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubResultTicket"),new string[]{reward["Refresh"].ToString()}));
				da.SetCallback(OnRefreshCashAndPoint);
			});				
			return ;
		}
		
		// This box sets no callback, so closing it does not refresh the owner's display.
		UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox",(layer)=>{
			Alpha_MsgBox da = layer.GetComponent<Alpha_MsgBox>();
			da.setInfoText(Singleton<LanguageSystem>.Instance.IDTable.GetUIString("FieldOfHonorPubResultNothing"));
		});
	}
	
	/// <summary>
	/// Sets the callback that OnRefreshCashAndPoint calls.
	/// </summary>
	public void setBackFun(RefreshCashAndPoint back)
	{
		RefreshCash = back;
	}
	
	/// <summary>
	/// The int argument is ignored. It is only there to match the message box callback type, and
	/// the call is skipped when no callback has been set.
	/// </summary>
	private void OnRefreshCashAndPoint(int t)
	{
		if (RefreshCash != null)
		{
			RefreshCash();
		}
	}

	/// <summary>
	/// Cancels itself so it runs only once, then schedules ShowDoUp.
	/// </summary>
	private void ShowDoDown()
	{
		CancelInvoke("ShowDoDown");
		m_Sprite_Do.spriteName = "q3_2";
		InvokeRepeating("ShowDoUp",0.1f,0.1f);
	}

	/// <summary>
	/// Puts the button sprite back and cancels itself, so it also runs only once.
	/// </summary>
	private void ShowDoUp()
	{
		m_Sprite_Do.spriteName = "bg15";
		CancelInvoke("ShowDoUp");
	}
	
	
	/// <summary>
	/// Requests the current panel state, and the reply goes to OnPubInfoBack and then InitData.
	/// </summary>
	private void OnPubInfo()
	{
		HttpClient.Instance.Request(Url.FIELDOFHONOR_PUBRESULT,null, OnPubInfoBack);
	}
	
	private void OnPubInfoBack(Response res)
	{
		if (null == res)
		{
			return;
		}
		if (res.Success)
		{
			Debug.Log(res.Data.ToJson());
			InitData(res.Data);
		}
	}
	
	/// <summary>
	/// Refetches the state both when the app pauses and when it resumes, since the flag is not
	/// checked.
	/// </summary>
	void OnApplicationPause(bool pause)
	{
		OnPubInfo();
	}
}
