using UnityEngine;

public class DailyRewardItemController : MonoBehaviour
{
    public Transform dayText;
    public Transform tick;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Day text and tick are exclusive: exactly one of them is shown.
    /// </summary>
    public void setTick(bool hasTick)
    {
        this.dayText.gameObject.SetActive(!hasTick);
        this.tick.gameObject.SetActive(hasTick);
    }
}
