/*
 * Drives a vehicle selection and purchase screen. Start finds child objects by path and reads the
 * coin total and the chosen vehicle from Client.Instance.UserInfo. It then spawns a separate
 * display stand from a prefab, shows the chosen model, fills the list with one entry per vehicle
 * table row and scrolls to the chosen entry. SelectVehicleID is the state that every refresh
 * reads: OnSelectItem changes it and redraws, while OnBuy and OnReward hand purchases and rewarded
 * ads to Client. CreateVehiclePivot must run before UpdateVehicle, because ShowVehicle places the
 * model under the stand that it creates, and OnDisable destroys that stand along with the model
 * beneath it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Util;

public class UIVehicles : MonoBehaviour
{
    /// <summary>
    /// Every mesh of a locked vehicle is drawn with this material instead of its own.
    /// </summary>
    public Material HideMaterial;

    UIAniValue Coin = null;

    GameObject ListViewport = null;
    GameObject ListContent = null;
    /// <summary>
    /// A hidden template that UpdateListItems clones once for each table row.
    /// </summary>
    GameObject ListItem = null;

    GameObject VehicleBase = null;
    GameObject VehiclePivot = null;

    UtilRotate VehiclePivotRotate = null;

    /// <summary>
    /// The model currently on display; ShowVehicle destroys it before spawning the next one.
    /// </summary>
    GameObject Vehicle = null;

    GameObject Buy = null;
    GameObject BuyIconCoin = null;
    GameObject BuyIconCM = null;
    Text BuyValue = null;
    /// <summary>
    /// The vehicle table ID being viewed. It can name a locked vehicle, which is previewed here but
    /// not sent to Client as the selection.
    /// </summary>
    int SelectVehicleID = 0;

    /// <summary>
    /// The stand instantiated from Lobby/Base at the scene root; it holds the rotator and the pivot
    /// that the model sits on.
    /// </summary>
    GameObject VehicleBasePivot = null;
    public Color ItemLockColor;

    // Use this for initialization
    void Start()
    {
        Coin = ObjectFunc.GetComponentInGameObject<UIAniValue>(gameObject, "Box/Coin/Value");
        if (Coin != null)
        {
            Coin.SetValue(Client.Instance.UserInfo.Coin);
        }

        ListViewport = ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/List/Viewport");
        ListContent = ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/List/Viewport/Content");
        ListItem = ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/List/Item");
        if (ListItem != null)
        {
            ListItem.SetActive(false);
        }

        VehicleBase = ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Vehicle/Base");

        Buy = ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Menu/Buy");
        BuyIconCoin = ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Menu/Buy/Box/Icon/Coin");
        BuyIconCM = ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Menu/Buy/Box/Icon/CM");
        BuyValue = ObjectFunc.GetComponentInGameObject<Text>(gameObject, "Box/Menu/Buy/Box/Value");

        SelectVehicleID = Client.Instance.UserInfo.SelectVehicleID;

        // CreateVehiclePivot goes first because UpdateVehicle leads to ShowVehicle, which needs
        // VehiclePivot. ScrollVehicle uses the table order and the template's height rather than
        // the built entries.
        CreateVehiclePivot();
        UpdateUI();
        UpdateVehicle();
        UpdateListItems();
        ScrollVehicle();
    }

    void OnEnable()
    {
        GameCamera.Instance.Camera.transform.position = new Vector3(0, 0, 0);
    }

    void OnDisable()
    {
        // Destroying the stand also removes the displayed model, which is parented beneath it.
        Destroy(VehicleBasePivot);
    }

    /// <summary>
    /// A static entry point that refreshes the instance attached to UIManager.Instance.Vehicles,
    /// and does nothing if that object has no UIVehicles. It updates the list markers without
    /// rebuilding the list.
    /// </summary>
    static public void UpdateInfos()
    {
        UIVehicles ui = UIManager.Instance.Vehicles.GetComponent<UIVehicles>();
        if (ui == null)
        {
            return;
        }

        ui.UpdateUI();
        ui.UpdateVehicle();
        ui.UpdateListItemInfos();
    }

    void UpdateUI()
    {
        if (Coin != null)
        {
            Coin.SetValueAni(Client.Instance.UserInfo.Coin);
        }
    }

    void UpdateVehicle()
    {
        TableVehicle.Data data = Tables.Instance.TableVehicle.Get(SelectVehicleID);
        if (data == null)
        {
            return;
        }

        // A vehicle counts as owned when its ID appears in UserInfo.Vehicles, and only then is the
        // buy button hidden.
        bool unlock = Client.Instance.UserInfo.Vehicles.Exists(i => i == SelectVehicleID);

        if (Buy != null)
        {
            Buy.SetActive(!unlock);
        }

        if (BuyIconCoin != null)
        {
            BuyIconCoin.SetActive(data.BuyType == 1);
        }

        if (BuyIconCM != null)
        {
            BuyIconCM.SetActive(data.BuyType == 2);
        }

        if (BuyValue != null)
        {
            if (data.BuyType == 1) // 코인
            {
                BuyValue.text = data.Price.ToString();
            }
            else if (data.BuyType == 2) // 카운팅 미션
            {
                // For type 2 the vehicle's count record is shown when one exists, and Price
                // otherwise. Any other BuyType leaves both icons hidden and the text as it was.
                CMCount cmCount = Client.Instance.UserInfo.CMCounts.Find(i => i.VehicleID == SelectVehicleID);
                if (cmCount != null)
                {
                    BuyValue.text = cmCount.Count.ToString();
                }
                else
                {
                    BuyValue.text = data.Price.ToString();
                }
            }
            
        }

        ShowVehicle();
    }

    void CreateVehiclePivot()
    {
        // If the prefab is missing, the stand fields stay null and ShowVehicle returns without
        // showing anything.
        GameObject objBase = Resources.Load("Lobby/Base") as GameObject;
        if (objBase == null)
        {
            return;
        }
        VehicleBasePivot = Instantiate(objBase);

        // The stand is instantiated without a parent, so its localScale equals its world scale.
        // Copying VehicleBase's lossyScale makes the stand match it in size, and the stand is
        // placed 3.5 units along world forward from it.
        VehicleBasePivot.transform.position = VehicleBase.transform.position + Vector3.forward * 3.5f;
        VehicleBasePivot.transform.localScale = VehicleBase.transform.lossyScale;

        VehiclePivotRotate = Util.ObjectFunc.GetComponentInGameObject<UtilRotate>(VehicleBasePivot, "Rot");

        VehiclePivot = Util.ObjectFunc.GetGameObjectInGameObject(VehicleBasePivot, "Rot/Pivot");
    }

    void ShowVehicle()
    {
        if (VehiclePivot == null)
        {
            return;
        }

        if (VehiclePivotRotate == null)
        {
            return;
        }

        // The old model is removed before any check that could return, so a missing table row or
        // model leaves the stand empty.
        Destroy(Vehicle);

        TableVehicle.Data data = Tables.Instance.TableVehicle.Get(SelectVehicleID);
        if (data == null)
        {
            return;
        }

        bool unlock = Client.Instance.UserInfo.Vehicles.Exists(i => i == SelectVehicleID);

        if (VehiclePivotRotate != null)
        {
            // The stand turns only for owned vehicles; a locked vehicle stays still.
            VehiclePivotRotate.enabled = unlock;
        }

        GameObject objVehicle = Resources.Load("Vehicle/" + data.Model) as GameObject;
        if (objVehicle == null)
        {
            return;
        }

        Vehicle = Instantiate(objVehicle);
        // Passing false keeps the prefab's local pose relative to the pivot instead of its world
        // placement.
        Vehicle.transform.SetParent(VehiclePivot.transform, false);

        Vehicle vehicle = Vehicle.GetComponent<Vehicle>();
        if (vehicle != null)
        {
            // The display copy keeps its Vehicle component disabled so that its update logic does
            // not run.
            vehicle.enabled = false;
        }

        if (unlock == true)
        {
            // Deactivating each component's GameObject also hides everything else on that object
            // and its children.
            TrailRenderer[] trails = ObjectFunc.GetComponentsInChildren<TrailRenderer>(Vehicle);
            foreach (TrailRenderer trail in trails)
            {
                trail.gameObject.SetActive(false);
            }

            AudioSource[] audio = ObjectFunc.GetComponentsInChildren<AudioSource>(Vehicle);
            foreach (AudioSource source in audio)
            {
                source.gameObject.SetActive(false);
            }
        }
        else
        {
            // Locked vehicles also get HideMaterial on every mesh and lose their particle objects.
            MeshRenderer[] meshRenderers = ObjectFunc.GetComponentsInChildren<MeshRenderer>(Vehicle);
            foreach (MeshRenderer meshRenderer in meshRenderers)
            {
                meshRenderer.material = HideMaterial;
            }

            ParticleSystem[] particles = ObjectFunc.GetComponentsInChildren<ParticleSystem>(Vehicle);
            foreach (ParticleSystem particle in particles)
            {
                particle.gameObject.SetActive(false);
            }

            TrailRenderer[] trails = ObjectFunc.GetComponentsInChildren<TrailRenderer>(Vehicle);
            foreach (TrailRenderer trail in trails)
            {
                trail.gameObject.SetActive(false);
            }

            AudioSource[] audio = ObjectFunc.GetComponentsInChildren<AudioSource>(Vehicle);
            foreach (AudioSource source in audio)
            {
                source.gameObject.SetActive(false);
            }
        }
        
    }

    void UpdateListItems()
    {
        if (ListContent == null)
        {
            return;
        }

        if (ListItem == null)
        {
            return;
        }

        // Old entries are cleared first so that repeated calls do not stack duplicates.
        ObjectFunc.DeactiveAndDestroyAllChild(ListContent);

        // Entries follow the order of TableVehicle.Values, which ScrollVehicle also walks to find
        // the chosen entry's index.
        foreach (TableVehicle.Data data in Tables.Instance.TableVehicle.Values)
        {
            GameObject obj = Instantiate(ListItem);
            // The template is inactive, so each clone is switched on; parenting with false keeps
            // its local layout.
            obj.SetActive(true);
            obj.transform.SetParent(ListContent.transform, false);

            RawImage image = ObjectFunc.GetComponentInGameObject<RawImage>(obj, "Image");
            if (image != null)
            {
                image.texture = Resources.Load("Icon/Vehicle/" + data.Model) as Texture;
            }

            RawImage imageHide = ObjectFunc.GetComponentInGameObject<RawImage>(obj, "ImageHide");
            if (imageHide != null)
            {
                imageHide.texture = Resources.Load("Icon/VehicleHide/" + data.Model) as Texture;
            }

            // UpdateListItemInfos and OnSelectItem read back the ID attached here.
            UIListItem script = obj.AddComponent<UIListItem>();
            script.ID = data.ID;
        }

        UpdateListItemInfos();
    }

    void UpdateListItemInfos()
    {
        if (ListContent == null)
        {
            return;
        }

        UIListItem[] items = ObjectFunc.GetComponentsInChildren<UIListItem>(ListContent);
        foreach (UIListItem item in items)
        {
            if (item == null)
            {
                continue;
            }

            TableVehicle.Data data = Tables.Instance.TableVehicle.Get(item.ID);
            if (data == null)
            {
                return;
            }

            // Buy and Image show for owned vehicles and ImageHide for locked ones, while Select
            // shows only on the entry matching SelectVehicleID.
            bool unlock = Client.Instance.UserInfo.Vehicles.Exists(i => i == item.ID);
            bool select = data.ID == SelectVehicleID;

            GameObject buyMark = ObjectFunc.GetGameObjectInGameObject(item.gameObject, "Buy");
            if (buyMark != null)
            {
                buyMark.SetActive(unlock);
            }

            GameObject selectMark = ObjectFunc.GetGameObjectInGameObject(item.gameObject, "Select");
            if (selectMark != null)
            {
                selectMark.SetActive(select);
            }

            GameObject imageObj = ObjectFunc.GetGameObjectInGameObject(item.gameObject, "Image");
            if (imageObj != null)
            {
                imageObj.SetActive(unlock);
            }

            GameObject imageHideObj = ObjectFunc.GetGameObjectInGameObject(item.gameObject, "ImageHide");
            if (imageHideObj != null)
            {
                imageHideObj.SetActive(!unlock);
            }
        }
    }

    void ScrollVehicle()
    {
        if (ListContent == null)
        {
            return;
        }

        if (ListItem == null)
        {
            return;
        }

        RectTransform cr = ListContent.transform as RectTransform;

        // i is the chosen vehicle's position in table order. ID 0 leaves it at 0, and an ID
        // missing from the table makes it the row count.
        int i = 0;
        if (SelectVehicleID != 0)
        {
            foreach (TableVehicle.Data data in Tables.Instance.TableVehicle.Values)
            {
                if (data.ID == SelectVehicleID)
                {
                    break;
                }
                ++i;
            }
        }

        RectTransform vp = ListViewport.transform as RectTransform;
        RectTransform it = ListItem.transform as RectTransform;

        // Integer division treats the list as rows of four. Index 9 gives row 2, so with 100-unit
        // items the content moves to y 200.
        float p = (i / 4) * it.sizeDelta.y;
        cr.anchoredPosition = new Vector3(0, p, 0);
    }

    void OnSelectItem(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }

        // obj can be any object inside an entry; the UIListItem found from it supplies the ID.
        UIListItem item = ObjectFunc.GetComponentInParentGameObject<UIListItem>(obj);
        if (item == null)
        {
            return;
        }

        // Clicking the current entry again does nothing.
        if (SelectVehicleID == item.ID)
        {
            return;
        }

        SelectVehicleID = item.ID;

        bool unlock = Client.Instance.UserInfo.Vehicles.Exists(i => i == SelectVehicleID);
        // Only owned vehicles are reported to Client as the selection. A locked vehicle is just
        // previewed here, so the buy panel shows.
        if (unlock == true)
        {
            Client.Instance.SelectVehicle(SelectVehicleID);
        }

        // UpdateInfos also redraws the list markers so that the Select mark moves.
        UpdateVehicle();
        UpdateInfos();
    }

    void OnBuy()
    {
        TableVehicle.Data data = Tables.Instance.TableVehicle.Get(SelectVehicleID);
        if (data == null)
        {
            return;
        }

        if (data.BuyType == 2) // 카운팅 미션
        {
            // The lambda reads SelectVehicleID when the reward arrives, not at the click, so a
            // selection change in between buys the newer vehicle.
            Client.Instance.OnAdRewarded = () =>
            {
                Client.Instance.BuyVehicle(SelectVehicleID);
            };
            

            Client.Instance.ShowRewardAd();
        }
        else // 코인
        {
            // Any BuyType other than 2 buys straight away through Client.
            Client.Instance.BuyVehicle(SelectVehicleID);
        }
    }

    void OnReward()
    {
        // Grants 50 coins through RewardCoin once the ad reports a reward.
        Client.Instance.OnAdRewarded = () =>
        {
            Client.Instance.RewardCoin(50);
        };
        
        Client.Instance.ShowRewardAd();
    }


    void OnBack()
    {
        GamePage.Instance.BackPage();
    }
}
