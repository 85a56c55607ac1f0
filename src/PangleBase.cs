public abstract class PangleBase
{
    /// <summary>
    /// sdk version
    /// </summary>
    public const string PangleSdkVersion = "3.5.0.0";
    /// <summary>
    /// initialize call back
    /// </summary>
    public delegate void InitializeSDK(PangleInitializeCallBack callback);
    /// <summary>
    /// Reports whether SDK initialisation succeeded, along with a message.
    /// </summary>
    public delegate void PangleInitializeCallBack(bool success, string message);
}
