/*
 * Animates a game panel's buttons and result banners with DOTween. Awake finds every animated
 * child by hierarchy path and records the resting local positions of the four symbol buttons and
 * the tip text. SetGameStartEffect first restores those rest values through ResetEffect and then
 * plays a short intro. SetFailEffect, SetVectorEffect and SetErrorEffect each play a sound, clear
 * all banners through ResetTipEffect, fill one banner image and fade its text in; only the error
 * banner closes itself afterwards. Running tweens are kept in two lists so the reset methods can
 * kill them, and Awake must run before any public method because every reference is null until
 * then.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OnLineEffect : MonoBehaviour
{
    /// <summary>
    /// Text children of btn_Number1 to btn_Number4. Their indices 0 to 3 match the fixed count of 4
    /// used by every loop over this array.
    /// </summary>
    RectTransform[] numberScale = new RectTransform[4];

    RectTransform rect_symbolAdd;
    RectTransform rect_symbolRed;
    RectTransform rect_symbolMul;
    RectTransform rect_symbolDiv;

    RectTransform backOperation;
    RectTransform rect_24;

    /// <summary>
    /// Rest positions captured once in Awake. ResetEffect writes them back so that repeated intros
    /// don't drift by the ±30 or ±25 offsets.
    /// </summary>
    private Vector3 addPositionVec;
    private Vector3 mulPositionVec;
    private Vector3 redPositionVec;
    private Vector3 divPositionVec;
    private Vector3 gateTipPositionVec;
    private Vector3 tfPositionVec;

    /// <summary>
    /// Intro tweens, including the second-half tweens appended from OnComplete callbacks.
    /// ResetEffect kills and clears them.
    /// </summary>
    private List<Tween> tweensList = new List<Tween>();
    /// <summary>
    /// Full intro length in seconds. Each two-step move uses half of it, so 0.3 s out and 0.3 s
    /// back.
    /// </summary>
    private float effectTime = 0.6f;

    private Image img_failTip;
    private Image img_vectorTip;
    private Image img_errorTip;

    private Text txt_failTip;
    private Text txt_vectorTip;
    private Text txt_errorTip;

    /// <summary>
    /// Banner tweens, separate from tweensList so that resetting a banner leaves the intro running
    /// and the reverse.
    /// </summary>
    private List<Tween> tweensTipList = new List<Tween>();
    /// <summary>
    /// The error banner's close, stopped by ResetTipEffect so it can't hide a later banner.
    /// </summary>
    private Coroutine closeErrorCor;

    private void Awake()
    {
        for (int i = 0; i < 4; i++)
        {
            // Find returns null for a wrong path, so a renamed child makes GetComponent throw here
            // and leaves the component unusable.
            numberScale[i] = transform.Find("GamePanel/MainGameButton/btn_Number" + (i + 1) + "/Text_One").GetComponent<RectTransform>();
        }
        rect_symbolAdd = transform.Find("GamePanel/MainGameButton/btn_SymbolAdd").GetComponent<RectTransform>();

        // Read right after lookup, before any tween has moved the button, so it is the
        // editor-placed position.
        addPositionVec = rect_symbolAdd.localPosition;
        rect_symbolRed = transform.Find("GamePanel/MainGameButton/btn_SymbolRed").GetComponent<RectTransform>();
        redPositionVec = rect_symbolRed.localPosition;
        rect_symbolMul = transform.Find("GamePanel/MainGameButton/btn_SymbolMul").GetComponent<RectTransform>();
        mulPositionVec = rect_symbolMul.localPosition;
        rect_symbolDiv = transform.Find("GamePanel/MainGameButton/btn_SymbolDiv").GetComponent<RectTransform>();
        divPositionVec = rect_symbolDiv.localPosition;

        backOperation = transform.Find("GamePanel/OtherButton/btn_BackClick").GetComponent<RectTransform>();

        rect_24 = transform.Find("GamePanel/Img_Bg/Txt_Tip").GetComponent<RectTransform>();
        tfPositionVec = rect_24.localPosition;

        img_failTip = transform.Find("GamePanel/ResultEffect/Img_FailTip").GetComponent<Image>();
        img_vectorTip = transform.Find("GamePanel/ResultEffect/Img_VectorTip").GetComponent<Image>();
        img_errorTip = transform.Find("GamePanel/ResultEffect/Img_ErrorTip").GetComponent<Image>();

        txt_failTip = transform.Find("GamePanel/ResultEffect/Img_FailTip/Text").GetComponent<Text>();
        txt_vectorTip = transform.Find("GamePanel/ResultEffect/Img_VectorTip/Text").GetComponent<Text>();
        txt_errorTip = transform.Find("GamePanel/ResultEffect/Img_ErrorTip/Text").GetComponent<Text>();
    }

    /// <summary>
    /// 开始动画
    /// </summary>
    public void SetGameStartEffect()
    {
        // The reset runs first so each offset below starts from the rest position, even if a
        // previous intro was interrupted.
        ResetEffect();
        for(int i = 0; i < 4; i++)
        {
            // The labels grow from zero to full size over 0.6 s. ResetEffect had just set them to
            // one, so this line provides the start size.
            numberScale[i].localScale = Vector3.zero;
            tweensList.Add(numberScale[i].DOScale(Vector3.one, effectTime).SetEase(Ease.Linear));
        }
        // The back button shrinks to 0.7 in 0.3 s and then grows back to 1 in 0.3 s. A killed
        // first half doesn't fire OnComplete by default, so the second half is never created.
        tweensList.Add(backOperation.DOScale(new Vector3(0.7f,0.7f,1), effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(backOperation.DOScale(new Vector3(1, 1, 1), effectTime / 2));
        }));

        // Add moves right and Red moves left by 30, while Mul moves down and Div moves up by 25.
        // Each return step reads localPosition when the first half completes, so for example x 100
        // goes to 130 and then back to 100.
        tweensList.Add(rect_symbolAdd.DOLocalMoveX(rect_symbolAdd.localPosition.x + 30, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_symbolAdd.DOLocalMoveX(rect_symbolAdd.localPosition.x - 30, effectTime / 2).SetEase(Ease.Linear));
        }));
        tweensList.Add(rect_symbolRed.DOLocalMoveX(rect_symbolRed.localPosition.x - 30, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_symbolRed.DOLocalMoveX(rect_symbolRed.localPosition.x + 30, effectTime / 2).SetEase(Ease.Linear));
        }));
        tweensList.Add(rect_symbolMul.DOLocalMoveY(rect_symbolMul.localPosition.y - 25, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_symbolMul.DOLocalMoveY(rect_symbolMul.localPosition.y + 25, effectTime / 2).SetEase(Ease.Linear));
        }));
        tweensList.Add(rect_symbolDiv.DOLocalMoveY(rect_symbolDiv.localPosition.y + 25, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_symbolDiv.DOLocalMoveY(rect_symbolDiv.localPosition.y - 25, effectTime / 2).SetEase(Ease.Linear));
        }));
        // ResetEffect left the tip text 120 above rest, so it drops from rest+120 to rest−5 in 0.3
        // s and then settles at rest in 0.3 s. Both targets come from tfPositionVec rather than
        // the current position.
        tweensList.Add(rect_24.DOLocalMoveY(tfPositionVec.y - 5, effectTime / 2).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensList.Add(rect_24.DOLocalMoveY(tfPositionVec.y, effectTime / 2).SetEase(Ease.Linear));
        }));
    }

    /// <summary>
    /// 重置动画
    /// </summary>
    private void ResetEffect()
    {
        // Killing the tweens stops them where they are, so the lines after the loop restore scale
        // and position by hand.
        foreach(var tween in tweensList)
        {
            tween.Kill();
        }
        tweensList.Clear();
        backOperation.localScale = Vector3.one;
        rect_symbolAdd.localPosition = addPositionVec;
        rect_symbolRed.localPosition = redPositionVec;
        rect_symbolMul.localPosition = mulPositionVec;
        rect_symbolDiv.localPosition = divPositionVec;
        // The tip text is parked above its rest spot, which is the start point of the drop in
        // SetGameStartEffect.
        rect_24.localPosition = tfPositionVec + new Vector3(0,120,0);
        for (int i = 0; i < 4; i++)
        {
            numberScale[i].localScale = Vector3.one;
        }
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.S))
        {
        }
    }

    #region 过关动画
    /// <summary>
    /// 过关失败动画
    /// </summary>
    public void SetFailEffect()
    {
        AudioMgr.Instance.PlayAudio(AudioType.GateFail);

        // Hides all three banners and zeroes their fill and text alpha, so this fill always starts
        // from 0 and only one banner is shown at a time.
        ResetTipEffect();
        img_failTip.gameObject.SetActive(true);
        // The getter and setter let DOTween animate Image.fillAmount from 0 to 1 in 0.3 s.
        tweensTipList.Add(DOTween.To(() =>
        {
            return img_failTip.fillAmount;
        }, x =>
        {
            img_failTip.fillAmount = x;
        }, 1f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            // The text is enabled only after the fill is complete, then its alpha goes from 0 to 1
            // in 0.2 s.
            txt_failTip.gameObject.SetActive(true);
            tweensTipList.Add(DOTween.To(() =>
            {
                return txt_failTip.color;
            }, x =>
            {
                txt_failTip.color = x;
            }, new Color(1f, 1f, 1f, 1f), 0.2f).SetEase(Ease.Linear));
        }));
    }

    /// <summary>
    /// 矢量过关动画
    /// </summary>
    public void SetVectorEffect()
    {
        AudioMgr.Instance.PlayAudio(AudioType.GateVecotr);

        ResetTipEffect();
        img_vectorTip.gameObject.SetActive(true);
        tweensTipList.Add(DOTween.To(() =>
        {
            return img_vectorTip.fillAmount;
        }, x =>
        {
            img_vectorTip.fillAmount = x;
        }, 1f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            txt_vectorTip.gameObject.SetActive(true);
            tweensTipList.Add(DOTween.To(() =>
            {
                return txt_vectorTip.color;
            }, x =>
            {
                txt_vectorTip.color = x;
            }, new Color(1f, 1f, 1f, 1f), 0.2f).SetEase(Ease.Linear));

        }));
    }

    /// <summary>
    /// 不合法过关动画
    /// </summary>
    public void SetErrorEffect()
    {
        AudioMgr.Instance.PlayAudio(AudioType.Warning);

        ResetTipEffect();
        img_errorTip.gameObject.SetActive(true);
        tweensTipList.Add(DOTween.To(() =>
        {
            return img_errorTip.fillAmount;
        }, x =>
        {
            img_errorTip.fillAmount = x;
        }, 1f, 0.3f).SetEase(Ease.Linear).OnComplete(() =>
        {
            txt_errorTip.gameObject.SetActive(true);
            tweensTipList.Add(DOTween.To(() =>
            {
                return txt_errorTip.color;
            }, x =>
            {
                txt_errorTip.color = x;
            }, new Color(1f, 1f, 1f, 1f), 0.2f).SetEase(Ease.Linear).OnComplete(() =>
            {
                // The handle is stored so that ResetTipEffect can stop a pending close before it
                // hides a newer error banner.
                closeErrorCor = StartCoroutine(CloseErrorEffect());
            }));

        }));
    }

    /// <summary>
    /// Reverses the error banner after a pause. Its text alpha goes to 0 in 0.2 s, then the fill
    /// goes to 0 in 0.3 s, and both objects are then disabled. The whole banner lasts about 0.3 +
    /// 0.2 + 1 + 0.2 + 0.3 = 2 s.
    /// </summary>
    private IEnumerator CloseErrorEffect()
    {
        // WaitForSeconds uses scaled time, so a Time.timeScale of 0 holds the banner open.
        yield return new WaitForSeconds(1f);
        tweensTipList.Add(DOTween.To(() =>
        {
            return txt_errorTip.color;
        }, x =>
        {
            txt_errorTip.color = x;
        }, new Color(1f, 1f, 1f, 0), 0.2f).SetEase(Ease.Linear).OnComplete(() =>
        {
            tweensTipList.Add(DOTween.To(() =>
            {
                return img_errorTip.fillAmount;
            }, x =>
            {
                img_errorTip.fillAmount = x;
            }, 0f, 0.3f).SetEase(Ease.Linear).OnComplete(()=> 
            {
                // Disabling the objects at the end leaves the error banner in the same hidden
                // state that ResetTipEffect produces.
                txt_errorTip.gameObject.SetActive(false);
                img_errorTip.gameObject.SetActive(false);
            }));
        }));
    }

    /// <summary>
    /// Public so that callers can clear banners outside the three effect methods. It resets all
    /// three banners whichever one is showing.
    /// </summary>
    public void ResetTipEffect()
    {
        foreach (var tween in tweensTipList)
        {
            tween.Kill();
        }
        tweensTipList.Clear();
        // The coroutine is stopped after the tweens are killed, so neither a waiting close nor its
        // fade can run against the freshly reset banner.
        if (closeErrorCor != null)
        {
            StopCoroutine(closeErrorCor);
        }
        img_failTip.fillAmount = 0;
        txt_failTip.color = new Color(1f, 1f, 1f, 0);
        img_failTip.gameObject.SetActive(false);
        txt_failTip.gameObject.SetActive(false);

        img_vectorTip.fillAmount = 0;
        txt_vectorTip.color = new Color(1f, 1f, 1f, 0);
        img_vectorTip.gameObject.SetActive(false);
        txt_vectorTip.gameObject.SetActive(false);

        img_errorTip.fillAmount = 0;
        txt_errorTip.color = new Color(1f, 1f, 1f, 0);
        img_errorTip.gameObject.SetActive(false);
        txt_errorTip.gameObject.SetActive(false);
    }
    #endregion

    /// <summary>
    /// Moves the tip text to 500 above its rest y in 0.3 s. The tween isn't stored in tweensList,
    /// but ResetEffect still places the text back at rest+120 by setting its position directly.
    /// </summary>
    public void AnswerShowEffect()
    {
        rect_24.DOLocalMoveY(tfPositionVec.y + 500, effectTime / 2).SetEase(Ease.Linear);
    }

}
