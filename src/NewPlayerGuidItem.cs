using UnityEngine;

/// <summary>
/// Placed in each scene the tutorial uses. guidItems lists the buttons to highlight, in the index
/// order NewPlayerGuid expects.
/// </summary>
public class NewPlayerGuidItem : MonoBehaviour
{
    public GameObject[] guidItems;
    public bool isFirst;
    // Start is called before the first frame update
    void Start()
    {
        // Only the instance marked isFirst advances the guide, so loading a scene fires one step
        // and not one per item.
        if (isFirst)
        {
            EventCenter.Broadcast(EventType.GoToNextGuid);
        }
    }
}
