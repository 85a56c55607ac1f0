/*
 * Turns a click on a difficulty button into a match request. It plays the click sound, advances
 * the new-player guide, then broadcasts OpenMatchPanel with the difficulty that SetDiffcultyType
 * last stored.
 */
using UnityEngine;
using UnityEngine.UI;
using PointGame24;

/// <summary>
/// 难度选择按钮
/// </summary>
public class DifficultySelectedItem : MonoBehaviour
{
    private Button btn_Selected;//这个难度的按钮
    /// <summary>
    /// Keeps the enum's default value until SetDiffcultyType is called.
    /// </summary>
    private DiffcultyType curDiffcultyType;

    private void Awake()
    {
        btn_Selected = GetComponent<Button>();
        btn_Selected.onClick.AddListener(OnSelectedClick);
    }

    private void OnSelectedClick()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.NormalButtonClick);
        Debug.Log(curDiffcultyType);
        EventCenter.Broadcast(EventType.GoToNextGuid);
        EventCenter.Broadcast<DiffcultyType>(EventType.OpenMatchPanel, curDiffcultyType);
    }

    public void SetDiffcultyType(DiffcultyType type)
    {
        curDiffcultyType = type;
    }
}
