/*
 * An on-screen log panel. Log writes to the Unity console and passes the line to the UIDebug on
 * UIManager.Instance.Debug. There, AddString clones a template item under the list content and
 * removes the oldest line once there are more than MaxLine. Awake finds the panel, content and
 * template by child paths.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIDebug : MonoBehaviour
{
    // 표시부
    private GameObject Box;

    // 리스트
    private GameObject ListContent;
    private GameObject ListItem;

    // 최대 표시 라인 제한
    public int MaxLine = 50;

    //==========================================
    // 시작 종료
    //==========================================
    private void Awake()
    {
        // These paths must match the prefab's hierarchy; a missing child leaves the field null,
        // and the methods that use it then return early.
        Box = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box");
        ListContent = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/List/View/Content");
        ListItem = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/List/Item");
    }

    //==========================================
    // 버튼
    //==========================================
    private void OnShow()
    {
        if (Box == null)
        {
            return;
        }

        // Each call flips the panel between shown and hidden; a SendMessage by this name reaches
        // it even though it is private.
        Box.SetActive(!Box.activeSelf);
    }

    //==========================================
    // 디버그
    //==========================================
    public static void Log(string str)
    {
        Debug.Log(str);

        var debug = UIManager.Instance.Debug.GetComponent<UIDebug>();
        if ( debug != null)
        {
            debug.AddString(str);
        }
    }

    private void AddString(string str)
    {
        if (ListContent == null)
        {
            return;
        }

        if (ListItem == null)
        {
            return;
        }

        var obj = GameObject.Instantiate(ListItem);
        if (obj == null)
        {
            return;
        }
        // Passing false keeps the clone's local layout values rather than its world position.
        obj.transform.SetParent(ListContent.transform, false);

        var text = obj.GetComponent<Text>();
        if (text == null)
        {
            return;
        }
        text.text = str;

        // 최대 출력 제한
        if(ListContent.transform.childCount > MaxLine)
        {
            // Removed at once, so the next call finds the list at MaxLine again.
            DestroyImmediate(ListContent.transform.GetChild(0).gameObject);
        }
    }
}
