/*
 * Shows TipPanel when OpenTipCanvas is broadcast and hides it again with its back button. The
 * listener added in Awake is removed in OnDestroy.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OnLineTipCanvas : MonoBehaviour
{
    Button btn_back;
    GameObject canvas;

    private void Awake()
    {
        btn_back = transform.Find("TipPanel/Btn_Back").GetComponent<Button>();
        btn_back.onClick.AddListener(OnBackClcik);

        canvas = transform.Find("TipPanel").gameObject;
        EventCenter.AddListener(EventType.OpenTipCanvas, ShowCanvas);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.OpenTipCanvas, ShowCanvas);
    }

    void ShowCanvas()
    {
        canvas.SetActive(true);
    }

    void OnBackClcik()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        canvas.SetActive(false);
    }
}
