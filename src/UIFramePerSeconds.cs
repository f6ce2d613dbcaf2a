/*
 * Counts frames in each Update and writes the count to this object's Text whenever TimeUpdate
 * invokes UpdateUI.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFramePerSeconds : MonoBehaviour
{
    private int Frame = 0;
    private TimeUpdate UpdateTime = new TimeUpdate();
    
    //==========================================
    // 갱신
    //==========================================
    private void Update()
    {
        Frame++;
        UpdateTime.Update(1, UpdateUI);
    }

    private void UpdateUI()
    {
        var com = GetComponent<Text>();
        if (com != null)
        {
            com.text = Frame.ToString();
        }
        // Resetting here makes each shown number cover only the frames since the previous call.
        Frame = 0;
    }
}
