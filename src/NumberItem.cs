/*
 * Shows a number on a UI element, either as one text or as an upper and lower pair, chosen by the
 * lower value. Awake caches the child objects and texts, so SetNumber needs Awake to have run
 * first.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 一个数字元素
/// </summary>
public class NumberItem : MonoBehaviour
{
    //上面数字
    public int numberUp;
    //下面数字
    public int numberDwon;

    //单个数字
    private GameObject oneObj;
    private Text txt_one;

    //两个数字组合
    private GameObject twoObj;
    private Text txt_two_up;
    private Text txt_two_down;
    void Awake()
    {
        // Missing child paths make Find return null and these lines throw.
        oneObj = transform.Find("Text_One").gameObject;
        twoObj = transform.Find("Text_Two").gameObject;

        txt_one = transform.Find("Text_One").GetComponent<Text>();
        txt_two_up = transform.Find("Text_Two/Text_Up").GetComponent<Text>();
        txt_two_down = transform.Find("Text_Two/Text_Down").GetComponent<Text>();
    }

    //设置数字
    public void SetNumber(int up, int down)
    {
        numberUp = up;
        numberDwon = down;
        // For example, (3, 1) shows just "3". Any other lower value, including 0, shows 3 over
        // that value.
        if (down == 1)//一个数字
        {
            oneObj.SetActive(true);
            twoObj.SetActive(false);
            txt_one.text = up.ToString();
        }
        else//两个数字
        {
            oneObj.SetActive(false);
            twoObj.SetActive(true);

            txt_two_up.text = up.ToString();
            txt_two_down.text = down.ToString();
        }
    }
}
