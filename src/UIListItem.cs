using UnityEngine;
using UnityEngine.UI;

// 리스트뷰 아이템
public class UIListItem : MonoBehaviour
{
    // ID
    public int ID = 0;
    /// <summary>
    /// Optional identifiers and payload for a list entry.
    /// </summary>
    public string StrID = null;

    // 데이터
    public object Obj = null;
}
