/*
 * Turns pointer events on a UI element into named messages sent to Target with SendMessage,
 * passing this button's GameObject as the argument. A click also switches the listed objects on or
 * off and plays a UI sound. Press and release play the "Pressed" and "Normal" animator states.
 * While SetEnable(false) is in effect, all three handlers do nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

// 버튼 기능
public class UIButton : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler
{
    // 설정 
    public GameObject Target;
    public UISoundType Sound = UISoundType.Click;    // 소리
    public string Click;                            // 선택
    public string DoubleClick;
    public string PointDn;
    public string PointUp;

    public GameObject EnableObject;    // 활성시 출력 오브젝트
    public GameObject DisableObject;    // 비활성시 출력 오브젝트

    public List<GameObject> ShowObjects = new List<GameObject>();
    public List<GameObject> HideObjects = new List<GameObject>();
    
    // 애니메이터
    private Animator Anim = null;

    // 활성화
    private bool Enable = true;
    
    //==========================================
    // 시작
    //==========================================
    private void Start()
    {
        Anim = GetComponent<Animator>();
        // Re-applies the stored flag so EnableObject and DisableObject match it from the start,
        // including a value set by SetEnable before Start ran.
        SetEnable(Enable);
    }

    //==========================================
    // 상호작용
    //==========================================
    public void OnPointerClick(PointerEventData data)
    {
        if (Enable == false)
        {
            return;
        }

        // These lists and the sound run on every enabled click, before any message and whatever
        // the click count.
        foreach (var v in ShowObjects)
        {
            v.SetActive(true);
        }

        foreach (var v in HideObjects)
        {
            v.SetActive(false);
        }

        UISound.Play(Sound);

        // With no DoubleClick name, every click sends Click, whatever its clickCount.
        if (string.IsNullOrEmpty(DoubleClick) == true)
        {
            if (Target != null && string.IsNullOrEmpty(Click) == false)
            {
                // DontRequireReceiver lets the named method be missing on Target without an error.
                Target.SendMessage(Click, gameObject, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            // With DoubleClick set, the first click of a pair still sends Click and the second
            // sends DoubleClick; a third quick click, with clickCount 3, sends nothing.
            if (data.clickCount == 1)
            {
                if (Target != null && string.IsNullOrEmpty(Click) == false)
                {
                    Target.SendMessage(Click, gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
            else if ( data.clickCount == 2 )
            {
                if (Target != null && string.IsNullOrEmpty(DoubleClick) == false)
                {
                    Target.SendMessage(DoubleClick, gameObject, SendMessageOptions.DontRequireReceiver);
                }
            }
        }
    }

    public void OnPointerDown(PointerEventData data)
    {
        if (Enable == false)
        {
            return;
        }

        if ( Anim != null )
        {
            Anim.Play("Pressed");
        }
        if (Target != null && string.IsNullOrEmpty(PointDn) == false)
        {
            Target.SendMessage(PointDn, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }

    public void OnPointerUp(PointerEventData data)
    {
        if (Enable == false)
        {
            return;
        }

        if (Anim != null)
        {
            Anim.Play("Normal");
        }
        if (Target != null && string.IsNullOrEmpty(PointUp) == false)
        {
            Target.SendMessage(PointUp, gameObject, SendMessageOptions.DontRequireReceiver);
        }
    }
    
    //==========================================
    // 제어
    //==========================================
    public void SetEnable(bool enable)
    {
        // Changes only which events the handlers accept and which of the two indicator objects is
        // shown.
        Enable = enable;

        if (EnableObject != null)
        {
            EnableObject.SetActive(Enable);
        }
        if ( DisableObject != null )
        {
            DisableObject.SetActive(!Enable);
        }
    }
}
