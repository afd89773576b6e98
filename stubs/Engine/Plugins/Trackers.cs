// Stand-in for the analytics, ads and crash-report SDKs (Adjust, AdX, MAT, GameThrive, Chartboost, HockeyApp):
// each call is only a log line.
using System.Collections.Generic;
using UnityEngine;

public static class Adjust
{
    public static void trackEvent(string eventToken, Dictionary<string, string> parameters = null)
    {
        Debug.Log("Adjust: event " + eventToken);
    }
}

public static class AdXTracking
{
    public static void reportAppOpen(string advertiserId, string listId)
    {
        Debug.Log("AdX: app open " + advertiserId + " " + listId);
    }

    public static void SendAdXEvent(string name, string data = null, string currency = null)
    {
        Debug.Log("AdX: event " + name + " " + data + " " + currency);
    }
}

public static class MATPlugins
{
    public static void MATtrackAction(string action, double revenue, string currency)
    {
        Debug.Log("MAT: action " + action + " " + revenue + " " + currency);
    }
}

public static class GameThrive
{
    public static void Init(string appId, string googleProjectNumber)
    {
        Debug.Log("GameThrive: init " + appId);
    }

    public static void SendTag(string key, string value)
    {
        Debug.Log("GameThrive: tag " + key + " = " + value);
    }

    public static void SendPurchase(double amount)
    {
        Debug.Log("GameThrive: purchase " + amount);
    }
}

namespace ChartboostAndroid
{
    public static class CBBinding
    {
        public static void init(string appId, string appSignature)
        {
            Debug.Log("Chartboost: init " + appId);
        }
    }
}

// The crash reporter; its settings would be Inspector fields, none of which the game sets. It does nothing here.
public class HockeyAppAndroid : MonoBehaviour
{
}
