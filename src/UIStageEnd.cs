/*
 * Shows the result screen after a run. Awake writes the score and picks the new-record or clear
 * badge by comparing GamePlay's score with UserInfo.Best, then hides the Continue and Home
 * widgets. Start runs as a coroutine: when continuing is allowed, it shows Continue with a
 * 3-second fill. After that it waits 2 more seconds if the stage was cleared, then reveals Home.
 * OnHome and OnContinue each forward to Client at most once.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class UIStageEnd : MonoBehaviour
{
    Text Score;
    GameObject ScoreNew;
    GameObject ScoreClear;

    GameObject Continue;
    Image ContinueProgress;

    GameObject Home;
    /// <summary>
    /// One-shot guards, so repeated presses reach Client only once.
    /// </summary>
    bool DoHome;
    bool DoContinue;

    // Awake
    void Awake()
    {
        Score = Util.ObjectFunc.GetComponentInGameObject<Text>(gameObject, "Box/Info/Score/Value");
        if (Score != null)
        {
            Score.text = ((int)GamePlay.Instance.Score).ToString();
        }
        // Strictly greater, so equalling the best is not a record; Best is read as it stands when
        // this Awake runs.
        bool newRecord = GamePlay.Instance.Score > Client.Instance.UserInfo.Best;
        ScoreNew = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Info/Score/New");
        if (ScoreNew != null)
        {
            ScoreNew.SetActive(newRecord);
        }
        ScoreClear = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Info/Score/Clear");
        if (ScoreClear != null)
        {
            // The clear badge shows only without a new record, so a record takes precedence.
            ScoreClear.SetActive(!newRecord && GamePlay.Instance.Clear);
        }
        Continue = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Continue");
        if (Continue != null)
        {
            Continue.SetActive(false);
        }
        ContinueProgress = Util.ObjectFunc.GetComponentInGameObject<Image>(gameObject, "Box/Continue/Box/Progress");
        if (ContinueProgress != null)
        {
            ContinueProgress.fillAmount = 0;
        }
        Home = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Home");
        if (Home != null)
        {
            Home.SetActive(false);
        }
    }

    // Start
    IEnumerator Start()
    {
        if (GamePlay.Instance.CanContinue)
        {
            if(Continue != null)
            {
                Continue.SetActive(true);
            }
            float move = 0;
            // Counts scaled time, so the fill runs 0 to 1 over about 3 seconds; after 1.5 seconds
            // it reads 0.5.
            while (move < 3f)
            {
                move += Time.deltaTime;
                if (ContinueProgress != null)
                {
                    ContinueProgress.fillAmount = move / 3f;
                }
                // Waits one frame.
                yield return 0;
            }
            if (Continue != null)
            {
                // Continue is hidden when the countdown ends, whether or not it was pressed.
                Continue.SetActive(false);
            }
        }
        if (GamePlay.Instance.Clear)
        {
            // The extra 2-second wait before Home applies only to cleared stages.
            yield return new WaitForSeconds(2f);
        }
        if (Home != null)
        {
            Home.SetActive(true);
        }
    }

    // OnHome
    void OnHome()
    {
        if (DoHome)
        {
            return;
        }
        DoHome = true;
        Client.Instance.OnHome();
    }

    // OnContinue
    void OnContinue()
    {
        if (DoContinue)
        {
            return;
        }
        DoContinue = true;
        Client.Instance.OnContinue();
    }
}
