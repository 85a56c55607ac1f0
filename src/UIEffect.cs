/*
 * Drives the game panel's UI animations with DOTween. At the start of a level it scales in the
 * four number labels, pulses the back button and bounces the operator buttons and header texts. It
 * also shows fail, vector and error banners that fill in and then fade in their text. Awake looks
 * up every animated element by child path once and records the rest positions that the reset
 * methods restore. Intro tweens go into tweensList and banner tweens into tweensTipList, so
 * ResetEffect and ResetTipEffect can kill whatever is still running before a new effect starts.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIEffect : MonoBehaviour
{
    //动画产生赋值的地方
    RectTransform[] numberScale = new RectTransform[4];
    RectTransform rect_symbolAdd;
    RectTransform rect_symbolRed;
    RectTransform rect_symbolMul;
    RectTransform rect_symbolDiv;
    RectTransform backOperation;
    RectTransform rect_gateTips;
    RectTransform rect_24;
    private List<Tween> tweensList = new List<Tween>();
    /// <summary>
    /// Total seconds for each intro move; the two-phase moves use half of it, 0.3s per phase.
    /// </summary>
    float effectTime = .6f;
    /// <summary>
    /// Rest positions captured in Awake and restored by ResetEffect, so repeated intros start from
    /// the layout position instead of drifting.
    /// </summary>
    Vector3 addPositionVec;
    Vector3 mulPositionVec;
    Vector3 redPositionVec;
    Vector3 divPositionVec;

    /// <summary>
    /// Rest positions of the two header texts; their intro tweens always end on these values.
    /// </summary>
    Vector3 gateTipPositionVec;
    Vector3 tfPositionVec;

    Image img_failTip, img_vectorTip, img_errorTip;
    Text txt_failTip, txt_vectorTip, txt_errorTip;
    private void Awake()
    {
        for (int i = 0; i < 4; i++)
        {
            // Transform.Find returns null for a missing child path, and GetComponent on it then
            // throws, so these paths must match the prefab hierarchy.
            numberScale[i] = transform.Find("GamePanel/MainGameButton/btn_Number" + (i + 1) + "/Text_One").GetComponent<RectTransform>();
        }
        rect_symbolAdd = transform.Find("GamePanel/MainGameButton/btn_SymbolAdd").GetComponent<RectTransform>();
        // Read before any tween has run, so this is the layout position.
        addPositionVec = rect_symbolAdd.localPosition;
        rect_symbolRed = transform.Find("GamePanel/MainGameButton/btn_SymbolRed").GetComponent<RectTransform>();
        redPositionVec = rect_symbolRed.localPosition;
        rect_symbolMul = transform.Find("GamePanel/MainGameButton/btn_SymbolMul").GetComponent<RectTransform>();
        mulPositionVec = rect_symbolMul.localPosition;
        rect_symbolDiv = transform.Find("GamePanel/MainGameButton/btn_SymbolDiv").GetComponent<RectTransform>();
        divPositionVec = rect_symbolDiv.localPosition;
        backOperation = transform.Find("GamePanel/OtherButton/btn_BackClick").GetComponent<RectTransform>();
        rect_gateTips = transform.Find("GamePanel/Img_Bg/Txt_CurCustomPass").GetComponent<RectTransform>();
        rect_24 = transform.Find("GamePanel/Img_Bg/Txt_Tip").GetComponent<RectTransform>();
        gateTipPositionVec = rect_gateTips.localPosition;
        tfPositionVec = rect_24.localPosition;

        img_failTip = transform.Find("GamePanel/ResultEffect/Img_FailTip").GetComponent<Image>();
        img_vectorTip = transform.Find("GamePanel/ResultEffect/Img_VectorTip").GetComponent<Image>();
        img_errorTip = transform.Find("GamePanel/ResultEffect/Img_ErrorTip").GetComponent<Image>();

        txt_failTip = transform.Find("GamePanel/ResultEffect/Img_FailTip/Text").GetComponent<Text>();
        txt_vectorTip = transform.Find("GamePanel/ResultEffect/Img_VectorTip/Text").GetComponent<Text>();
        txt_errorTip = transform.Find("GamePanel/ResultEffect/Img_ErrorTip/Text").GetComponent<Text>();

    }




    /// <summary>
    /// 游戏开始各组件的动画效果
    /// </summary>
    public void SetGameStartEffect()
    {
        // Kills leftover tweens and puts every element in its starting pose before new tweens are
        // created.
        ResetEffect();
        for (int i = 0; i < 4; i++)
        {
            numberScale[i].localScale = Vector3.zero;
            // Labels grow from zero to full size over 0.6s, linear.
            tweensList.Add(numberScale[i].DOScale(Vector3.one, effectTime).SetEase(Ease.Linear));
        }
        // Shrinks to 0.7 in 0.3s, then grows back to 1 in 0.3s; the second tween is also added to
        // the list so a reset mid-intro can kill it.
        tweensList.Add(backOperation.DOScale(new Vector3(.7f, .7f, 1f), effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(backOperation.DOScale(new Vector3(1f, 1f, 1f), effectTime / 2));
        }));
        //Symbol
        tweensList.Add(rect_symbolAdd.DOLocalMoveX(rect_symbolAdd.localPosition.x + 30, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The callback reads the already shifted position, so the button comes back to its
            // start: x=100 goes to 130, then back to 100. This depends on ResetEffect having
            // restored addPositionVec first.
            tweensList.Add(rect_symbolAdd.DOLocalMoveX(rect_symbolAdd.localPosition.x - 30, effectTime / 2).SetEase(Ease.Linear));
        }));
        // Mirrors the add button in the opposite x direction.
        tweensList.Add(rect_symbolRed.DOLocalMoveX(rect_symbolRed.localPosition.x - 30, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_symbolRed.DOLocalMoveX(rect_symbolRed.localPosition.x + 30, effectTime / 2).SetEase(Ease.Linear));
        }));
        // Multiply dips 25 down and back, while divide rises 25 and back.
        tweensList.Add(rect_symbolMul.DOLocalMoveY(rect_symbolMul.localPosition.y - 25, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_symbolMul.DOLocalMoveY(rect_symbolMul.localPosition.y + 25, effectTime / 2).SetEase(Ease.Linear));
        }));
        tweensList.Add(rect_symbolDiv.DOLocalMoveY(rect_symbolDiv.localPosition.y + 25, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_symbolDiv.DOLocalMoveY(rect_symbolDiv.localPosition.y - 25, effectTime / 2).SetEase(Ease.Linear));
        }));

        // ResetEffect left this text 30 above rest, so it drops to 5 below rest and then settles:
        // rest y=200 goes 230 to 195 to 200.
        tweensList.Add(rect_gateTips.DOLocalMoveY(gateTipPositionVec.y -5, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_gateTips.DOLocalMoveY(gateTipPositionVec.y, effectTime / 2).SetEase(Ease.Linear));
        }));
        // Starts 120 above rest, so it falls farther than the level text in the same 0.3s.
        tweensList.Add(rect_24.DOLocalMoveY(tfPositionVec.y - 5, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_24.DOLocalMoveY(tfPositionVec.y, effectTime / 2).SetEase(Ease.Linear));
        }));
    }


    /// <summary>
    /// 当前关卡结束后 动画重置
    /// </summary>
    private void ResetEffect()
    {
        // Includes the second-phase tweens added from OnComplete callbacks.
        foreach (Tween t in tweensList)
            t.Kill();
        tweensList.Clear();
        backOperation.localScale = Vector3.one;
        rect_symbolAdd.localPosition = addPositionVec;
        rect_symbolRed.localPosition = redPositionVec;
        rect_symbolMul.localPosition = mulPositionVec;
        rect_symbolDiv.localPosition = divPositionVec;
        // These offsets are drop-in start poses, not rest positions.
        rect_gateTips.localPosition = gateTipPositionVec + new Vector3(0, 30, 0);
        rect_24.localPosition = tfPositionVec + new Vector3(0, 120, 0);
        for (int i = 0; i < 4; i++)
        {
            numberScale[i].localScale = Vector3.one;
        }
    }

    // Update is called once per frame
    void Update()
    {
        Input.GetKeyDown(KeyCode.S);
    }





    /// <summary>
    /// 失败动画效果
    /// </summary>
    public void SetFailEffect()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.GateFail);
        ResetTipEffect();
        img_failTip.gameObject.SetActive(true);
        // Fill goes from 0, as set by ResetTipEffect, to 1 in 0.3s. Only then is the text shown
        // and faded to opaque in 0.2s. The fail banner stays until the next ResetTipEffect.
        tweensTipList.Add(DOTween.To(() => img_failTip.fillAmount, (x) => img_failTip.fillAmount = x, 1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            txt_failTip.gameObject.SetActive(true);
            tweensTipList.Add(DOTween.To(() => txt_failTip.color, x => txt_failTip.color = x, new Color(1, 1, 1, 1), .2f).SetEase(Ease.Linear));
        }));
    }
    /// <summary>
    /// 失量效果
    /// </summary>
    public void SetVectorEffect()
    {
        // Same sequence as the fail banner, using the vector image and text.
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.GateVecotr);
        ResetTipEffect();
        img_vectorTip.gameObject.SetActive(true);
        tweensTipList.Add(DOTween.To(() => img_vectorTip.fillAmount, (x) => img_vectorTip.fillAmount = x, 1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            txt_vectorTip.gameObject.SetActive(true);
            tweensTipList.Add(DOTween.To(() => txt_vectorTip.color, x => txt_vectorTip.color = x, new Color(1, 1, 1, 1), .2f).SetEase(Ease.Linear));
        }));
    }
    /// <summary>
    /// 错误效果
    /// </summary>
    public void SetErrorEffect()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.Warning);
        ResetTipEffect();
        img_errorTip.gameObject.SetActive(true);
        tweensTipList.Add(DOTween.To(() => img_errorTip.fillAmount, (x) => img_errorTip.fillAmount = x, 1, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            txt_errorTip.gameObject.SetActive(true);
            tweensTipList.Add(DOTween.To(() => txt_errorTip.color, x => txt_errorTip.color = x, new Color(1, 1, 1, 1), .2f).SetEase(Ease.Linear).OnComplete(() =>
            {
                closeErrorCor = base.StartCoroutine(CloseErrorEffect());
            }));
        }));
    }
    IEnumerator CloseErrorEffect()
    {
        // Keeps the fully shown banner up for one second.
        yield return new WaitForSeconds(1f);
        // Closes in reverse order: text fades in 0.2s, then fill drains in 0.3s, then both objects
        // are deactivated. Each tween is listed so a reset during closing kills it.
        tweensTipList.Add(DOTween.To(() => txt_errorTip.color, x => txt_errorTip.color = x, new Color(1, 1, 1, 0), .2f).SetEase(Ease.Linear).OnComplete(() =>
          {
              tweensTipList.Add(DOTween.To(() => img_errorTip.fillAmount, (x) => img_errorTip.fillAmount = x, 0, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
               {
                   txt_errorTip.gameObject.SetActive(false);
                   img_errorTip.gameObject.SetActive(false);
               }));
          }));
    }
    public void ResetTipEffect()
    {
        foreach (Tween t in tweensTipList)
        {
            t.Kill();
        }
        tweensTipList.Clear();
        // Null until the first error banner has finished showing.
        if (closeErrorCor != null)
        {
            StopCoroutine(closeErrorCor);
        }

        // Zero fill and transparent white text are the states the show tweens animate from.
        img_failTip.fillAmount = 0;
        txt_failTip.color = new Color(1, 1, 1, 0);
        img_failTip.gameObject.SetActive(false);
        txt_failTip.gameObject.SetActive(false);


        img_vectorTip.fillAmount = 0;
        txt_vectorTip.color = new Color(1, 1, 1, 0);
        img_vectorTip.gameObject.SetActive(false);
        txt_vectorTip.gameObject.SetActive(false);

        img_errorTip.fillAmount = 0;
        txt_errorTip.color = new Color(1, 1, 1, 0);
        img_errorTip.gameObject.SetActive(false);
        txt_errorTip.gameObject.SetActive(false);


    }

    private List<Tween> tweensTipList = new List<Tween>();
    /// <summary>
    /// The error banner's close, stopped by ResetTipEffect so it can't hide a later banner.
    /// </summary>
    private Coroutine closeErrorCor;



    public void AnswerShowEffect()
    {
        // Slides rect_24 500 units above its rest position in 0.3s. The tween is not stored, and
        // ResetEffect later puts rect_24 back at its drop-in start.
        rect_24.DOLocalMoveY(tfPositionVec.y + 500, effectTime / 2).SetEase(Ease.Linear);
    }
}
