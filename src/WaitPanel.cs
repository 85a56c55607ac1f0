/*
 * Shows a spinner overlay while the OpenWaitPanel event carries true and hides it on false; Update
 * turns the wait image only while the overlay is open.
 */
using UnityEngine;

public class WaitPanel : MonoBehaviour
{
    private GameObject waitPanel;

    private RectTransform waitImg;

    private bool isOpen;
    private void Awake()
    {
        waitPanel = transform.Find("Panel").gameObject;
        waitImg = transform.Find("Panel/wait").GetComponent<RectTransform>();

        EventCenter.AddListener<bool>(EventType.OpenWaitPanel, OpenPanel);
    }

    private void OnDestroy()
    {
        EventCenter.RemoveListener<bool>(EventType.OpenWaitPanel, OpenPanel);
    }

    private void OpenPanel(bool isopen)
    {
        isOpen = isopen;

        waitPanel.SetActive(isopen);

    }


    private void Start()
    {

    }

    private void Update()
    {
        if (!isOpen)
            return;
        // Scaled by frame time, so the image turns 120 degrees per second in the negative
        // direction about z, whatever the frame rate.
        waitImg.Rotate(Vector3.forward, -120 * Time.deltaTime);
    }
}
