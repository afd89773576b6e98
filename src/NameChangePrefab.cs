/*
 * Runs the nickname change dialog. Init shows the current name and limits input to 12 characters
 * for EN and 28 otherwise. Confirm passes a lowercased copy of the text through replacements that
 * turn listed patterns and symbols into "*". If that copy ends up with any "*" or a backslash, an
 * alert is shown instead of a request. Otherwise a confirm box sends the unfiltered text to the
 * server, and OnChangename refreshes user data and reconnects chat on success.
 */
using System;
using UnityEngine;
using LitJson;

public class NameChangePrefab : MonoBehaviour
{
    private GameObject m_objMenuSetInterface;
    public UILabel oldName;
    public UILabel newname;
    public UIInput newNameInput;
    public float m_fKeyboardHeight = 20f;
    private string keyboardText = string.Empty;
    private bool ifShowKeyboard = true;
    public void Init(GameObject obj) {
        oldName.text = UserData.Instance.Info.NickName;
        m_objMenuSetInterface = obj;
        if (GameClient.Instance.m_strLanguage == "EN")
        {
            newNameInput.maxChars = 12;
        }
        else {
            newNameInput.maxChars = 28;
        }
    }

    void Update()
    {
    }

    private void OnClickCancel(){
        Destroy(base.gameObject);
    }

    private void OnClickConfirm()
    {
        // The check reads the newname label, not newNameInput.
        if (newname.text != string.Empty)
        {
            string inputString = newname.text;
            // Existing br tags are removed before newlines are turned into "<br>". Since "<" and
            // ">" later become "*", any newline causes rejection: "a\nb" becomes "a<br>b" and then
            // "a*br*b".
            inputString = inputString.Replace("<br>", string.Empty);
            inputString = inputString.Replace("<br/>", string.Empty);
            inputString = inputString.Replace("\n", "<br>");
            // Lowercasing happens before the pattern checks, so the patterns see only lowercase
            // text; the last two also ignore case.
            inputString = inputString.ToLower();
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en1, "*");
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en2, "*");
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en3, "*");
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en4, "*");
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en5, "*");
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en6, "*");
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en7, "*");
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en8, "*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            inputString = System.Text.RegularExpressions.Regex.Replace(inputString, ChatRex.reg_en9, "*", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            // Each listed symbol becomes "*", so any one of them in the name leads to rejection
            // below.
            inputString = inputString.Replace("…", "*");
            inputString = inputString.Replace("%", "*");
            inputString = inputString.Replace("￥", "*");
            inputString = inputString.Replace("#", "*");
            inputString = inputString.Replace("@", "*");
            inputString = inputString.Replace("（", "*");
            inputString = inputString.Replace("）", "*");
            inputString = inputString.Replace("—", "*");
            inputString = inputString.Replace("+", "*");
            inputString = inputString.Replace("=", "*");
            inputString = inputString.Replace("-", "*");
            inputString = inputString.Replace("^", "*");
            inputString = inputString.Replace(".", "*");
            inputString = inputString.Replace(",", "*");
            inputString = inputString.Replace("。", "*");
            inputString = inputString.Replace("，", "*");
            inputString = inputString.Replace("；", "*");
            inputString = inputString.Replace("‘", "*");
            inputString = inputString.Replace("：", "*");
            inputString = inputString.Replace("“", "*");
            inputString = inputString.Replace("”", "*");
            inputString = inputString.Replace("、", "*");
            inputString = inputString.Replace("{", "*");
            inputString = inputString.Replace("}", "*");
            inputString = inputString.Replace("<", "*");
            inputString = inputString.Replace(">", "*");
            inputString = inputString.Replace("?", "*");
            inputString = inputString.Replace("!", "*");
            inputString = inputString.Replace("！", "*");
            inputString = inputString.Replace("|", "*");
            inputString = inputString.Replace("/", "*");
            inputString = inputString.Replace("$", "*");
            inputString = inputString.Replace("€", "*");
            inputString = inputString.Replace("W", "*");
            inputString = inputString.Replace("÷", "*");
            inputString = inputString.Replace("×", "*");
            inputString = inputString.Replace("®", "*");
            inputString = inputString.Replace("©", "*");
            inputString = inputString.Replace("√", "*");
            inputString = inputString.Replace("℅", "*");
            inputString = inputString.Replace("¶", "*");
            inputString = inputString.Replace("∆", "*");
            inputString = inputString.Replace("™", "*");
            inputString = inputString.Replace("¿", "*");
            
            // The result of this filter is checked for "*" below along with everything else, so
            // any "*" it yields also rejects the name.
            inputString = Singleton<LanguageSystem>.Instance.Sensitive.Filter(inputString);

            bool hasReverseBar = false;
            char[] chars = inputString.ToCharArray();
            for (int i = 0; i < chars.Length; i++)
            {
                if (chars[i] == '\\')
                {
                    hasReverseBar = true;
                }
            }

            // A "*" typed by the user is rejected the same way as a replaced character.
            if (inputString.Contains("*") || hasReverseBar)
            {
                UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                {
                    Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                    msgBox.Init("敏感字", "dialog_sclose");
                });
                return;
            }

            UISystem.Instance.CreateMessageBox("CommonWindows/Agree_Cancel_MsgBox", delegate(GameObject layer)
            {
                Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                msgBox.Init("settingsInfo");
                msgBox.SetCallback(delegate(int ret)
                {
                    // Only a return value of 1 counts as agreement; any other value closes without
                    // a request.
                    if (ret == 1)
                    {
                        WWWForm _form = new WWWForm();
                        // The filtered copy serves only as a gate, so the raw label text is what
                        // the server receives.
                        _form.AddField("NickName", newname.text);
                        HttpClient.Instance.Request("user.php?do=ChangeNick", _form, OnChangename);
                        // The dialog navigates back right after sending, without waiting for the
                        // reply.
                        UISystem.Instance.Backward(this.gameObject);
                    }
                });
            });
        }
        else {
            UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("newNameInfo", "dialog_sclose");
            });
        }
    }

    /// <summary>
    /// On failure, the handler only logs. On success, it requests fresh user info, restarts the
    /// chat connection and destroys this dialog.
    /// </summary>
    void OnChangename(Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            DebugLog.Log("agree friend apply failure");
            return;
        }
        UserData.Instance.RequestUserInfo();
        
        ChatCenter.Instance.Disconnect();
        ChatCenter.Instance.ConnectChat();
        Destroy(gameObject);
    }
}
