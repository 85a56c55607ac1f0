/*
 * Represents one gate button in the level grid. InitItem must run first: it looks up the child
 * views, hooks the click and subscribes to ChangeGateItemColor, then stores the gate number and
 * the PointGameUI that owns the item. SetItemType switches the look between passed, locked and
 * unlocked-but-unpassed. A click passes the number to PointGameUI.EnterGate.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GateItem : MonoBehaviour
{
    private int gateIndex;

    private Button btn_gateSelected;
    
    private Image img_gateBg;
    private Image img_lock;
    private Text txt_gate;
    private Image img_gou;

    private PointGameUI mainUI;

    public void InitItem(int index, PointGameUI ui)
    {
        UIInit();
        gateIndex = index;
        txt_gate.text = gateIndex.ToString();
        mainUI = ui;
    }

    public void SetItemType(PointGame24.GateMsg msg)
    {
        switch (msg)
        {
            case PointGame24.GateMsg.Pass:
                img_lock.gameObject.SetActive(false);
                txt_gate.gameObject.SetActive(true);
                img_gou.gameObject.SetActive(true);
                // Only the Lock case disables the Button component, so locked gates ignore taps.
                btn_gateSelected.enabled = true;
                break;
            case PointGame24.GateMsg.Lock:
                img_lock.gameObject.SetActive(true);
                txt_gate.gameObject.SetActive(false);
                img_gou.gameObject.SetActive(false);
                btn_gateSelected.enabled = false;
                break;
            case PointGame24.GateMsg.UnLockAndUnPass:
                img_lock.gameObject.SetActive(false);
                txt_gate.gameObject.SetActive(true);
                img_gou.gameObject.SetActive(false);
                btn_gateSelected.enabled = true;
                break;
        }
    }

    #region UI

    private void UIInit()
    {
        btn_gateSelected = GetComponent<Button>();
        img_gateBg = GetComponent<Image>();
        img_lock = transform.Find("Img_Lock").GetComponent<Image>();
        txt_gate = transform.Find("PassGate/Txt_Gate").GetComponent<Text>();
        img_gou = transform.Find("PassGate/Img_gou").GetComponent<Image>();

        btn_gateSelected.onClick.AddListener(OnGateSelectClick);

        EventCenter.AddListener<Color>(EventType.ChangeGateItemColor, SetColor);
    }

    private void SetColor(Color color)
    {
    }

    private void OnDestroy()
    {
        // Matches the subscription made in UIInit.
        EventCenter.RemoveListener<Color>(EventType.ChangeGateItemColor, SetColor);
    }

    private void OnGateSelectClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        mainUI.EnterGate(gateIndex);
        // GoToNextGuid is broadcast after entering, for whichever guide listens.
        EventCenter.Broadcast(EventType.GoToNextGuid);
    }

    #endregion
}
