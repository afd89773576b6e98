/*
 * Reads and writes player preferences through Unity PlayerPrefs. Most keys combine the server id
 * from the stored PassPort JSON with the current user's UID, so each server and account gets its
 * own values. IsKamcord uses the UID alone, and TimeSpeed is one global key. When no user info or
 * no PassPort is present, getters return defaults and setters do nothing. Each setter calls
 * PlayerPrefs.Save right away.
 */
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using LitJson;

public class UserSettings
{
    /// <summary>
    /// Returns null when no PassPort entry exists, and the guards below test for that. If the entry
    /// lacks GS_ID, this returns an empty string instead, so keys start with an underscore.
    /// </summary>
    private static string GS_ID
    {
        get
        {
            if (!PlayerPrefs.HasKey("PassPort")) return null;
            LitJson.JsonData account = LitJson.JsonMapper.ToObject(PlayerPrefs.GetString("PassPort"));
            if (account.Contains("GS_ID")) return account["GS_ID"].ToString();
            return string.Empty;
        }
    }

    public static bool AutoBattle
    {
        get
        {
            if (UserData.Instance.Info == null) return false;
            if (GS_ID == null) return false;
            // For example, GS_ID "3" and UID 42 give the key "3_42_AutoBattle", which defaults to
            // 0, meaning off.
            string key = GS_ID + "_" + UserData.Instance.Info.UID + "_AutoBattle";
            return PlayerPrefs.GetInt(key, 0) == 1;
        }

        set
        {
            if (UserData.Instance.Info == null) return;
            if (GS_ID == null) return;
            string key = GS_ID + "_" + UserData.Instance.Info.UID + "_AutoBattle";
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    public static bool IsKamcord
    {
        get 
        {
            if (UserData.Instance.Info == null) return false;
            string key = UserData.Instance.Info.UID + "_IsKamcord";

            // The default of 1 makes this read as enabled until a value is stored.
            return PlayerPrefs.GetInt(key, 1) == 1;
        }
        set
        {
            if (UserData.Instance.Info == null) return;
            string key = UserData.Instance.Info.UID + "_IsKamcord";
            PlayerPrefs.SetInt(key, value ? 1 : 0);
            PlayerPrefs.Save();
            Debug.Log(PlayerPrefs.GetInt(key) + "_____________________________");
        }
    }

    public static int TimeSpeed
    {
        get
        {
            // Falls back to 1 when the key was never written.
            if (!PlayerPrefs.HasKey("TimeSpeed")) return 1;
            return PlayerPrefs.GetInt("TimeSpeed");
        }

        set
        {
            PlayerPrefs.SetInt("TimeSpeed", value);
            PlayerPrefs.Save();
        }
    }

    public static string SNSToken
    {
        get 
        {
            if (UserData.Instance.Info == null) return null;
            if (GS_ID == null) return null;
            string key = GS_ID + "_" + UserData.Instance.Info.UID + "_weibo_Token";
            // Returns null when no token has been stored for this server and user.
            return PlayerPrefs.GetString(key, null);
        }
        set 
        { 
            if (UserData.Instance.Info == null) return;
            if (GS_ID == null) return;
            string key = GS_ID + "_" + UserData.Instance.Info.UID + "_weibo_Token";
            // Assigning null deletes the key instead of storing an empty value, so the getter then
            // returns null again.
            if (value == null) {
                PlayerPrefs.DeleteKey(key);
            } else {
                PlayerPrefs.SetString(key, value);
            }
            PlayerPrefs.Save();
        }
    }
}
