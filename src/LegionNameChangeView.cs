/*
 * Dialog for renaming the legion. Init shows the current name and sets the input length limit from
 * the client language. Confirm screens a copy of the typed text: it lowercases it, then turns
 * ChatRex pattern hits, a set of symbols and sensitive words into "*". Any "*" or backslash in the
 * result rejects the name. Otherwise the player confirms, and the text as typed is posted. On
 * success the new name is broadcast, user info is requested again and the dialog closes.
 */
using UnityEngine;
using System.Text.RegularExpressions;
public class LegionNameChangeView : MonoBehaviour
{
    GameObject m_objMenuSetInterface;

    public UILabel oldName;
    public UILabel newname;
    public UIInput newNameInput;//输入新昵称
    string NameInfo;

	public float m_fKeyboardHeight = 20;
	string keyboardText = string.Empty;
	bool ifShowKeyboard = true;
    public void Init(GameObject obj)
    {
        NameInfo = string.Empty;
        oldName.text = UserData.Instance.Legions.m_pobjData["MyLegion"]["Name"].ToString();
        m_objMenuSetInterface = obj;

        // Limits: 12 characters for "EN", 6 for "ZH_CN" and 28 for any other language.
        if (GameClient.Instance.m_strLanguage == "EN")
        {
            newNameInput.maxChars = 12;
        }
        else if (GameClient.Instance.m_strLanguage == "ZH_CN")
        {
            newNameInput.maxChars = 6;
        }
        else
        {
            newNameInput.maxChars = 28;
        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    void OnClickCancel()
    {
        Destroy(gameObject);
    }

    void OnClickConfirm()
    {
        // msg is only a screening copy; the request sends newname.text unchanged.
        string msg = newname.text;
		// Empty input shows the "newNameInfo" prompt instead of screening.
		if (newname.text != string.Empty)
		{
			msg = msg.Replace("<br>", string.Empty);
			msg = msg.Replace("<br/>", string.Empty);
			// Newlines become "<br>", whose angle brackets are later replaced, so "a\nb" ends as
			// "a*br*b" and is rejected.
			msg = msg.Replace("\n", "<br>");
			// Lowercased before the pattern passes, so these patterns see only lowercase letters.
			msg = msg.ToLower();

			msg = Regex.Replace(msg, ChatRex.reg_en1, "*");
			msg = Regex.Replace(msg, ChatRex.reg_en2, "*");
			msg = Regex.Replace(msg, ChatRex.reg_en3, "*");
			msg = Regex.Replace(msg, ChatRex.reg_en4, "*");
			msg = Regex.Replace(msg, ChatRex.reg_en5, "*");
			msg = Regex.Replace(msg, ChatRex.reg_en6, "*");
			msg = Regex.Replace(msg, ChatRex.reg_en7, "*");
			msg = Regex.Replace(msg, ChatRex.reg_en8, "*", RegexOptions.IgnoreCase);
			msg = Regex.Replace(msg, ChatRex.reg_en9, "*", RegexOptions.IgnoreCase);
			// Each listed symbol becomes "*", so "ab.c" turns into "ab*c".
			msg = msg.Replace("…", "*");
			msg = msg.Replace("%", "*");
			msg = msg.Replace("￥", "*");
			msg = msg.Replace("#", "*");
			msg = msg.Replace("@", "*");
			msg = msg.Replace("（", "*");
			msg = msg.Replace("）", "*");
			msg = msg.Replace("—", "*");
			msg = msg.Replace("+", "*");
			msg = msg.Replace("=", "*");
			msg = msg.Replace("-", "*");
			msg = msg.Replace("^", "*");
			msg = msg.Replace(".", "*");
			msg = msg.Replace(",", "*");
			msg = msg.Replace("。", "*");
			msg = msg.Replace("，", "*");
			msg = msg.Replace("；", "*");
			msg = msg.Replace("‘", "*");
			msg = msg.Replace("：", "*");
			msg = msg.Replace("“", "*");
			msg = msg.Replace("”", "*");
			msg = msg.Replace("、", "*");
			msg = msg.Replace("{", "*");
			msg = msg.Replace("}", "*");
			msg = msg.Replace("<", "*");
			msg = msg.Replace(">", "*");
			msg = msg.Replace("?", "*");
			msg = msg.Replace("!", "*");
			msg = msg.Replace("！", "*");
			msg = msg.Replace("|", "*");
			msg = msg.Replace("/", "*");
			msg = msg.Replace("$", "*");
			msg = msg.Replace("€", "*");
			msg = msg.Replace("W", "*");
			msg = msg.Replace("÷", "*");
			msg = msg.Replace("×", "*");
			msg = msg.Replace("®", "*");
			msg = msg.Replace("©", "*");
			msg = msg.Replace("√", "*");
			msg = msg.Replace("℅", "*");
			msg = msg.Replace("¶", "*");
			msg = msg.Replace("∆", "*");
			msg = msg.Replace("™", "*");
			msg = msg.Replace("¿", "*");
			msg = Singleton<LanguageSystem>.Instance.Sensitive.Filter(msg);

			// Backslashes are not replaced above, so they are checked separately here.
			bool isContainBack = false;
			char[] mchar = msg.ToCharArray();
			for (int i = 0; i < mchar.Length; ++i)
			{
				if (mchar[i] == '\\')
					isContainBack = true;
			}

			// A "*" the player typed rejects the name too, since the check cannot tell it from one
			// added by the filters.
			if (msg.Contains("*") || isContainBack)
			{
				UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
				{
					Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
					box.Init("敏感字", "dialog_sclose");
				});
				return;
			}
			UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
			{
				Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox>();
				box.Init("LegionNameSettingsInfo");
				// Only ret == 1 sends the request; any other value just leaves the dialog open.
				box.SetCallback(delegate(int ret)
				{
					if (ret == 1)
					{
						WWWForm form = new WWWForm();
						form.AddField("Name", newname.text);
						// Saved so the reply handler can broadcast the name that was sent.
						NameInfo = newname.text;
						HttpClient.Instance.Request(Url.LEGION_CHANGENAME, form, OnChangename);
					}
				});
			});
		}
		else
		{
			UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
			{
				Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
				box.Init("newNameInfo", "dialog_sclose");
			});
		}
    }

    void OnChangename(Response res)
    {
       	UISystem.Instance.OnLoadOK(gameObject);
       	
       // On failure the dialog stays open and only a log line is written.
       if (res.NetError || !res.Success)
       {
           DebugLog.Log("agree friend apply failure");
           return;
       }       
       // Listeners receive the new name as the message argument.
       UISystem.Instance.BroadcastMessage("ChangeLegionNameOver", NameInfo);

       UserData.Instance.RequestUserInfo();
       Destroy(gameObject);
	}
}
