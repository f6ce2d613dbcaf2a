/*
 * Gets a table string in Korean for a Korean system and English otherwise, giving def when the id
 * or that text is missing, and toggles the wait screen.
 */
using UnityEngine;

public class GameUtil
{
    // 시스템 언어의 문자열, 없으면 def
    public static string GetString(int id, string def = "")
    {
        TableString.Data data = Tables.Instance.TableString.Get(id);
        if (data == null)
        {
            return def;
        }
        string str = Application.systemLanguage == SystemLanguage.Korean ? data.Korean : data.English;
        return string.IsNullOrEmpty(str) ? def : str;
    }

    // 대기 화면
    public static void ShowWait(bool show)
    {
        UIManager.Instance.Wait.Show(show);
    }
}
