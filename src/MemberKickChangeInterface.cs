/*
 * Confirmation dialog that either kicks a member or transfers leadership to them, chosen by the
 * type string given to Init ("Kick" or "Change"). Any other type leaves the text unset and makes
 * save do nothing. Init stores the parent member view and target uid, and save posts the matching
 * request with that uid. A successful kick refreshes the parent list and returns from it; a
 * successful transfer closes the parent and the legion member interface. A failed kick destroys
 * the dialog, while a failed transfer leaves it open.
 */
using UnityEngine;

public class MemberKickChangeInterface : MonoBehaviour
{
	public StringIDLabel Info;
    public StringIDLabel warming;
    private MemberViewInterface parentscript;
    private string type;
    private string Uid;
	public void Init( MemberViewInterface  parentscript,string Uid,string Namee,string type)
	{
        this.parentscript = parentscript;
        this.type = type;
        this.Uid = Uid;

		// Default sizes; for "ZH_CN" the Info label's scale is also set to 40 below.
		Info.FontSize = new Vector2(50, 50);
		warming.FontSize = new Vector2(30, 30);
		if (type == "Kick")
		{
			string[] vars = new string[1];
			vars[0] = Namee;
			Info.stringID = "blackTip";
			Info.Format(vars);
			if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "ZH_CN")
			{
				Debug.LogError("++++++++++++++++CN");
				Info.gameObject.transform.localScale = new Vector3(40f, 40f, 0);
			}
			// The kick text has no warning line, and the transfer text shows "resellTipWarning".
			warming.gameObject.SetActive(false);
		}
		else if (type == "Change")
		{
			string[] vars = new string[1];
			vars[0] = Namee;
			Info.stringID = "resellTip";
			Info.Format(vars);
			if (Singleton<LanguageSystem>.Instance.CurrentLanguage == "ZH_CN")
			{
				Debug.LogError("++++++++++++++++CN");
				Info.FontSize = new Vector2(40, 40);
				Info.gameObject.transform.localScale = new Vector3(40f, 40f, 0);
			}
			warming.gameObject.SetActive(true);
			warming.stringID = "resellTipWarning";
		}
	}

    public void OnClickSave()
    {
        if (type == "Kick")
        {
            WWWForm form = new WWWForm();
            // The kick posts the uid as "OutUid", and the transfer posts it as "TransferUid".
            form.AddField("OutUid", Uid);
            HttpClient.Instance.Request("legion.php?do=Out", form, OnAckKick);
            UISystem.Instance.ShowLoading(gameObject);
        }
        else if (type == "Change")
        {
            WWWForm form = new WWWForm();
            form.AddField("TransferUid", Uid);
            HttpClient.Instance.Request("legion.php?do=Transfer", form, OnAckChange);
			UISystem.Instance.ShowLoading(gameObject);
        }
    }

    public void OnClickBack()
    {
        Destroy(gameObject);
    }

    void OnAckKick(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            // A failed kick closes the dialog, unlike a failed transfer.
            Destroy(gameObject);
            return;
        }
        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
       {
           Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
           box.Init("MakeOutTip", "dialog_sclose");
           // The parent updates run inside the same callback that sets up the notice box.
           parentscript.UpdateList();//更新列表
           parentscript.OnClickReturn();
       });
    }//end void OnAckKick

    void OnAckChange(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
			return;
        }
        UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
        {
            Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
            box.Init("TransferAdmin", "dialog_sclose");
            // Called from within the notice box's setup callback.
            ChangeSuccess();
        });


    }//end void OnAckChange

    void ChangeSuccess()
    {
        parentscript.OnClickReturn();
        // Found by its instantiated name "LegionMemberInterface(Clone)", which must exist when the
        // transfer succeeds.
        GameObject legionmembers = GameObject.Find("LegionMemberInterface(Clone)");
        legionmembers.GetComponent<LegionMemberInterface>().OnClickBack();
    }// end void ChangeSuccess
}
