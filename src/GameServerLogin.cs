using UnityEngine;

/// <summary>
/// Logs into the game server with the passport saved in PlayerPrefs "PassPort" (the passport
/// SDK's returnObjs, or a passport kept from an earlier session). The reply has the shape of
/// login.php?do=mpLogin: Data.isSetNick, and optionally invite, AuthType and AuthSerial.
/// </summary>
public static class GameServerLogin
{
    public static void Login(HttpClient.OnResponse callback)
    {
        // This also points GameClient.m_strHost at the passport's game server (GS_IP).
        if (!UserPassportData.writePassPort(PlayerPrefs.GetString(UserPassportData.m_strPassPort)))
        {
            Debug.LogWarning("GameServerLogin: the saved passport has no key");
        }

        WWWForm form = new WWWForm();
        form.AddField("Uid", UserPassportData.Uid);
        form.AddField("Key", UserPassportData.Key);
        form.AddField("Timestamp", UserPassportData.Timestamp);
        form.AddField("UserName", UserPassportData.UserName);
        form.AddField("GameServerId", UserPassportData.GameServerID);
        form.AddField("Udid", GameClient.Instance.UDID);
        form.AddField("Origin", GameClient.Instance.m_strOrigin);
        HttpClient.Instance.Request("login.php?do=PassportLogin", form, callback);
    }
}
