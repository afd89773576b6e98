// Stand-in for the passport SDK (namespace Ifree): a local test account; billing is never paid here.
using System;
using LitJson;
using UnityEngine;

namespace Ifree
{
    public class CallbackData
    {
        public bool Success;
        public JsonData data;
    }

    public static class PassPort
    {
        static string sUdid = "";

        public static void Init(string url, string udid, string clientType, string releaseChannel, string gameName, string locale, string origin)
        {
            sUdid = udid ?? "";
            Debug.Log("PassPort: init " + url + " udid " + sUdid + " " + clientType + " " + releaseChannel + " " + gameName + " " + locale + " " + origin);
        }

        // The test account signs in by the udid given to Init: returnCode "0" and returnObjs {udid}, next frame.
        public static void LoginByUdid(Action<CallbackData> callback)
        {
            JsonData objs = new JsonData();
            objs["udid"] = sUdid;
            JsonData data = new JsonData();
            data["returnCode"] = "0";
            data["returnObjs"] = objs;
            EngineLoop.Post(() => callback(new CallbackData { Success = true, data = data }));
        }

        // No payment goes through here: the call fails, next frame.
        public static void YiBaoPay(string cardNo, string pwd, string denomination, string productId, string productName, Action<CallbackData> callback)
        {
            Debug.Log("PassPort: YiBaoPay " + productId + " is not available here");
            EngineLoop.Post(() => callback(new CallbackData { Success = false }));
        }
    }
}
