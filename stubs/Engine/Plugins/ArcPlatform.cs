// Stand-in for the ARC platform SDK (ArcPlatform): a local test account that signs in at once and reports it by name.
using UnityEngine;

public static class ArcPlatform
{
    static string sReceiver = "";
    static bool sLoggedIn;

    public static void initJNI()
    {
        Debug.Log("ArcPlatform: initJNI");
    }

    public static void setOrientationLandScape()
    {
        Debug.Log("ArcPlatform: landscape");
    }

    public static void setSDKEnvironmentRelease()
    {
        Debug.Log("ArcPlatform: release environment");
    }

    public static void setSupportEmail(string email)
    {
        Debug.Log("ArcPlatform: support email " + email);
    }

    // The name of the GameObject that receives the SDK's callbacks.
    public static void setReceivedScene(string receiverObjectName)
    {
        sReceiver = receiverObjectName ?? "";
    }

    // The local test account signs in at once; onLoginSuccess reaches the receiver on the next frame.
    public static void login()
    {
        sLoggedIn = true;
        Debug.Log("ArcPlatform: test account " + gameUid() + " signed in");
        string receiver = sReceiver;
        EngineLoop.Post(() => UnitySendMessage(receiver, "onLoginSuccess"));
    }

    public static bool isLogin()
    {
        return sLoggedIn;
    }

    // A signed-in account signs out and onLogoutSuccess reaches the receiver on the next frame; with none, nothing happens.
    public static void logout()
    {
        if (!sLoggedIn)
        {
            return;
        }
        sLoggedIn = false;
        Debug.Log("ArcPlatform: logged out");
        string receiver = sReceiver;
        EngineLoop.Post(() => UnitySendMessage(receiver, "onLogoutSuccess"));
    }

    // The test account's values while it is signed in, empty otherwise.
    public static string currentUserType()
    {
        return sLoggedIn ? "ARC" : "";
    }

    public static string gameUserEmail()
    {
        return sLoggedIn ? "tester@localhost" : "";
    }

    public static string gameUserName()
    {
        return sLoggedIn ? "tester" : "";
    }

    public static string gameUid()
    {
        return sLoggedIn ? "10001" : "";
    }

    public static string gameToken()
    {
        return sLoggedIn ? "local-arc-token-10001" : "";
    }

    public static string GetAdversitingID()
    {
        return "";
    }

    public static void openGameCenter()
    {
        Debug.Log("ArcPlatform: openGameCenter");
    }

    // As UnitySendMessage: the method by name on the named object, with a string argument; a missing object is logged.
    static void UnitySendMessage(string objectName, string methodName)
    {
        GameObject go = objectName.Length > 0 ? GameObject.Find(objectName) : null;
        if (go == null)
        {
            Debug.Log("ArcPlatform: SendMessage: object " + objectName + " not found for " + methodName);
            return;
        }
        go.SendMessage(methodName, "", SendMessageOptions.DontRequireReceiver);
    }
}
