/*
 * Runs the three-step countdown before an online match. When OpenReadyPanel is broadcast, the
 * panel shows numberSprites[3], then a coroutine switches to sprites 2 and 1 one second apart.
 * After one more second it hides the panel and sets OnLineDataMgr.isTimeStart. numberSprites needs
 * at least four entries, and index 0 is not used.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ReadyPanel : MonoBehaviour
{
    public Sprite[] numberSprites;

    Image img_number;
    GameObject readyObj;
    private void Awake()
    {
        readyObj = transform.Find("ReadyPanel").gameObject;
        img_number = transform.Find("ReadyPanel/Number").GetComponent<Image>();
        EventCenter.AddListener(EventType.OpenReadyPanel, ShowCanvas);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener(EventType.OpenReadyPanel, ShowCanvas);
    }

    void ShowCanvas()
    {
        readyObj.gameObject.SetActive(true);
        img_number.sprite = numberSprites[3];
        img_number.SetNativeSize();
        StartCoroutine(SetTimeEffect());
    }

    IEnumerator SetTimeEffect()
    {
        UnitySingleton<AudioMgr>.Instance.PlayAudio(AudioType.Timer);
        // Sprite 3 shows at 0 s, 2 at 1 s and 1 at 2 s, and the panel hides at 3 s. SetNativeSize
        // resizes the image to each sprite.
        for (int i = 2; i > 0; i--)
        {
            yield return new WaitForSeconds(1f);
            img_number.sprite = numberSprites[i];
            img_number.SetNativeSize();
        }
        yield return new WaitForSeconds(1f);
        readyObj.SetActive(false);
        OnLineDataMgr.Instance.isTimeStart = true;
    }
}
