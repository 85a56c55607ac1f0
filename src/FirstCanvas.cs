/*
 * Runs a menu panel's sound switch, its return-to-login confirmation and its agreement links.
 * Awake finds child objects by path and adds button listeners, so the hierarchy names must match.
 * Start then sets the sound icon from AudioMgr's flag. The return-login button opens a
 * confirmation panel: OK clears the remembered account and saved login prefs and loads the login
 * scene, and Cancel just hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class FirstCanvas : MonoBehaviour
{
    public Sprite open;
    public Sprite close;
    Image img_icon;
    Button btn_audioChange;
    Button btn_returnLogin, btn_returnLoginOK, btn_returnLoginCancel;
    GameObject returnLgoinTipPanel;
    public GameObject toggle;
    void Awake()
    {
        img_icon = transform.Find("MainPanel/Btn_AudioSwitch/Image").GetComponent<Image>();
        btn_audioChange = transform.Find("MainPanel/Btn_AudioSwitch").GetComponent<Button>();
        btn_audioChange.onClick.AddListener(OnChangeAudioClick);
        btn_returnLoginOK = transform.Find("MainPanel/Main/Btn_Ok").GetComponent<Button>();
        btn_returnLoginOK.onClick.AddListener(ReturnLoginOKClick);
        btn_returnLoginCancel = transform.Find("MainPanel/Main/Btn_Cancel").GetComponent<Button>();
        btn_returnLoginCancel.onClick.AddListener(ReturnLoginCancelClick);
        btn_returnLogin = transform.Find("MainPanel/Btn_ReturnLogin").GetComponent<Button>();
        btn_returnLogin.onClick.AddListener(ReturnLoginClick);
        returnLgoinTipPanel = transform.Find("MainPanel/Main").gameObject;
    }

    private void ReturnLoginClick()
    {
        returnLgoinTipPanel.SetActive(true);
    }

    public void ReturnLoginCancelClick()
    {
        returnLgoinTipPanel.SetActive(false);
    }

    /// <summary>
    /// The account and prefs are reset before LoadGame, so they are already cleared when the login
    /// scene loads.
    /// </summary>
    private void ReturnLoginOKClick()
    {
        returnLgoinTipPanel.SetActive(false);
        UnitySingleton<UserAccountMgr>.Instance.SetRemeberAccount(0, "", "");
        PlayerPrefs.SetInt("PointGame_IsLogin", 0);
        PlayerPrefs.SetString("PointGame_OpenID", "");
        UnitySingleton<ScenesMgr>.Instance.LoadGame(GameType.LoginScene);
    }

    /// <summary>
    /// Runs after Awake, so img_icon has already been found when the icon is matched to the current
    /// sound setting.
    /// </summary>
    void Start()
    {
        if (UnitySingleton<AudioMgr>.Instance.isAudioCanPlay)
        {
            img_icon.sprite = open;
        }
        else
        {
            img_icon.sprite = close;
        }
    }
    /// <summary>
    /// Flips the shared AudioMgr flag and the icon together. The click sound is requested only
    /// after the flag is set to true, so switching sound off requests no sound.
    /// </summary>
    void OnChangeAudioClick()
    {
        if (UnitySingleton<AudioMgr>.Instance.isAudioCanPlay)
        {
            img_icon.sprite = close;
            UnitySingleton<AudioMgr>.Instance.isAudioCanPlay = false;  
        }
        else
        {
            img_icon.sprite = open;
            UnitySingleton<AudioMgr>.Instance.isAudioCanPlay = true;
            UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        }
    }

    /// <summary>
    /// isUser selects the event to broadcast: true sends ShowUserXieYi, false sends ShowPrivateZC.
    /// </summary>
    public void ShowPrivatePanel(bool isUser)
    {
        if (isUser)
            EventCenter.Broadcast(EventType.ShowUserXieYi);
        else
            EventCenter.Broadcast(EventType.ShowPrivateZC);
    }
}
