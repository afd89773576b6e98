/*
 * Betting dialog for a guess on one player. Init parses the odds and fills the labels, and
 * OnSliderChange maps the slider position to a stake and shows the expected return. The stake runs
 * from 100 up to half the user's league points, capped at 500,000,000. OnOk sends the chosen stake
 * and player ID. On success, OnOkResult stores the new point balance, hides the dialog, runs the
 * callback given to SetBack and refreshes the main view.
 */
using UnityEngine;
public class FieldOfHonorGuessDetailSmallView : MonoBehaviour
{
	public UILabel m_Label_MyMoney;
	public UILabel m_Label_UseMoney;
	public UILabel m_Label_UseMinMoney;
	public UILabel m_Label_UseMaxMoney;
	public UILabel m_Label_WillGetMoney;
	public UILabel m_Label_Info;
	
	public UISlider slider;
	//最大
	int max;
	//最小
	int min = 100;
	//当前
	int current;
	
	//赔率
	float _rate ;
	
	//竞猜对象的ID
	public string Uid;
	public delegate void RefreshInfo();
	private RefreshInfo callBack;
	void Start ()
	{
	}
	
	private void DefauleView ()
	{
		m_Label_MyMoney.text = string.Empty;
		string[] str = {string.Empty};
		m_Label_UseMoney.text = Common.FillString (Singleton<LanguageSystem>.Instance.IDTable.GetUIString ("FieldOfHonorUseMoneyByGuess"), str);
		m_Label_UseMinMoney.text = "100";
		m_Label_UseMaxMoney.text = (UserData.Instance.Info.LeaguePoint / 2).ToString ();
		if (int.Parse (m_Label_UseMaxMoney.text) >= 1000000) {
			string temp = m_Label_UseMaxMoney.text;
			// Large amounts are shortened to millions with two truncated decimals, so 1234567
			// becomes "1" + "." + "23" + "m" = "1.23m".
			m_Label_UseMaxMoney.text = temp.Substring (0, temp.Length - 6) + "." + temp.Substring (temp.Substring (0, temp.Length - 6).Length, 2) + "m";
		}
		m_Label_WillGetMoney.text = string.Empty;
		// max is set here, so DefauleView must run before OnSliderChange; for example, 3000 points
		// gives a max of 1500.
		max=UserData.Instance.Info.LeaguePoint/2;
		if(max>=500000000)
		{
			max=500000000;
		}
		m_Label_Info.text =Singleton<LanguageSystem>.Instance.IDTable.GetUIString ("FieldOfHonorGuessViewInfo");
	}
	
	void Update ()
	{
	}
	
	public void Init (string rate, string uid)
	{
		// float.Parse throws if rate is not a valid number.
		_rate = float.Parse (rate);
		Uid = uid;
		DefauleView ();
		
		m_Label_MyMoney.text = UserData.Instance.Info.LeaguePoint.ToString ();
		if (int.Parse (m_Label_MyMoney.text) >= 1000000) {
			string temp = m_Label_MyMoney.text;
			m_Label_MyMoney.text = temp.Substring (0, temp.Length - 6) + "." + temp.Substring (temp.Substring (0, temp.Length - 6).Length, 2) + "m";
		}
		
		// Shows the rounded-up return for the minimum stake, but the OnSliderChange call below
		// overwrites it with a truncated value.
		m_Label_WillGetMoney.text = Mathf.Ceil ((float)(min * _rate*0.95)).ToString ();
		slider.sliderValue = 0;
		OnSliderChange ();
	}
	//滑动条
	private void OnSliderChange ()
	{
		// Maps a slider value from 0 to 1 linearly onto min through max: with max 1500, a value of
		// 0.5 gives 700 + 100 = 800. When max is below 100, the clamp makes current equal max.
		current = (int)((max - min) * slider.sliderValue) + min;
		if(current>=max)
		{
			current=max;
		}
		string[] str = {current.ToString ()};
		Debug.Log ("current:" + current.ToString ());
		m_Label_UseMoney.text = Common.FillString (Singleton<LanguageSystem>.Instance.IDTable.GetUIString ("FieldOfHonorUseMoneyByGuess"), str);
		// The return is 95% of stake times odds, truncated; a stake of 800 at rate 2 gives 1520.
		m_Label_WillGetMoney.text = ((int)(current * _rate*0.95)).ToString ();
		if (int.Parse (m_Label_WillGetMoney.text) >= 1000000) {
			string temp = m_Label_WillGetMoney.text;
			m_Label_WillGetMoney.text = temp.Substring (0, temp.Length - 6) + "." + temp.Substring (temp.Substring (0, temp.Length - 6).Length, 2) + "m";
		}
	}
	//竞猜确定
	private void OnOk ()
	{
		UISystem.Instance.ShowLoading (this.gameObject);
		WWWForm form = new WWWForm ();
		form.AddField ("Winner",Uid);
		form.AddField ("LeaguePoint",current);
		Debug.Log ("Winner:" + Uid);
		Debug.Log ("LeaguePoint" + current);
		HttpClient.Instance.Request (Url.FIELDOFHONOR_GUESS, form, OnOkResult);
	}
	public void SetBack(RefreshInfo b)
	{
		callBack = b;
	}
	
	private void OnOkResult (Response res)
	{
		UISystem.Instance.OnLoadOK (this.gameObject);
		if (res.Success) {
			this.gameObject.SetActive (false);
			// The balance is taken from the server reply rather than by subtracting the stake
			// locally.
			UserData.Instance.Info.LeaguePoint = int.Parse (res.Data["LeaguePointNow"].ToString ());
			if (callBack != null) {
				callBack ();
			}
			FieldOfHonorModal.Instance.mainView.SetCashAndFieldMoney ();
			FieldOfHonorModal.Instance.mainView.m_GuessView.SetHeadGuessTips (Uid);
		}
	}
	//竞猜取消
	private void OnCancel ()
	{
		// Only hides the dialog; no request is sent and the stake is not reset.
		this.gameObject.SetActive (false);
	}
}
