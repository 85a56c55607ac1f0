/*
 * Shows a modal with either the user agreement or the privacy policy when EventCenter raises the
 * matching event. The modal closes only once that view's toggle is ticked, and otherwise an
 * Android message asks for it. Accepting the policy is stored in PlayerPrefs; accepting the
 * agreement is not stored. If the policy has not been accepted, closing the agreement broadcasts
 * the policy event, so this same panel reopens on the policy.
 */
using UnityEngine;
using UnityEngine.UI;

public class PrivatePanel : MonoBehaviour 
{
    public GameObject panel;
    public GameObject userObj;
    public GameObject privateObj;

    public Button btn_User;
    public Button btn_Private;

    public Toggle t_user;
    public Toggle t_pribate;

    private void Awake()
    {
        // Hidden at start; it appears only when one of the two events is broadcast. The listeners
        // are removed in OnDestroy so the event center keeps no handler for a destroyed panel.
        panel.SetActive(false);
        btn_User.onClick.AddListener(OnUserCloseClick);
        btn_Private.onClick.AddListener(OnPrivateCloseClick);

        EventCenter.AddListener(EventType.ShowUserXieYi, ShowUserXieYi);
        EventCenter.AddListener(EventType.ShowPrivateZC, ShowPrivateZC); 
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.ShowUserXieYi, ShowUserXieYi);
        EventCenter.RemoveListener(EventType.ShowPrivateZC, ShowPrivateZC);
    }

    /// <summary>
    /// 展示政策
    /// </summary>
    private void ShowPrivateZC()
    {
        panel.SetActive(true);
        userObj.SetActive(false);
        privateObj.SetActive(true);
        // The toggle is reset on every showing, so the reader must tick it again before closing.
        t_pribate.isOn = false;
    }

    /// <summary>
    /// 展示协议
    /// </summary>
    private void ShowUserXieYi()
    {
        panel.SetActive(true);
        userObj.SetActive(true);
        privateObj.SetActive(false);
        t_user.isOn = false;
    }

    /// <summary>
    /// 关闭政策
    /// </summary>
    private void OnPrivateCloseClick()
    {
        if (t_pribate.isOn)
        {
            // The stored 1 is what OnUserCloseClick checks to skip reopening the policy.
            PlayerPrefs.SetInt("PointGame_ReadPrivate", 1);
            panel.SetActive(false);
        }
        else
            AndroidMgr.ShowAndroidMessage("请先勾选“我已阅读隐私政策并同意”");
    }

    /// <summary>
    /// 关闭协议
    /// </summary>
    private void OnUserCloseClick()
    {
        if (t_user.isOn)
        {
            // Read before hiding; 0, the default when the key was never set, means the policy has
            // not been accepted on this device.
            int isReadPolicy = PlayerPrefs.GetInt("PointGame_ReadPrivate", 0);
            panel.SetActive(false);

            // The broadcast reaches ShowPrivateZC on this panel, which reactivates the panel just
            // hidden.
            if (isReadPolicy == 0)
                EventCenter.Broadcast(EventType.ShowPrivateZC);
        }
        else
            AndroidMgr.ShowAndroidMessage("请先勾选“我已阅读用户协议并同意”");
    }

    /// <summary>
    /// 协议勾选状态改变
    /// </summary>
    /// <param name="isOn"></param>
    public void OnUserChangeValue(bool isOn)
    {

    }

    /// <summary>
    /// 政策勾选状态改变
    /// </summary>
    /// <param name="isOn"></param>
    public void OnPrivateChangeValue(bool isOn)
    {

    }

    /// <summary>
    /// 不同意按钮
    /// </summary>
    public void Refelect()
    {
        // Application.Quit has no effect in the editor; on a device it ends the app.
        Application.Quit();
    }

}
