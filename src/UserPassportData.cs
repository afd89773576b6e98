/*
 * Stores and exposes login credentials for two modes chosen by GameClient.m_LoginType. The
 * passport mode keeps one JSON object under "PassPort"; the master mode keeps separate user and
 * server objects under "Master_User" and "Master_Server". Init loads the record for the active
 * mode and discards stored data missing its required keys. Most properties answer from the
 * passport record first and fall back to MasterInfo, returning an empty string when neither has
 * the value. writePassPort and writeArc replace the passport record, save it and raise
 * m_EvSavePassPort, and the LOGIN_TYPE helpers edit the passport's list of bound types and save
 * through writePassPort.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Flat copy of the master-login user and server objects; the constructor indexes all eleven keys
/// directly and does no presence checks of its own.
/// </summary>
public class MasterInfo
{

    public string uin;
    public string time;
    public string sign;
    public string ppsign;
    public string nick;
    public string MUid;

    public string GS_ID;
    public string GS_IP;
    public string GS_NAME;
    public string GS_CHAT_IP;
    public string GS_CHAT_PORT;
    public MasterInfo(JsonData user, JsonData server)
    {
        uin = user["uin"].ToString();
        time = user["time"].ToString();
        sign = user["sign"].ToString();
        ppsign = user["ppsign"].ToString();
        nick = user["nick"].ToString();
        MUid = user["MUid"].ToString();

        GS_ID = server["GS_ID"].ToString();
        GS_IP = server["GS_IP"].ToString();
        GS_NAME = server["GS_NAME"].ToString();
        GS_CHAT_IP = server["GS_CHAT_IP"].ToString();
        GS_CHAT_PORT = server["GS_CHAT_PORT"].ToString();
    }
    /// <summary>
    /// Rebuilds both JSON objects from the fields and validates them. When it returns false,
    /// PlayerPrefs is left untouched.
    /// </summary>
    public bool saveMaster()
    {
        JsonData user = new JsonData();

        user.SetJsonType(JsonType.Object);
        user["uin"] = uin;
        user["time"] = time;
        user["sign"] = sign;
        user["ppsign"] = ppsign;
        user["nick"] = nick;
        user["MUid"] = MUid;

        JsonData server = new JsonData();
        server.SetJsonType(JsonType.Object);
        server["GS_ID"] = GS_ID;
        server["GS_IP"] = GS_IP;
        server["GS_NAME"] = GS_NAME;
        server["GS_CHAT_IP"] = GS_CHAT_IP;
        server["GS_CHAT_PORT"] = GS_CHAT_PORT;

        if (string.IsNullOrEmpty(user.ToJson()) || string.IsNullOrEmpty(server.ToJson()))
        {
            return false;
        }
        if (!user.Contains("uin"))
        {
            return false;
        }
        if (!server.Contains("GS_IP"))
        {
            return false;
        }
        // The two halves go under separate keys; Init and hasMaster read them only when both keys
        // exist.
        PlayerPrefs.SetString(UserPassportData.m_strMaster_User, user.ToJson());
        PlayerPrefs.Save();
        PlayerPrefs.SetString(UserPassportData.m_strMaster_Server, server.ToJson());
        PlayerPrefs.Save();

        return true;

    }
}
/// <summary>
/// 通行证登录的相关数据
/// </summary>
public static class UserPassportData
{
    public const string m_strPassPort = "PassPort";
    public const string m_strMaster_User = "Master_User";
    public const string m_strMaster_Server = "Master_Server";
    /// <summary>
    /// In-memory master record; null until Init or writeMaster builds one from valid data.
    /// </summary>
    private static MasterInfo m_info = null;
    /// <summary>
    /// In-memory passport record, read by most properties before m_info.
    /// </summary>
    private static JsonData m_Passprot;
    public static string m_plat = "ANDROID_YKH";
    /// <summary>
    /// GameClient.Instance.m_LoginType must already be set. Only the active mode's record is
    /// loaded, and the other field is left as it was.
    /// </summary>
    public static void Init()
    {
        if (GameClient.Instance.m_LoginType == GameClient.LoginType.Login_PassPort)
        {
            if (PlayerPrefs.HasKey(m_strPassPort))
            {
                m_Passprot = JsonMapper.ToObject(PlayerPrefs.GetString(m_strPassPort));
            }
            // A stored passport without "key" is removed from PlayerPrefs and memory. That
            // includes one saved by writeArc, which does not require "key".
            if (m_Passprot != null && !m_Passprot.Contains("key"))
            {
                deletePassPort();
                m_Passprot = null;
            }
        }
        else if (GameClient.Instance.m_LoginType == GameClient.LoginType.Login_Master)
        {
            if (PlayerPrefs.HasKey(m_strMaster_User) && PlayerPrefs.HasKey(m_strMaster_Server))
            {
                JsonData user = JsonMapper.ToObject(PlayerPrefs.GetString(m_strMaster_User));
                JsonData server = JsonMapper.ToObject(PlayerPrefs.GetString(m_strMaster_Server));
                // Invalid master data is deleted from PlayerPrefs and m_info is not built.
                if (!server.Contains("GS_IP") || !user.Contains("uin"))
                {
                    deleteMaster();
                }
                else
                {
                    m_info = new MasterInfo(user, server);
                }

            }
        }
    }
    /// <summary>
    /// 判断是否自动登录 ，true为有密钥，进行自动登录
    /// </summary>
    public static bool haveLoginCache()
    {
        if (null != m_Passprot)
            return true;
        if (null != m_info)
            return true;
        return false;
    }

    //向游戏服务器请求登录的游戏服务器的gameServerId
    public static string GameServerID
    {
        get
        {
            // Uses ToString, so a numeric GS_ID such as 3 becomes "3"; the (string) casts in the
            // other getters need JSON string values.
            if (null != m_Passprot && m_Passprot.Contains("GS_ID"))
                return m_Passprot["GS_ID"].ToString();
            else if (null != m_info)
                return m_info.GS_ID;
            else
                return string.Empty;
        }
    }

    // 向游戏服务器请求登录的游戏服务器的聊天IP
    public static string ChatIP
    {
        get
        {
            if (null != m_Passprot && m_Passprot.Contains("GS_CHAT_IP"))
                return (string)m_Passprot["GS_CHAT_IP"];
            else if (null != m_info)
                return m_info.GS_CHAT_IP;
            else
                return string.Empty;
        }
    }

    // 向游戏服务器请求登录的游戏服务器的聊天PORT
    public static string ChatPort
    {
        get
        {
            if (null != m_Passprot && m_Passprot.Contains("GS_CHAT_PORT"))
                return (string)m_Passprot["GS_CHAT_PORT"];
            else if (null != m_info)
                return m_info.GS_CHAT_PORT;
            else
                return string.Empty;
        }
    }
    // 向游戏服务器请求登录的游戏服务器的名称
    public static string ServerName
    {
        get
        {
            // The passport record supplies GS_DESC here, while the master fallback supplies
            // GS_NAME.
            if (null != m_Passprot && m_Passprot.Contains("GS_DESC"))
                return (string)m_Passprot["GS_DESC"];
            else if (null != m_info)
                return m_info.GS_NAME;
            else
                return string.Empty;
        }
    }
    /// <summary>
    /// 向游戏服务器发送请求登录的游戏服务器的GS_IP
    /// </summary>
    public static string GameServerIP
    {
        get
        {
            if (null != m_Passprot && m_Passprot.Contains("GS_IP"))
                return (string)m_Passprot["GS_IP"];
            else if (null != m_info)
                return m_info.GS_IP;
            else
                return string.Empty;
        }
    }
    public static string Invitation
    {

        get
        {
            // Passport only; there is no master fallback.
            if (null != m_Passprot && m_Passprot.Contains("invite_code"))
                return (string)m_Passprot["invite_code"];
            return string.Empty;
        }
    }
    public static string Uin
    {
        get
        {
            // Master only; passport data is ignored.
            if (null != m_info)
                return m_info.uin;
            else
                return string.Empty;
        }
    }
    /// <summary>
    /// 向游戏服务器发送请求登录的游戏服务器的用户名
    /// </summary>
    public static string UserName
    {
        get
        {
            if (null != m_Passprot && m_Passprot.Contains("userName"))
                return (string)m_Passprot["userName"];
            else if (null != m_info)
                return m_info.nick;
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// 向游戏服务器发送请求登录的游戏服务器的Timestamp
    /// </summary>
    public static string Timestamp
    {
        get
        {
            if (null != m_Passprot && m_Passprot.Contains("timestamp"))
                return (string)m_Passprot["timestamp"];
            else if (null != m_info)
                return m_info.time;
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// 向游戏服务器发送请求登录的游戏服务器的Sign
    /// </summary>
    public static string Sign
    {
        get
        {
            // Unlike the other getters, returns null rather than an empty string when no master
            // record exists.
            if (null != m_info)
                return m_info.sign;
            else
                return null;
        }
    }
    public static string Ppsign
    {
        get
        {
            if (null != m_info)
                return m_info.ppsign;
            else
                return string.Empty;
        }
    }
    /// <summary>
    /// 向游戏服务器发送请求登录的游戏服务器的Uid
    /// </summary>
    public static string Uid
    {
        get
        {
            if (null != m_Passprot && m_Passprot.Contains("U_ID"))
                return (string)m_Passprot["U_ID"];
            else if (null != m_info)
                return m_info.MUid;
            else
                return string.Empty;
        }
    }

    //向游戏服务器发送请求登录的游戏服务器的Key,用于校验
    public static string Key
    {
        get
        {
            // Passport only; this is the field Init and hasPassPort require for a passport to
            // count as valid.
            if (null != m_Passprot && m_Passprot.Contains("key"))
                return (string)m_Passprot["key"];
            else
                return string.Empty;
        }
    }

    /// <summary>
    /// 写通行信息
    /// </summary>
    public static event Callback m_EvSavePassPort;

    /// <summary>
    /// 本命星登录保存
    /// </summary>
    /// <param name="str">参数</param>
    public static bool writePassPort(string str)
    {
        // The in-memory record is cleared first, so rejected input leaves m_Passprot null while
        // any earlier PlayerPrefs entry stays.
        m_Passprot = null;
        if (string.IsNullOrEmpty(str) == true)
        {
            return false;
        }
        JsonData j = JsonMapper.ToObject(str);
        // The host is set before the "key" check, so it changes even when the string is then
        // rejected.
        GameClient.Instance.m_strHost = j["GS_IP"].ToString();
        if (!j.Contains("key"))
        {
            return false;
        }
        m_Passprot = j;
        PlayerPrefs.SetString(m_strPassPort, str);
        PlayerPrefs.Save();

        if (m_EvSavePassPort != null)
        {
            m_EvSavePassPort();
        }

        return true;
    }

    public static bool writeArc(string str)
    {
        // Same flow as writePassPort, but with no "key" requirement; it also sets the server-name
        // label.
        m_Passprot = null;
        if (string.IsNullOrEmpty(str) == true)
        {
            return false;
        }
        JsonData j = JsonMapper.ToObject(str);
        GameClient.Instance.m_strHost = j["GS_IP"].ToString();

        // Needs PwseverSelect.instance to exist and GS_NAME to be a JSON string.
        PwseverSelect.instance.SeverName.text = (string)j["GS_NAME"];
        m_Passprot = j;
        PlayerPrefs.SetString(m_strPassPort, str);
        PlayerPrefs.Save();

        if (m_EvSavePassPort != null)
        {
            m_EvSavePassPort();
        }

        return true;
    }
    /// <summary>
    /// 大师登录保存
    /// </summary>
    public static bool writeMaster(JsonData user, JsonData server)
    {
        // Applies the same checks as saveMaster, then persists through it. It does not raise
        // m_EvSavePassPort.
        m_info = null;
        if (string.IsNullOrEmpty(user.ToJson()) || string.IsNullOrEmpty(server.ToJson()))
        {
            return false;
        }
        if (!user.Contains("uin"))
        {
            return false;
        }
        if (!server.Contains("GS_IP"))
        {
            return false;
        }
        m_info = new MasterInfo(user, server);
        return m_info.saveMaster();
    }

    public static void deletePassPort()
    {
        PlayerPrefs.DeleteKey(m_strPassPort);
        PlayerPrefs.Save();
    }
    public static void deleteMaster()
    {
        PlayerPrefs.DeleteKey(m_strMaster_User);
        PlayerPrefs.DeleteKey(m_strMaster_Server);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Reads PlayerPrefs rather than the in-memory records, and deletes invalid stored data as a
    /// side effect.
    /// </summary>
    public static bool hasLoginGameKey()
    {
        if (GameClient.Instance.m_LoginType == GameClient.LoginType.Login_PassPort)
        {
            return hasPassPort();
        }
        else if (GameClient.Instance.m_LoginType == GameClient.LoginType.Login_Master)
        {
            return hasMaster();
        }
        return false;
    }

    private static bool hasPassPort()
    {
        if (!PlayerPrefs.HasKey(m_strPassPort))
        {
            return false;
        }
        JsonData j = JsonMapper.ToObject(PlayerPrefs.GetString(m_strPassPort));
        if (!j.Contains("key"))
        {
            deletePassPort();
            return false;
        }
        return true;
    }
    private static bool hasMaster()
    {
        if (!PlayerPrefs.HasKey(m_strMaster_User) || !PlayerPrefs.HasKey(m_strMaster_Server))
        {
            return false;
        }
        JsonData user = JsonMapper.ToObject(PlayerPrefs.GetString(m_strMaster_User));
        JsonData server = JsonMapper.ToObject(PlayerPrefs.GetString(m_strMaster_Server));
        if (!server.Contains("GS_IP") || !user.Contains("uin"))
        {
            deleteMaster();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the raw stored passport JSON when it has "key", and otherwise an empty string after
    /// deleting it.
    /// </summary>
    public static string getPassPortdel()
    {
        if (hasPassPort())
        {
            return PlayerPrefs.GetString(m_strPassPort);
        }
        else
        {
            return string.Empty;
        }
    }
    #region 多种类型登录账号功能
    /// <summary>
    /// 该类型是否已经绑定
    /// </summary>
    public static bool isBindType(string strType)
    {
        // LOGIN_TYPE may be a real JSON array or a string holding a serialized array such as
        // "[\"a\",\"b\"]"; both forms are searched.
        if (null == m_Passprot)
            return false;
        if (m_Passprot.Contains("LOGIN_TYPE") && m_Passprot["LOGIN_TYPE"].IsString)
        {
            JsonData list = JsonMapper.ToObject(m_Passprot["LOGIN_TYPE"].ToString());
            if (list.IsArray)
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i].ToString().Equals(strType))
                    {
                        return true;
                    }
                }
            }
        }
        else if (m_Passprot.Contains("LOGIN_TYPE") && m_Passprot["LOGIN_TYPE"].IsArray)
        {
            for (int i = 0; i < m_Passprot["LOGIN_TYPE"].Count; i++)
            {
                if (m_Passprot["LOGIN_TYPE"][i].ToString().Equals(strType))
                {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// 添加登录平台类型
    /// </summary>
    public static void addLoginType(string strType)
    {
        if (null == m_Passprot)
            return;
        if (!m_Passprot.Contains("LOGIN_TYPE"))
        {
            // A missing list starts as an empty array.
            m_Passprot["LOGIN_TYPE"] = JsonMapper.ToObject("[]");
        }
        JsonData list = null;
        // The string form is parsed into a new array. That array is stored back only when strType
        // is added: a string "[\"a\"]" plus "b" becomes the array ["a","b"], while re-adding "a"
        // keeps the string.
        if (m_Passprot["LOGIN_TYPE"].IsString)
        {
            list = JsonMapper.ToObject(m_Passprot["LOGIN_TYPE"].ToString());
        }
        else if (m_Passprot["LOGIN_TYPE"].IsArray)
        {
            list = m_Passprot["LOGIN_TYPE"];
        }
        bool isFind = false;
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].ToString().Equals(strType))
            {
                isFind = true;
                break;
            }
        }
        if (!isFind)
        {
            list.Add(strType);
            m_Passprot["LOGIN_TYPE"] = list;
        }
        // Saves in every case, including when nothing changed. writePassPort re-parses the JSON
        // into m_Passprot and raises m_EvSavePassPort.
        writePassPort(m_Passprot.ToJson());
    }
    public static void delLoginType(string strType)
    {
        if (null == m_Passprot)
            return;
        // An empty array returns early without saving.
        if (m_Passprot["LOGIN_TYPE"].IsArray && m_Passprot["LOGIN_TYPE"].Count == 0)
        {
            return;
        }
        // Builds a fresh array of every entry not equal to strType, so duplicates go too:
        // ["a","b","a"] minus "a" gives ["b"], always stored as a real array.
        JsonData list = JsonMapper.ToObject("[]");
        JsonData tempList = null;
        if (m_Passprot["LOGIN_TYPE"].IsString)
        {
            tempList = JsonMapper.ToObject(m_Passprot["LOGIN_TYPE"].ToString());
        }
        else
        {
            tempList = m_Passprot["LOGIN_TYPE"];
        }
        for (int i = 0; i < tempList.Count; i++)
        {
            if (!tempList[i].ToString().Equals(strType))
            {
                list.Add(tempList[i].ToString());
            }
        }
        m_Passprot["LOGIN_TYPE"] = list;
        writePassPort(m_Passprot.ToJson());
    }
    #endregion
}
