using UnityEngine;

/// <summary>
/// Calls the Android activity that hosts the game.
/// </summary>
public static class AndroidMgr
{
    public static void CallAndroidMethod(string method)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call(method);
    }

    /// <summary>
    /// Shows a toast on the device.
    /// </summary>
    public static void ShowAndroidMessage(string text)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        jo.Call("ShowToast", text);
    }
}
