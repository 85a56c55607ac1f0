// Stand-in for the Android device that the Unity engine bridges to: each call is printed as
// "[android] Class.method(args)". GetPhoneBaseData, currentActivity, getContentResolver and
// Settings$Secure.getString(resolver, "android_id") answer as a device would; the device id is
// the ANDROID_ID environment variable, else the machine name.
using System;
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        /// <summary>
        /// Unlike Unity, which creates the Java object through JNI with these arguments, this stub
        /// keeps only the class name and ignores args.
        /// </summary>
        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
        }

        static string DeviceId
        {
            get { return Environment.GetEnvironmentVariable("ANDROID_ID") ?? Environment.MachineName; }
        }

        string ShortName
        {
            get { return className.Substring(className.LastIndexOf('.') + 1); }
        }

        void Print(string method, object[] args)
        {
            Debug.Log("[android] " + ShortName + "." + method + "(" + string.Join(", ", args.Select(a => a is AndroidJavaObject o ? o.ShortName : Convert.ToString(a))) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Print(methodName, args);
        }

        /// <summary>
        /// Unity calls the Java method and throws an AndroidJavaException when it does not exist,
        /// but this stub gives default(T) for any other method name.
        /// </summary>
        public T Call<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            object answer = null;
            if (methodName == "GetPhoneBaseData")
            {
                answer = DeviceId + "," + Environment.OSVersion.Platform;
            }
            else if (methodName == "getContentResolver")
            {
                answer = new AndroidJavaObject("android.content.ContentResolver");
            }
            return answer is T t ? t : default(T);
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            Print(methodName, args);
            object answer = null;
            if (className == "android.provider.Settings$Secure" && methodName == "getString" && args.Length == 2 && (string)args[1] == "android_id")
            {
                answer = DeviceId;
            }
            return answer is T t ? t : default(T);
        }

        public T GetStatic<T>(string fieldName)
        {
            object answer = fieldName == "currentActivity" ? new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity") : null;
            return answer is T t ? t : default(T);
        }

        public void Dispose()
        {
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
