/*
 * Detects a press held for HoldTime seconds. OnPointerDown starts a timer, and Update adds
 * unscaled time to it, so holds still complete while Time.timeScale is zero. Update sends HoldDn
 * once the timer passes HoldTime. OnPointerUp then sends HoldUp and clears both flags.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class UIButtonHold : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public GameObject Target;
    public float HoldTime = 1;
    public string HoldDn;
    public string HoldUp;

    // 눌림 유무
    private bool Down = false;

    // 누를후 시간
    private float DownTime = 0;

    // 홀드 유무
    private bool Hold = false;
    
    //==========================================
    // 시작
    //==========================================
    private void Start()
    {
    }

    private void Update()
    {
        if ( Down == false )
        {
            return;
        }

        DownTime += Time.unscaledDeltaTime;
        // The comparison is strict: with HoldTime 1, the message goes on the first frame where
        // more than one second has built up.
        if (DownTime > HoldTime)
        {
            if (string.IsNullOrEmpty(HoldDn) == false)
            {
                Target.SendMessage(HoldDn, gameObject, SendMessageOptions.DontRequireReceiver);
            }

            // Clearing Down stops the count, so HoldDn fires once per press, while Hold remembers
            // the completed hold for the release.
            Down = false;
            Hold = true;
        }
    }

    //==========================================
    // 상호작용
    //==========================================
    public void OnPointerDown(PointerEventData data)
    {
        DownTime = 0; 
        Down = true; 
        Hold = false;
    }

    public void OnPointerUp(PointerEventData data)
    {
        // HoldUp is sent only after a hold has completed; a release before HoldTime sends nothing.
        if (Hold == true && string.IsNullOrEmpty(HoldUp) == false)
        {
            Target.SendMessage(HoldUp, gameObject, SendMessageOptions.DontRequireReceiver);
        }
        Down = false; 
        Hold = false;
    }
}
