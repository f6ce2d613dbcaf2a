/*
 * Holds the UI root, a fixed set of named panel descriptors and a popup queue that shows one popup
 * at a time, advancing once per frame in Update. UIPanel loads the prefab "UI/" plus its Name from
 * Resources under UIManager.Instance.UI when shown. On hide it either deactivates or destroys that
 * object. Each UIPanel registers itself in a static list on construction, and CloseAll walks that
 * list. UIPopup is the base class for queued popups: its Show and Hide do nothing and its IsShow
 * returns false. Panels can only be created after this manager's Awake has set Instance.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIManager : MonoBehaviour
{
    // _Instance
    static private UIManager _Instance;
    // Instance
    static public UIManager Instance
    {
        // Null until Awake runs.
        get { return _Instance; }
    }

    // UI
    public GameObject UI;

    // UI Popup
    List<UIPopup> Popups = new List<UIPopup>();
    /// <summary>
    /// The head of Popups while it is being shown; it stays in the list until it stops showing.
    /// </summary>
    UIPopup CurrentPopup;

    // All UI list
    public readonly UIPanel Wait = new UIPanel() { Name = "Wait" };
    /// <summary>
    /// Panels marked DoNotCloseAll are skipped by UIPanel.CloseAll.
    /// </summary>
    public readonly UIPanel Debug = new UIPanel() { Name = "Debug", DoNotCloseAll = true };
    public readonly UIPanel SystemInfo = new UIPanel() { Name = "SystemInfo" };
    public readonly UIPanel Operator = new UIPanel() { Name = "Operator", DoNotCloseAll = true };
    public readonly UIPanel GameCamera = new UIPanel() { Name = "GameCamera", DoNotCloseAll = true };
    public readonly UIPanel Start = new UIPanel() { Name = "Start" };
    public readonly UIPanel Ads = new UIPanel() { Name = "Ads" };
    public readonly UIPanel Loading = new UIPanel() { Name = "Loading" };
    public readonly UIPanel MessageBox = new UIPanel() { Name = "MessageBox" };
    public readonly UIPanel Title = new UIPanel() { Name = "Title" };
    /// <summary>
    /// Each initializer's UIPanel constructor adds the panel to UIPanel's static list, in
    /// declaration order.
    /// </summary>
    public readonly UIPanel Lobby = new UIPanel() { Name = "Lobby" }; 
    public readonly UIPanel Vehicles = new UIPanel() { Name = "Vehicles" }; 
    /// <summary>
    /// HideToDeactive panels keep their object on hide and only deactivate it, so their state
    /// survives until the next Show.
    /// </summary>
    public readonly UIPanel Achieve = new UIPanel() { Name = "Achieve", HideToDeactive = true }; 
    public readonly UIPanel Setting = new UIPanel() { Name = "Setting", HideToDeactive = true }; 
    public readonly UIPanel Stage = new UIPanel() { Name = "Stage" }; 
    public readonly UIPanel StageEnd = new UIPanel() { Name = "StageEnd" }; 

    // Awake
    void Awake()
    {
        // Panel creation reads Instance.UI, so no panel can be created before this runs.
        _Instance = this;
    }

    // Update
    void Update()
    {
        UpdatePopups();
    }

    // ShowPopup
    public void ShowPopup(UIPopup p)
    {
        if (p == null)
        {
            return;
        }
        // Only queued here. UpdatePopups shows it on a later frame once no other popup is showing,
        // and adding the same popup twice queues it twice.
        Popups.Add(p);
    }

    // RemovePopup
    public void RemovePopup(UIPopup p)
    {
        if (p == null)
        {
            return;
        }
        // Clearing CurrentPopup lets the next queued popup show on the next Update, instead of
        // waiting behind the removed one.
        if (p == CurrentPopup)
        {
            CurrentPopup = null;
        }
        Popups.Remove(p);
    }

    // HavShowPopup
    public bool HavShowPopup()
    {
        if (CurrentPopup == null)
        {
            return false;
        }
        return CurrentPopup.IsShow();
    }

    // HidePopup
    public void HidePopup()
    {
        if (CurrentPopup == null)
        {
            return;
        }
        // Hide only asks the popup to close; UpdatePopups drops it from the queue once its IsShow
        // turns false.
        CurrentPopup.Hide();
    }
    
    // UpdatePopups
    void UpdatePopups()
    {
        // While the current popup is visible, the queue waits.
        if (HavShowPopup())
        {
            return;
        }
        // Remove Last
        if (CurrentPopup != null)
        {
            // Example with queue [A, B]: one frame shows A, frames wait while A shows, then the
            // first frame after A hides removes A and shows B in the same Update.
            Popups.Remove(CurrentPopup);
            CurrentPopup = null;
        }
        // Check
        if (Popups.Count > 0)
        {
            // The oldest queued popup goes first. A popup whose IsShow stays false, like the base
            // class, is removed on the very next frame.
            CurrentPopup = Popups[0];
            CurrentPopup.Show();
        }
    }
}

public class UIPanel
{
    // Name
    public string    Name;
    // HideToDeactive
    public bool      HideToDeactive;
    // DoNotCloseAll
    public bool      DoNotCloseAll;
    // Shown
    bool             Shown;
    // Obj
    GameObject       Obj;

    // UIPanel
    public UIPanel()
    {
        // Nothing removes entries, so CloseAll reaches every panel ever constructed.
        Panels.Add(this);
    }

    // Create
    public void Create()
    {
        // Destroying first makes a repeated Create replace the old instance.
        Destroy();
        GameObject parent = UIManager.Instance.UI;
        if (parent == null)
        {
            return;
        }
        // If the prefab is missing, Obj stays null while Shown may already be true.
        GameObject prefab = Resources.Load("UI/" + Name) as GameObject;
        if (prefab == null)
        {
            return;
        }
        Obj = GameObject.Instantiate(prefab);
        if (Obj == null)
        {
            return;
        }
        Obj.name = prefab.name;
        // false keeps the prefab's local layout values instead of preserving its world position.
        Obj.transform.SetParent(parent.transform, false);
    }

    // Destroy
    public void Destroy()
    {
        GameObject.Destroy(Obj);
        // Obj is cleared at once, so IsShow and GetComponent treat the panel as gone in the same
        // frame.
        Obj = null;
    }

    // Preload
    public void Preload()
    {
        if (Obj != null)
        {
            return;
        }
        // Only loads the prefab through Resources and discards the result; nothing is
        // instantiated.
        Resources.Load("UI/" + Name);
    }

    // IsShow
    public bool IsShow()
    {
        // All three must hold, so a panel object deactivated by other code reports as not shown.
        return Shown && Obj != null && Obj.activeSelf;
    }

    // Show
    public void Show(bool show)
    {
        // Shown is recorded before the object changes, so it keeps the requested state even when
        // Create fails.
        Shown = show;
        if (show)
        {
            if (Obj != null)
            {
                // Reactivates the existing object and keeps its state.
                Obj.SetActive(true);
            }
            else
            {
                Create();
            }
        }
        else
        {
            if (HideToDeactive)
            {
                if (Obj != null)
                {
                    Obj.SetActive(false);
                }
            }
            else
            {
                // The object is destroyed, and the next Show recreates it from the prefab with
                // fresh component state.
                Destroy();
            }
        }
    }

    // ShowToggle
    public void ShowToggle()
    {
        // Uses IsShow rather than Shown, so a panel whose Create failed toggles toward showing
        // again.
        Show(!IsShow());
    }

    static List<UIPanel> Panels = new List<UIPanel>();

    // CloseAll
    static public void CloseAll()
    {
        foreach (UIPanel p in Panels)
        {
            if (p.DoNotCloseAll)
            {
                continue;
            }
            // For a panel with no object, this only records Shown as false.
            p.Show(false);
        }
    }

    // GetComponent
    public T GetComponent<T>() where T : Component
    {
        // Null while the panel has no object.
        if (Obj == null)
        {
            return null;
        }
        return Obj.GetComponent<T>();
    }

    // GetComponent
    public T GetComponent<T>(string path) where T : Component
    {
        if (Obj == null)
        {
            return null;
        }
        return Util.ObjectFunc.GetComponentInGameObject<T>(Obj, path);
    }

    // GetGameObject
    public GameObject GetGameObject()
    {
        return Obj;
    }

    // GetGameObject
    public GameObject GetGameObject(string path)
    {
        if (Obj == null)
        {
            return null;
        }
        return Util.ObjectFunc.GetGameObjectInGameObject(Obj, path);
    }
}

public class UIPopup
{
    public virtual void Show()
    {

    }

    public virtual void Hide()
    {

    }

    public virtual bool IsShow()
    {
        return false;
    }
}
