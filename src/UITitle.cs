/*
 * Runs the title screen. Start hides the start button and clears the status text. The static
 * ShowStart and SetText change those on the live Title panel, and do nothing when it has no
 * object. OnStart begins the social login.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITitle : MonoBehaviour
{
    GameObject StartBtn;
    Text Text;

    // Start
    void Start()
    {
        // The lookups happen in Start, so static calls made earlier find null fields and change
        // nothing.
        StartBtn = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Start");
        if (StartBtn != null)
        {
            StartBtn.SetActive(false);
        }

        Text = Util.ObjectFunc.GetComponentInGameObject<Text>(gameObject, "Text");
        if (Text != null)
        {
            Text.text = string.Empty;
        }
    }

    // OnStart
    void OnStart()
    {
        Client.Instance.LoginSocial();
    }

    // ShowStart
    static public void ShowStart(bool show)
    {
        UITitle ui = UIManager.Instance.Title.GetComponent<UITitle>();
        if (ui == null)
        {
            return;
        }
        if (ui.StartBtn != null)
        {
            ui.StartBtn.SetActive(show);
        }
    }

    // SetText
    static public void SetText(string text)
    {
        UITitle ui = UIManager.Instance.Title.GetComponent<UITitle>();
        if (ui == null)
        {
            return;
        }
        if (ui.Text != null)
        {
            ui.Text.text = text;
        }
    }
}
