/*
 * Forwards a value to the Animator's "Value" float parameter; calls made before Start has cached
 * the Animator are ignored.
 */
using UnityEngine;

public class WarpEffect : MonoBehaviour
{
    private Animator Animator;

    // 시작
    void Start()
    {
        Animator = GetComponent<Animator>();
    }

    // 속도 설정
    public void SetWarp(float value)
    {
        if (Animator == null)
        {
            return;
        }

        Animator.SetFloat("Value", value);
    }
}
