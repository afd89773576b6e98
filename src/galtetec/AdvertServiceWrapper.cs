/*
 * Bridges to a Java advertising service on Android through Unity's JNI wrapper classes. init looks
 * up the service class and the running Unity activity, then passes that activity and the game name
 * to the Java init. If any lookup yields null, init logs it and stops. reportEvent forwards an
 * event name and user id to a static Java method.
 */
using UnityEngine;

namespace galtetec
{
    public class AdvertServiceWrapper
    {
        public static void init(string gameName)
        {
            AndroidJavaClass j_advertServiceClass = new AndroidJavaClass("com.britenia.service.AdvertService");

            if (j_advertServiceClass == null)
            {
                Debug.Log("error, can not get class m.britenia.service.AdvertService");
                return;
            }

            AndroidJavaClass j_unityPlayerClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            if (j_unityPlayerClass == null)
            {
                Debug.Log("error, can not get class com.unity3d.player.UnityPlayer");
                return;
            }

            // The activity is read from UnityPlayer's static currentActivity field.
            AndroidJavaObject j_currentActivity = j_unityPlayerClass.GetStatic<AndroidJavaObject>("currentActivity");

            if (j_currentActivity == null)
            {
                Debug.Log("error, can not get  currentActivity");
                return;
            }

            j_advertServiceClass.CallStatic("init", j_currentActivity, gameName);

        }

        public static void reportEvent(string event_name, string uid)
        {
            AndroidJavaClass myJavaClass = new AndroidJavaClass("com.britenia.service.AdvertService");
            // Builds a fresh class handle on every call and skips the null checks that init makes.
            myJavaClass.CallStatic("s_reportEvent", event_name, uid);
        }
    }
}
