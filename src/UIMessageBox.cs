/*
 * Runs message boxes through UIManager's popup queue. The static Show builds a MsgBoxPopup holding
 * the type, text and callback, queues it with UIManager and keeps it in a static list. When
 * UIManager reaches it, the popup opens the MessageBox panel and hands itself to that panel's
 * UIMessageBox, whose Start fills the text and shows either OK or Yes/No. An answer runs the
 * callback and then hides the panel. IsShow follows the panel, so hiding it lets UIManager move on
 * to the next box.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UIMessageBox : MonoBehaviour
{

    public enum RetType
    {
        OK,
        Yes,
        No,
    }

    public enum ShowType
    {
        OK,
        YesNo,
    }

    class MsgBoxPopup : UIPopup
    {
        public ShowType Type;
        public string Msg;
        public System.Action<RetType> CallbackFn;

        UIMessageBox UI;

        public override void Show()
        {
            UIManager.Instance.MessageBox.Show(true);
            // Show(true) creates the panel object first, so the component is found here; its Start
            // runs later, after Popup is assigned.
            UI = UIManager.Instance.MessageBox.GetComponent<UIMessageBox>();
            if (UI != null)
            {
                UI.Popup = this;
            }
        }

        public override bool IsShow()
        {
            // Once CallBack hides the panel, this turns false and UIManager drops the popup on its
            // next Update.
            return UIManager.Instance.MessageBox.IsShow();
        }

        public override void Hide()
        {
            // Closing without a button counts as the negative answer: OK for OK boxes, No for
            // Yes/No boxes.
            switch (Type)
            {
                case ShowType.OK:
                    CallBack(RetType.OK);
                    break;
                case ShowType.YesNo:
                    CallBack(RetType.No);
                    break;
            }
        }

        public void CallBack(RetType ret)
        {
            if (CallbackFn != null)
            {
                // The callback runs before the panel is hidden, so a box queued from it lands
                // behind this one in UIManager's queue.
                CallbackFn(ret);
            }
            // MessageBox is not HideToDeactive, so this destroys the panel object.
            UIManager.Instance.MessageBox.Show(false);
        }
    }


    // Show
    static public void Show(ShowType type, string msg)
    {
        Show(type, msg, null);
    }

    // Show
    static public void Show(ShowType type, string msg, System.Action<RetType> callback)
    {
        MsgBoxPopup popup = new MsgBoxPopup()
        {
            Type = type,
            Msg = msg,
            CallbackFn = callback,
        };
        // Show
        UIManager.Instance.ShowPopup(popup);
        // Save
        Popups.Add(popup);
    }

    // CloseAll
    static public void CloseAll()
    {
        // A copy is iterated because the loop removes items from Popups.
        List<MsgBoxPopup> copyPopups = new List<MsgBoxPopup>(Popups);
        foreach (MsgBoxPopup popup in copyPopups)
        {
            // Every recorded box gets Hide, so pending callbacks fire with OK or No, including
            // boxes still waiting in the queue.
            popup.Hide();
            UIManager.Instance.RemovePopup(popup);
            Popups.Remove(popup);
        }
    }

    // Start
    void Start()
    {
        // Start, not Awake, because Popup is assigned only after the panel is instantiated.
        UpdateUI();
    }

    // UpdateUI
    void UpdateUI()
    {
        if (Popup == null)
        {
            return;
        }
        Text t = Util.ObjectFunc.GetComponentInGameObject<Text>(gameObject, "Box/Text");
        if (t != null)
        {
            t.text = Popup.Msg;
        }
        // OK/Yes/No
        GameObject ok  = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/OK");
        if (ok != null)
        {
            // OK appears alone for OK boxes, and the Yes/No pair for YesNo boxes.
            ok.SetActive(ShowType.OK == Popup.Type);
        }
        GameObject yes = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Yes");
        if (yes != null)
        {
            yes.SetActive(ShowType.YesNo == Popup.Type);
        }
        GameObject no  = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/No");
        if (no != null)
        {
            no.SetActive(ShowType.YesNo == Popup.Type);
        }
    }

    // Popup
    MsgBoxPopup Popup;

    // OnOK
    void OnOK()
    {
        if (Popup == null)
        {
            return;
        }
        // UIManager drops the popup from its own queue once the panel stops showing; this line
        // only updates the static list.
        Popup.CallBack(RetType.OK);
        Popups.Remove(Popup);
    }

    // OnYes
    void OnYes()
    {
        if (Popup == null)
        {
            return;
        }
        Popup.CallBack(RetType.Yes);
        Popups.Remove(Popup);
    }

    // OnNo
    void OnNo()
    {
        if (Popup == null)
        {
            return;
        }
        Popup.CallBack(RetType.No);
        Popups.Remove(Popup);
    }


    static List<MsgBoxPopup> Popups = new List<MsgBoxPopup>();
}
