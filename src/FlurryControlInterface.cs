/*
 * Starts an analytics session by loading the named SDK assembly at runtime and calling its static
 * StartSession through reflection. Event tracking is an empty stub.
 */
using System;
using System.Reflection;
using UnityEngine;

public class FlurryControlInterface : MonoBehaviour
{

    #region GetInstance
    private static FlurryControlInterface _instance = null;

    public static FlurryControlInterface Instance
    {
        get
        {
            if (_instance == null)
            {
            }
            return _instance;
        }
    }
    #endregion

    #region interface method

    public static void flurryInit(string key)
    {
        Assembly umengAssembly = Assembly.Load("FlurryWP8SDK");
        Type umengType = umengAssembly.GetType("FlurryWP8SDK.Api");
        MethodInfo initMethodInfo = umengType.GetMethod("StartSession");
        // The target is null because StartSession is static, and the key is its only argument.
        initMethodInfo.Invoke(null, new object[] { key });
    }

    public static void flurryTrackEvent(string eventName)
    {
    }

    #endregion
}
