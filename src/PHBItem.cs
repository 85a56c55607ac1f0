/*
 * Displays one leaderboard row. InitPHBItem looks up the name, score, rank and avatar components
 * by child path, and it must be called before UpdatePHBItem. UpdatePHBItem writes a player's rank,
 * name and score into those components, labelling the score as levels cleared when index is 0 and
 * as wins otherwise. A non-null url starts a texture request through NetWork, and the icon is
 * shown and filled only when its callback runs. A null url clears and hides the icon at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PHBItem : MonoBehaviour
{
    private RawImage rimg_Icon;
    private Text txt_userName;
    private Text txt_scoreTip;
    private Text txt_rank;

    public void InitPHBItem()
    {
        txt_userName = transform.Find("InfoBg/Txt_UserName").GetComponent<Text>();
        txt_scoreTip = transform.Find("InfoBg/Txt_scoreTip").GetComponent<Text>();
        txt_rank = transform.Find("NumberBg/Txt_Rank").GetComponent<Text>();
        rimg_Icon = transform.Find("InfoBg/Rimg_Icon").GetComponent<RawImage>();
    }

    /// <summary>
    /// 刷新item排行榜
    /// </summary>
    /// <param name="rank">排名名次</param>
    /// <param name="count">胜利场次</param>
    /// <param name="userName">当前玩家用户名</param>
    /// <param name="url">当前玩家头像url路径</param>
    /// <param name="index">闯关不同需要UI显示不同</param>
    public void UpdatePHBItem(int rank, int count, string userName, string url, int index)
    {
        txt_userName.text = userName;
        //闯关--显示通关数，反之--显示胜场数
        if (index == 0)
        {
            txt_scoreTip.text = "通关数:" + count.ToString();
        }
        else
        {
            txt_scoreTip.text = "胜场数:" + count.ToString();
        }

        txt_rank.text = rank.ToString();
        if (url != null)
        {
            UnitySingleton<NetWork>.Instance.NetGetTexture(url, (Tex) => 
            {
                rimg_Icon.gameObject.SetActive(true);
                rimg_Icon.texture = Tex;
            });
        }
        else //无头像图片的情况默认处理
        {
            rimg_Icon.texture = null;
            rimg_Icon.gameObject.SetActive(false);
        }
    }
}
