/*
 * Drives one slot in the deck-group list: its number sprite, its lock, its open label and its
 * selected highlight. Init chooses the look from the slot index, whether a war group exists, the
 * player level (gates at 15, 25 and 35) and whether a paid extra slot is priced. A click either
 * opens the group editor by storing the group id in EditCardModel and sending showNewCardGroupInfo
 * up the hierarchy, or starts a purchase. The static SelectedGroupItem is shared by all slots and
 * marks the one highlighted as the default group.
 */
using UnityEngine;
using LitJson;

public class NewCardGroupItem : MonoBehaviour
{
	public UISprite ui_Sprite_Lock;
	public UISprite ui_Sprite_Selected;
	public UISprite ui_Sprite_Num;
	public UISprite ui_Sprite_Flag;
	public StringIDLabel ui_Label_Open;
	/// <summary>
	/// Shared by every slot; Init sets it for the slot matching the default group, and
	/// setDefaultGroup moves it after the server accepts a change.
	/// </summary>
	public static NewCardGroupItem SelectedGroupItem;
	/// <summary>
	/// 列表序号
	/// </summary>
	public int id;
	/// <summary>
	/// 卡组数据
	/// </summary>
	public JsonData data;
	/// <summary>
	/// 该玩家拥有卡组总数
	/// </summary>
	public int GroupTotalMum;
	
	public GameObject m_Transform_Effect;
	

	public void Init(){
		
		m_Transform_Effect.gameObject.SetActive(false);
		ui_Sprite_Flag.spriteName = "cardIcon"+(id+1);
		ui_Sprite_Lock.gameObject.SetActive(false);
		// With WarGroupid "0" there is no war-group slot, so numbering starts at index 0 and the
		// sprite is "c" plus id+1.
		if(UserData.Instance.CardGroup.WarGroupid!=null&&UserData.Instance.CardGroup.WarGroupid=="0")
		{
			if(id==0)
			{
				ui_Label_Open.gameObject.SetActive(false);
				ui_Sprite_Num.spriteName="c1";
			}
			else if(id==1)
			{
				showOpen(15);
				ui_Sprite_Num.spriteName="c2";
			}
			else if(id==2)
			{
				showOpen(25);
				ui_Sprite_Num.spriteName="c3";
			}
			else if(id==3)
			{
				showOpen(35);
				ui_Sprite_Num.spriteName="c4";
			}
			else
			{
				ui_Sprite_Num.gameObject.SetActive(true);
				ui_Label_Open.gameObject.SetActive(false);
				ui_Sprite_Num.spriteName="c"+(id+1);
				// The last slot becomes the purchasable one when a price is set; for example,
				// GroupTotalMum 6 and RmbGroupCash 50 lock id 5 and show the price in the label.
				if(UserData.Instance.CardGroup.RmbGroupCash!=0 && id == GroupTotalMum-1)
				{
					ui_Sprite_Lock.gameObject.SetActive(true);
					ui_Sprite_Num.gameObject.SetActive(false);
					ui_Label_Open.gameObject.SetActive(true);
					ui_Label_Open.stringID = "晶钻开启卡组";
					string[] param = { UserData.Instance.CardGroup.RmbGroupCash.ToString() };
					ui_Label_Open.Format(param);
				}
			}	
				
		}
		else
		{
			// With a war group, slot 0 holds it and shows "b1" only when its GroupId equals
			// WarGroupid. Every other slot shifts down one number: id 1 shows "c1", and id 5 and
			// up show "c" plus id.
			if(id == 0) {
				if(UserData.Instance.CardGroup.WarGroupid==data["GroupId"].ToString())
				{
					ui_Sprite_Num.spriteName = "b1";
					ui_Label_Open.gameObject.SetActive(false);
					ui_Sprite_Num.MakePixelPerfect();
				}
			}
			else if(id==1)
			{
				ui_Label_Open.gameObject.SetActive(false);
				ui_Sprite_Num.spriteName="c1";
			}
			else if(id==2)
			{
				showOpen(15);
				ui_Sprite_Num.spriteName="c2";
			}
			else if(id==3)
			{
				showOpen(25);
				ui_Sprite_Num.spriteName="c3";
			}
			else if(id==4)
			{
				showOpen(35);
				ui_Sprite_Num.spriteName="c4";
			}
			else
			{
				ui_Sprite_Num.gameObject.SetActive(true);
				ui_Label_Open.gameObject.SetActive(false);
				ui_Sprite_Num.spriteName="c"+(id);
				if(UserData.Instance.CardGroup.RmbGroupCash!=0 && id == GroupTotalMum-1)
				{
					ui_Sprite_Lock.gameObject.SetActive(true);
					ui_Label_Open.gameObject.SetActive(true);
					ui_Sprite_Num.gameObject.SetActive(false);
					ui_Label_Open.stringID = "晶钻开启卡组";
					string[] param = { UserData.Instance.CardGroup.RmbGroupCash.ToString() };
					ui_Label_Open.Format(param);
				}
			}
		}
				
			
		showSelected(false);
		// Empty slots have no data and are never highlighted, even when DefaultGroup is empty.
		if(data != null && data["GroupId"].ToString() == UserData.Instance.Info.DefaultGroup)
		{
			SelectedGroupItem = this;
			showSelected(true);
		}
	}
	
	/// <summary>
	/// Level gate for one slot; for example, needLevel 25 at player level 20 hides the number and
	/// shows the lock plus a label formatted with "25".
	/// </summary>
	private void showOpen(int needLevel)
	{
		int playLevel = UserData.Instance.Info.Level;
		if( playLevel >= needLevel)
		{
			ui_Sprite_Num.gameObject.SetActive(true);
			ui_Label_Open.gameObject.SetActive(false);
			ui_Sprite_Lock.gameObject.SetActive(false);
		}
		else
		{
			ui_Sprite_Num.gameObject.SetActive(false);
			ui_Label_Open.gameObject.SetActive(true);
			ui_Sprite_Lock.gameObject.SetActive(true);
			string[] param = { needLevel.ToString() };
			ui_Label_Open.Format(param);
		}
	}
	
	private void OnSelected()
	{
		// The checks run in order: a visible open label means the slot is still level-gated, and a
		// visible lock means the paid slot. A slot that is already selected does nothing and an
		// empty slot shows a message. Only a filled, unselected slot sends the set-default
		// request.
		if(ui_Label_Open.gameObject.activeSelf)
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("当前卡组未开启","dialog_sclose");
            });
			return;
		}
		if(ui_Sprite_Lock.gameObject.activeSelf)
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(GameObject layer) {
                Agree_Cancel_Buy_MsgBox msgBox = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
				string[] param = { UserData.Instance.CardGroup.RmbGroupCash.ToString() };
                msgBox.Init("buyNewCardGroup", param);
				msgBox.SetCallback(buyCardGroup);
            });
			return;
		}
		if(SelectedGroupItem != null && SelectedGroupItem.id == id)
		{
			return;
		}
		if(data == null)
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("当前卡组为空","dialog_sclose");
            });
			return;
		}
		WWWForm param = new WWWForm();
		param.AddField("GroupId", data["GroupId"].ToString());
		HttpClient.Instance.Request(Url.SET_DEFAULTGROUP_URL, param, setDefaultGroup);
		
			
	}
	
	private void setDefaultGroup(Response res){
		// The highlight moves once the server has taken the new default.
		if(!res.Success) return;
		// Unity's bool conversion on the object also treats a destroyed previous slot as absent.
		if(SelectedGroupItem)
		{
			SelectedGroupItem.showSelected(false);
		}
		SelectedGroupItem = this;
		SelectedGroupItem.showSelected(true);
		
		// Kept in step locally so that a later Init or list rebuild highlights this slot without
		// another request.
		UserData.Instance.Info.DefaultGroup = data["GroupId"].ToString();
		UISystem.Instance.BroadcastMessage("UpdateAckUserInfo");
	}
	
	
	public void showSelected(bool b)
	{
		ui_Sprite_Selected.gameObject.SetActive(b);
	}
	
	void OnClick()
	{
		// Below level 35 a visible label means the slot is gated. From 35 up, the label is visible
		// only on the paid slot, and its active lock sends the click to the purchase branch
		// instead.
		if (UserData.Instance.Info.Level < 35 && ui_Label_Open.gameObject.activeSelf)
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer) {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("当前卡组未开启","dialog_sclose");
            });
			return;
		}
		if(ui_Sprite_Lock.gameObject.activeSelf)
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(GameObject layer) {
                Agree_Cancel_Buy_MsgBox msgBox = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
				string[] param = { UserData.Instance.CardGroup.RmbGroupCash.ToString() };
                msgBox.Init("buyNewCardGroup", param);
				msgBox.SetCallback(buyCardGroup);
            });
		}
		else
		{
			if(data != null){
				EditCardModel.Instance.CurrentEditCardGroupId = data["GroupId"].ToString();
			}else{
				// "0" tells showNewCardGroupInfo to open the editor in create mode for an empty
				// slot.
				EditCardModel.Instance.CurrentEditCardGroupId = "0";
			}
			// Reaches showNewCardGroupInfo on a parent, such as NewUICardGroup, which reads
			// CurrentEditCardGroupId.
			this.gameObject.SendMessageUpwards("showNewCardGroupInfo");
		}
	}
	
	private void buyCardGroup(int i){
		// Only a callback value of 1 sends the purchase; any other value just closes the dialog.
		if(1 == i)
		{
			UISystem.Instance.ShowLoading(this.gameObject);
			HttpClient.Instance.Request(Url.NEWCARDGROUP_BUYNEWCARD, null, buyCardGroupBack);
		}
	}
	
	private void buyCardGroupBack(Response res){
		// The loading view is closed before the result is checked, so it also closes on failure.
		UISystem.Instance.OnLoadOK(this.gameObject);
		if(res.NetError || !res.Success)
		{
			return;
		}
		// Cash is reduced locally by the slot price. BuyNewCard = 1 makes NewUICardGroup rebuild
		// the list even though the default group has not changed.
		UserData.Instance.Info.Cash = UserData.Instance.Info.Cash - UserData.Instance.CardGroup.RmbGroupCash;
		UserData.Instance.BuyNewCard = 1;
		UserData.Instance.RequestUserNewCardGroup();
		ui_Sprite_Lock.gameObject.SetActive(false);
		
	}
}
