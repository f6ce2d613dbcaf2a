/*
 * Draws the in-stage HUD and turns player input into steering. Each frame, Update reads
 * GamePlay.Instance to draw the score, the multiplier, five level gauges and a progress bar. It
 * then merges the on-screen left/right button flags with the arrow keys into Vehicle.MoveDir. The
 * button handlers only set those flags, and the static ShowHow toggles the hint object on the live
 * Stage panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIStage : MonoBehaviour
{
    Text ScoreValue;
    Text ScoreLevel;
    Transform Level1;
    Transform Level2;
    Transform Level3;
    Transform Level4;
    Transform Level5;
    RectTransform Move;
    GameObject How;

    /// <summary>
    /// 1 while the on-screen button is held and 0 otherwise; only the Dn and Up handlers write
    /// these.
    /// </summary>
    int DirLeft;
    int DirRight;

    // Awake
    void Awake()
    {
        ScoreValue = Util.ObjectFunc.GetComponentInGameObject<Text>(gameObject, "Box/Score/Value");
        ScoreLevel = Util.ObjectFunc.GetComponentInGameObject<Text>(gameObject, "Box/Score/Level");
        // Level1
        Level1 = Util.ObjectFunc.GetComponentInGameObject<Transform>(gameObject, "Box/Level/L1/Level");
        Level2 = Util.ObjectFunc.GetComponentInGameObject<Transform>(gameObject, "Box/Level/L2/Level");
        Level3 = Util.ObjectFunc.GetComponentInGameObject<Transform>(gameObject, "Box/Level/L3/Level");
        Level4 = Util.ObjectFunc.GetComponentInGameObject<Transform>(gameObject, "Box/Level/L4/Level");
        Level5 = Util.ObjectFunc.GetComponentInGameObject<Transform>(gameObject, "Box/Level/L5/Level");
        Move = Util.ObjectFunc.GetComponentInGameObject<RectTransform>(gameObject, "Box/Move/Move");
        // How
        How = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/How");
        if (How != null)
        {
            // The hint stays hidden until ShowHow(true).
            How.SetActive(false);
        }
    }

    // Start
    void Start()
    {
    }

    // Update
    void Update()
    {
        UpdateUI();
        UpdateKey();
    }

    // UpdateUI
    void UpdateUI()
    {
        if (GamePlay.Instance == null)
        {
            return;
        }
        Vehicle vehicle = GamePlay.Instance.Vehicle;
        if (vehicle == null)
        {
            return;
        }
        // ScoreValue
        if (ScoreValue != null)
        {
            ScoreValue.text = string.Format("{0}", (int)GamePlay.Instance.Score);
        }
        // ScoreLevel
        if (ScoreLevel != null)
        {
            // Shown only above 1: LevelScore 3 gives "x3" with a smaller x through the rich-text
            // size tag; 1 or less shows nothing.
            ScoreLevel.text = vehicle.LevelScore > 1 ? string.Format("<size=20>x</size>{0}", vehicle.LevelScore) : string.Empty;
        }
        // LevelSmooth
        float ls = vehicle.LevelSmooth;
        // Gauge n is scaled by Clamp01(ls - (n - 1)), so they fill in turn. For ls 2.4 the gauges
        // are 1, 1, 0.4, 0 and 0.
        if (Level1 != null)
        {
            Level1.localScale = Vector3.one * Mathf.Clamp01(ls);
        }
        if (Level2 != null)
        {
            Level2.localScale = Vector3.one * Mathf.Clamp01(ls - 1);
        }
        if (Level3 != null)
        {
            Level3.localScale = Vector3.one * Mathf.Clamp01(ls - 2);
        }
        if (Level4 != null)
        {
            Level4.localScale = Vector3.one * Mathf.Clamp01(ls - 3);
        }
        if (Level5 != null)
        {
            Level5.localScale = Vector3.one * Mathf.Clamp01(ls - 4);
        }
        // Move
        if (Move != null)
        {
            // Bar width is progress × 500. For example, CurPos.z 250 of StageRange 1000 gives 125;
            // the height is unchanged.
            Move.sizeDelta = new Vector2(Mathf.Clamp01(GamePlay.Instance.CurPos.z / GamePlay.Instance.StageRange) * 500, Move.sizeDelta.y);
        }
    }

    // UpdateKey
    void UpdateKey()
    {
        if (GamePlay.Instance == null)
        {
            return;
        }
        if (GamePlay.Instance.Vehicle == null)
        {
            return;
        }
        int dir = 0;
        // Holding both buttons or neither leaves dir at 0.
        if (DirLeft == 1 && DirRight == 0)
        {
            dir = -1;
        }
        if (DirLeft == 0 && DirRight == 1)
        {
            dir = 1;
        }
        // Key
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            // Keys override the on-screen buttons, and left wins when both arrows are held.
            dir = -1;
        }
        else if (Input.GetKey(KeyCode.RightArrow))
        {
            dir = 1;
        }
        // Written every frame, so releasing all input sets MoveDir back to 0.
        GamePlay.Instance.Vehicle.MoveDir = dir;
    }

    // ShowHow
    static public void ShowHow(bool show)
    {
        // Null while the Stage panel has no object.
        UIStage ui = UIManager.Instance.Stage.GetComponent<UIStage>();
        // ui can be destroy.
        if (ui != null && ui.How != null)
        {
            ui.How.SetActive(show);
        }
    }


    // OnLeftDn
    void OnLeftDn()
    {
        DirLeft = 1;
    }

    // OnLeftUp
    void OnLeftUp()
    {
        DirLeft = 0;
    }

    // OnRightDn
    void OnRightDn()
    {
        DirRight = 1;
    }

    // OnRightUp
    void OnRightUp()
    {
        DirRight = 0;
    }
}
