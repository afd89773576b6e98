/*
 * Runs a two-step login: Init posts the device uid and token to the passport endpoint, and
 * OnPassportLogin handles the reply. On success it replaces the server list in m_arcSever, records
 * whether the player is new, and stores the "current" server through UserPassportData.writeArc and
 * PlayerPrefs. It clears the cached client version whenever the stored GS_ID changes. It then
 * builds a second form from the reply's "uinfo" block and keeps it in loginform and userInfo. For
 * returning players it posts that form to mpLogin, and OnLogin hands the response to the callback
 * Init stored.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;
using System.Text;
using System.Security.Cryptography;

public class ArcSDKAndriod : Singleton<ArcSDKAndriod>
{

    private static string ms_appid = "YOUR_APP_ID";
    private static string ms_appkey = "YOUR_APP_KEY";


    // 设备唯一标识码
    public string m_ARCUid = string.Empty;
    // 通讯邮
    public string m_ARCEmail = string.Empty;
    // 昵称
    public string m_ARCNickName = string.Empty;
    /// <summary>
    /// Server entries from the latest successful passport reply; cleared before each refill, so
    /// entries never accumulate across logins.
    /// </summary>
    public static List<JsonData> m_arcSever = new List<JsonData>();
    /// <summary>
    /// Taken from the reply's "new" field; when true, OnPassportLogin sends no mpLogin request.
    /// </summary>
    public static bool IsNewPlayer = false;
    public static bool isInit = false;
    /// <summary>
    /// Second-step form, kept here even when IsNewPlayer stops the request from being sent.
    /// </summary>
    public static WWWForm loginform;
    public static JsonData userInfo;
    // 服务器返回的用户身份Token
    public string m_ARCToken = string.Empty;
    // 登录状态
    public string m_ARCType = string.Empty;

    private bool m_bInit = false;
    public string m_strUID;
    public string m_strUserName;
    public string m_AdversitingID = string.Empty;
    /// <summary>
    /// Set by Init before its request goes out; invoked only from OnLogin.
    /// </summary>
    public HttpClient.OnResponse loginCallback;

    public void InitEx()
    {
    }
    /// <summary>
    /// The uid is sent three times, as uin, nickName and gameUid; the reply goes to OnPassportLogin
    /// rather than straight to callback.
    /// </summary>
    public void Init(HttpClient.OnResponse callback)
    {
        loginCallback = callback;

        WWWForm p = new WWWForm();

        p.AddField("plat", "elmenia");
        p.AddField("uin", Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
        p.AddField("nickName", Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
        p.AddField("gameUid", Singleton<ArcSDKAndriod>.Instance.m_ARCUid);
        p.AddField("gameToken", Singleton<ArcSDKAndriod>.Instance.m_ARCToken);
        p.AddField("gameId", 51);
        Debug.Log("xxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxxx + ArcSDKAndriod");
        p.AddField("userType", LoginRegisterUI.PWtype.ToString());
        Debug.Log(Singleton<ArcSDKAndriod>.Instance.m_ARCUid + "========request___________________________LOGIN///////////");
        string _tempUrl = GameClient.Instance.tempHost + "mpassport.php?do=plogin";
        HttpClient.Instance.RequestUrl(_tempUrl, p, new HttpClient.OnResponse(this.OnPassportLogin));
    }

    private void OnPassportLogin(Response ret)
    {
        // A null response ends the flow silently, and loginCallback is not called.
        if (ret == null)
        {
            return;
        }
        else
        {
            // No error path invokes loginCallback. If a box named LoginError already exists, this
            // failure logs out instead of stacking another box. Otherwise only messages containing
            // "token" are shown, and other errors return silently.
            if (ret.NetError || !ret.Success)
            {
                if (GameObject.Find("LoginError") != null)
                {
                    GameClient.Instance.Logout();
                    return;
                }
                if (ret.ErrorMessage.Contains("token"))
                {

                    UISystem.Instance.CreateMessageBox("CommonWindows/Alpha_MsgBox", delegate(GameObject layer)
                    {
                        Alpha_MsgBox script = layer.GetComponent<Alpha_MsgBox>();
                        script.gameObject.name = "LoginError";
                        script.setInfoText(ret.ErrorMessage);
                    });
                }
                return;
            }

            JsonData serverlist = ret.Data["list"];
            // The "new" field must be a JSON boolean for this cast.
            IsNewPlayer = (bool)ret.Data["new"];
            m_arcSever.Clear();
            for (int i = 0; i < serverlist.Count; i++)
            {
                m_arcSever.Add(serverlist[i]);
            }
            // writeArc also sets GameClient.m_strHost from GS_IP and updates the server-name
            // label.
            UserPassportData.writeArc(ret.Data["current"].ToJson());
            isInit = true;
            PlayerPrefs.SetString(UserPassportData.m_strPassPort, ret.Data["current"].ToJson());
            PlayerPrefs.Save();
            // Both sides use ToJson, so a string id keeps its quotes (e.g. "\"3\""). A missing
            // "gsid" reads as an empty string, so the first login also clears the version.
            if (PlayerPrefs.GetString("gsid") != ret.Data["current"]["GS_ID"].ToJson())
            {
                GameClient.Instance.clearVersion();
            }
            PlayerPrefs.SetString("gsid", ret.Data["current"]["GS_ID"].ToJson());
            PlayerPrefs.Save();
            WWWForm form = new WWWForm();
            form.AddField("username", ret.Data["uinfo"]["uin"].ToString());
            form.AddField("plat", "elmenia");
            form.AddField("MUid", ret.Data["uinfo"]["MUid"].ToString());
            form.AddField("ppsign", ret.Data["uinfo"]["ppsign"].ToString());
            form.AddField("sign", ret.Data["uinfo"]["sign"].ToString());
            form.AddField("Udid", "00-C0-7B-9F-0A-01");
            form.AddField("uin", ret.Data["uinfo"]["uin"].ToString());
            form.AddField("nick", ret.Data["uinfo"]["uin"].ToString());
            form.AddField("nickName", ret.Data["uinfo"]["uin"].ToString());
            form.AddField("Origin", "IOS_PW");
            form.AddField("userType", LoginRegisterUI.PWtype.ToString());
            form.AddField("time", ret.Data["uinfo"]["time"].ToString());
            // loginform refers to this same form object, so the Devicetoken field added below is
            // part of it too.
            loginform = form;
            Debug.LogError("________AdversitiongID________________" + Singleton<ArcSDKAndriod>.Instance.m_AdversitingID);
            form.AddField("Devicetoken", Singleton<ArcSDKAndriod>.Instance.m_AdversitingID);
            userInfo = ret.Data["uinfo"];
            // New players stop here: no mpLogin request, and loginCallback is not invoked.
            if (!IsNewPlayer)
            {
                HttpClient.Instance.Request("login.php?do=mpLogin", loginform, new HttpClient.OnResponse(this.OnLogin));
            }


        }
    }
    private void setSeverName()
    {
        PwseverSelect.instance.SetSeverName();
    }
    public void OnLogin(Response ret)
    {
        loginCallback.Invoke(ret);
    }

    public void Logout(CallbackInt callback)
    {
    }

    public void ChangeUser(CallbackInt callback)
    {
    }

    public void Payment(CallbackInt callback)
    {
    }
}
