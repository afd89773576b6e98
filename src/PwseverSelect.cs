using LitJson;
using UnityEngine;

/// <summary>
/// The game server panel of the platform login: shows the name of the server the passport points
/// at; a new player enters it from here (the passport login keeps the game login form for this).
/// </summary>
public class PwseverSelect : MonoBehaviour
{
    // The last panel made; it stays set after the panel is gone with its scene, as writeArc
    // writes the server name through it from the login scene too.
    public static PwseverSelect instance;

    public UILabel SeverName;

    void Awake()
    {
        instance = this;
    }

    // The GS_NAME of the saved passport (UserPassportData.writeArc stores it under "PassPort").
    public void SetSeverName()
    {
        if (!PlayerPrefs.HasKey(UserPassportData.m_strPassPort))
        {
            return;
        }
        JsonData passport = JsonMapper.ToObject(PlayerPrefs.GetString(UserPassportData.m_strPassPort));
        if (passport.IsObject && passport.ContainsKey("GS_NAME") && passport["GS_NAME"] != null)
        {
            SeverName.text = passport["GS_NAME"].ToString();
        }
    }

    // The panel's start button: the game login that the passport login holds back for a new player.
    void OnClickStart()
    {
        if (ArcSDKAndriod.loginform != null)
        {
            HttpClient.Instance.Request("login.php?do=mpLogin", ArcSDKAndriod.loginform, Singleton<ArcSDKAndriod>.Instance.OnLogin);
        }
    }
}
