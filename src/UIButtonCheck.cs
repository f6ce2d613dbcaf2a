/*
 * A toggle button. Each click flips a check flag, shows or hides every object in ShowObjects to
 * match, plays a UI sound and sends Click to Target with the new flag as a bool argument. Unlike
 * UIButton it has no enabled state, so clicks always toggle. Press and release only play animator
 * states.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

// 버튼 기능
public class UIButtonCheck : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    // 설정 
    public GameObject Target;
    public string Click;                            // 선택
    public UISoundType Sound = UISoundType.Click;            // 소리
    
    public List<GameObject> ShowObjects = new List<GameObject>();

    // 애니메이터
    private Animator Anim = null;

    // 체크
    private bool Check = true;

    //==========================================
    // 시작
    //==========================================
    private void Start()
    {
        Anim = GetComponent<Animator>();

        // Check starts true, so ShowObjects are shown at start unless SetCheck set the flag to
        // false first.
        SetCheck(Check);
    }
    
    //==========================================
    // 제어
    //==========================================
    public void SetCheck(bool ch)
    {
        Check = ch;

        foreach (var v in ShowObjects)
        {
            v.SetActive(ch);
        }
    }

    public bool GetCheck()
    {
        return Check;
    }
    
    //==========================================
    // 상호작용
    //==========================================
    public void OnPointerClick(PointerEventData data)
    {
        // The flag flips before SetCheck and the message, so the message carries the new state:
        // clicking a checked button sends false.
        Check = !Check;

        SetCheck(Check);
        UISound.Play(Sound);

        if (Target != null && string.IsNullOrEmpty(Click) == false)
        {
            Target.SendMessage(Click, Check, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (Anim != null)
        {
            Anim.Play("Pressed");
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (Anim != null)
        {
            Anim.Play("Normal");
        }
    }
}
