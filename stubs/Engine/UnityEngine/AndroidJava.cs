// Stand-in for UnityEngine.AndroidJavaObject and AndroidJavaClass: this is not Android, so creating one throws, as off a device.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// Always throws; on Android, Unity creates the Java object.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            throw NotAndroid("AndroidJavaObject", className);
        }

        internal AndroidJavaObject()
        {
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            throw NotAndroid(GetType().Name, fieldName);
        }

        public void Call(string methodName, params object[] args)
        {
            throw NotAndroid(GetType().Name, methodName);
        }

        public void CallStatic(string methodName, params object[] args)
        {
            throw NotAndroid(GetType().Name, methodName);
        }

        internal static Exception NotAndroid(string type, string name)
        {
            return new Exception(type + ": not running on an Android device (" + name + ")");
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            throw NotAndroid("AndroidJavaClass", className);
        }
    }
}
