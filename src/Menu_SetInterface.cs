/*
 * Runs the settings menu. OnLoad shows the current avatar and sets each of the four toggles by
 * calling the same handlers its buttons use. It also caches the clear button in a static field
 * that the avatar picker hides and restores. The avatar picker and name dialog are created as
 * children in m_objHeadersSet, and OnRetrun closes an open child first. Select changes the avatar
 * only locally; it reaches the server when the menu is left.
 */
using System;
using UnityEngine;
using LitJson;

public class Menu_SetInterface : MonoBehaviour
{
	public GameObject m_objHeadersSetPrefab;
	public GameObject m_objNameSetPrefab;
	private GameObject m_objHeadersSet;
	public UITexture m_uiTexHeader;

	public UISprite m_pobjBGMOn;
	public UISprite m_pobjBGMOff;
	public UISprite m_pobjSFXOn;
	public UISprite m_pobjSFXOff;
	public UISprite m_pobjAutoBattleOn;
	public UISprite m_pobjAutoBattleOff;
	public UISprite m_pobjAutoRecordOn;
	public UISprite m_pobjAutoRecordOff;
	public UIButton m_Button_Clear;

	/// <summary>
	/// Static, so it is shared by every instance. It is set only while null, so it keeps the first
	/// instance's button.
	/// </summary>
	public static GameObject m_Button_ClearEx = null;

    private void OnLoad(UISystem.LoadOperation op)
    {
		if (UserData.Instance.Info != null) {
			ResourceSystem.Load(Common.GetCardHeadPath( UserData.Instance.Info.Avatar,UserData.Instance.Info.Sex.ToString()), delegate(UnityEngine.Object asset)
			                    {
				m_uiTexHeader.mainTexture = asset as Texture;
			});
		}

		// Calling the handler also writes the value back, so a volume of 0.4 is normalized to 1.
		if (AudioSystem.BGMVolume>0) {
			OnBGMOn();
		}else{
			OnBGMOff();
		}

		if (AudioSystem.SFXVolume>0) {
			OnSFXOn();
		}else{
			OnSFXOff();
		}

		if (UserSettings.AutoBattle) {
			OnAutoBattleOn();
		}else{
			OnAutoBattleOff();
		}
		if (UserSettings.IsKamcord) {
			OnAutoRecordOn();
		}else{
			OnAutoRecordOff();
		}

		if(m_Button_ClearEx == null){
			m_Button_ClearEx = transform.FindChild("rightBtns/clear").gameObject;
		}

		// Turning the button off and then on runs its disable and enable callbacks again.
		m_Button_Clear.gameObject.SetActive (false);
		m_Button_Clear.gameObject.SetActive (true);

    }

	public void Select(string cardid){
		ResourceSystem.Load(Common.GetCardHeadPath( cardid,UserData.Instance.Info.Sex.ToString()), delegate(UnityEngine.Object asset)
		                    {
			m_uiTexHeader.mainTexture = asset as Texture;
		});
		UserData.Instance.Info.Avatar = cardid;
	}
    
	void OnApplicationPause(bool pause)
	{
		DebugLog.Log ("OnApplicationPause = " + pause);
		if (pause) {
			return;
		}
	}
    private void OnClickChangeHeader(){
		m_objHeadersSet = GameObject.Instantiate (m_objHeadersSetPrefab) as GameObject;
		m_objHeadersSet.transform.parent = this.gameObject.transform;
		m_objHeadersSet.transform.localScale = Vector3.one;
		// A z of -10 places the child panel in front of the menu.
		m_objHeadersSet.transform.localPosition = new Vector3 (0, 0, -10);
		m_objHeadersSet.GetComponent<HeadersInterface> ().Init (this.gameObject);
	}

	private void OnClickChangeName(){
		m_objHeadersSet = GameObject.Instantiate (m_objNameSetPrefab) as GameObject;
		m_objHeadersSet.transform.parent = this.gameObject.transform;
		m_objHeadersSet.transform.localScale = Vector3.one;
		m_objHeadersSet.transform.localPosition = new Vector3 (0, 0, -10);
		m_objHeadersSet.GetComponent<NameChangePrefab> ().Init (this.gameObject);
	}

	private void OnRetrun(){
		// Going back is two-staged: an open child panel closes first, and only otherwise is the
		// avatar saved and the menu left.
		if (m_objHeadersSet!= null) {
			Destroy (m_objHeadersSet);
			m_objHeadersSet = null;
			// Restores the clear button, which the avatar picker hid.
			m_Button_Clear.gameObject.SetActive (true);
		} else {

			WWWForm _form = new WWWForm();
			_form.AddField("Avatar",UserData.Instance.Info.Avatar);
			// The reply goes to OnAckEditAvatar, whose body is empty.
			HttpClient.Instance.Request("user.php?do=EditAvatar", _form, OnAckEditAvatar);
			
			UISystem.Instance.Backward (this.gameObject);
		}


    }

	void OnAckEditAvatar(Response res){
		
	}

	private void OnClear(){
		GameClient.Instance.clearVersion ();
		UserInfoNotice.ifHeadClear = true;
		UserData.Instance.RequestUserInfo ();
		// The header reloads after a fixed 2 seconds, not when the user info request completes.
		Invoke ("ShowHeadInfo", 2.0f);
	}

	private void ShowHeadInfo(){
		// CancelInvoke drops any other pending calls to this method, so several Clear clicks
		// within 2 seconds end in a single reload.
		CancelInvoke("ShowHeadInfo");
		ResourceSystem.Load(Common.GetCardHeadPath( UserData.Instance.Info.Avatar,UserData.Instance.Info.Sex.ToString()), delegate(UnityEngine.Object asset)
		                    {
			m_uiTexHeader.mainTexture = asset as Texture;
		});

	}


	/// <summary>
	/// Each pair of handlers swaps the two button sprites and writes the setting, so the visuals
	/// and the stored value change together.
	/// </summary>
	private void OnBGMOn(){
		m_pobjBGMOn.spriteName = "kaihong";
		m_pobjBGMOff.spriteName = "guanhui";
		AudioSystem.BGMVolume = 1f;
	}

	private void OnBGMOff(){
		m_pobjBGMOn.spriteName = "kaihui";
		m_pobjBGMOff.spriteName = "guanhong";
		AudioSystem.BGMVolume = 0f;
	}

	private void OnSFXOn(){
		m_pobjSFXOn.spriteName = "kaihong";
		m_pobjSFXOff.spriteName = "guanhui";
		AudioSystem.SFXVolume = 1f;
	}

	private void OnSFXOff(){
		m_pobjSFXOn.spriteName = "kaihui";
		m_pobjSFXOff.spriteName = "guanhong";
		AudioSystem.SFXVolume = 0f;
	}

	private void OnAutoBattleOn(){
		m_pobjAutoBattleOn.spriteName = "kaihong";
		m_pobjAutoBattleOff.spriteName = "guanhui";
		UserSettings.AutoBattle = true;
	}

	private void OnAutoBattleOff(){
		m_pobjAutoBattleOn.spriteName = "kaihui";
		m_pobjAutoBattleOff.spriteName = "guanhong";
		UserSettings.AutoBattle = false;
	}

	private void OnAutoRecordOn(){
		m_pobjAutoRecordOn.spriteName = "kaihong";
		m_pobjAutoRecordOff.spriteName = "guanhui";
		UserSettings.IsKamcord = true;
	}
	
	private void OnAutoRecordOff(){
		m_pobjAutoRecordOn.spriteName = "kaihui";
		m_pobjAutoRecordOff.spriteName = "guanhong";
		UserSettings.IsKamcord = false;
	}
	
}
