/*
 * Shows and hides the loading screen held by UIManager. PlayShow shows it at once. PlayEnd plays
 * the "End" animator state on it and hides it 0.3 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UILoading : MonoBehaviour
{
    private Animator Anim;

    //==========================================
    // 시작
    //==========================================
    private void Awake()
    {
        Anim = GetComponent<Animator>();
    }

    // 보이기
    public static void PlayShow()
    {
        UIManager.Instance.Loading.Show(true);
    }

    // 사라지기
    public static void PlayEnd()
    {
        var script = UIManager.Instance.Loading.GetComponent<UILoading>();
        if (script != null)
        {
            script.End();
        }
    }

    // 로딩 종료
    private void End()
    {
        StartCoroutine(EndProc());
    }

    private IEnumerator EndProc()
    {
        if (Anim == null)
        {
            yield break;
        }

        Anim.Play("End");
        // WaitForSeconds uses scaled time, so a Time.timeScale of zero keeps the screen up.
        yield return new WaitForSeconds(0.3f);

        UIManager.Instance.Loading.Show(false);
    }
}
