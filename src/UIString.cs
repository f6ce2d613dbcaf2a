/*
 * Localizes a Text component by StrID. Each instance is in a static list from Awake to OnDestroy,
 * and Start or the static SetupAll apply GameUtil.GetString to it. Nothing changes while the
 * string table is empty.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIString : MonoBehaviour
{
    public bool Default;
    public int  StrID;

    // Start
    void Start()
    {
        UpdateUI();
    }

    /// List
    static List<UIString> List = new List<UIString>();

    // Awake
    void Awake()
    {
        List.Add(this);
    }

    // OnDestroy
    void OnDestroy()
    {
        List.Remove(this);
    }

    // UpdateUI
    public void UpdateUI()
    {
        // Skipped while the table is empty, leaving the prefab text; SetupAll can reapply it after
        // loading.
        if (Tables.Instance.TableString.Values.Count == 0)
        {
            return;
        }
        Text t = GetComponent<Text>();
        if (t != null)
        {
            // With Default set, the current text is passed as the second argument; otherwise an
            // empty string is passed.
            t.text = GameUtil.GetString(StrID, Default ? t.text : string.Empty);
        }
    }

    // SetupAll
    static public void SetupAll()
    {
        foreach (UIString ui in List)
        {
            ui.UpdateUI();
        }
    }
}
