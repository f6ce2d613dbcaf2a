/*
 * Runs the lobby screen. Awake looks up child widgets by path, and Start or the static UpdateInfos
 * fill them from Client.Instance: coins, the sound and no-ads toggles, and the best and last
 * scores. The button handlers pass work to Client or to GamePage page changes. OnEnable and
 * OnDisable pair LobbyVehicleStart with LobbyVehicleEnd, so each activation of the panel gets a
 * matching end call.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILobby : MonoBehaviour
{
    /// <summary>
    /// Animated coin display. Awake seeds it directly, and later refreshes go through SetValueAni.
    /// </summary>
    UIAniValue Coin;
    Text ScoreBest;
    Text ScoreLast;
    GameObject SoundEnable;
    GameObject SoundDisable;
    GameObject NoAdsBtn;

    /// <summary>
    /// Set by OnPlay and never cleared here, so repeated presses while the stage loads call
    /// LoadStage only once.
    /// </summary>
    bool DoPlay;

    // Awake
    void Awake()
    {
        // A lookup returns null when its path is missing, and every later use checks for null
        // before touching the widget.
        Coin = Util.ObjectFunc.GetComponentInGameObject<UIAniValue>(gameObject, "Box/Coin/Value");
        if (Coin != null)
        {
            // Seeds the display with the current coin count before Start's UpdateUICoin calls
            // SetValueAni with the same value.
            Coin.SetValue(Client.Instance.UserInfo.Coin);
        }
        ScoreBest = Util.ObjectFunc.GetComponentInGameObject<Text>(gameObject, "Box/Score/Best");
        ScoreLast = Util.ObjectFunc.GetComponentInGameObject<Text>(gameObject, "Box/Score/Last");
        SoundEnable = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Bottom/Sound/Box/Enable");
        SoundDisable = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Bottom/Sound/Box/Disable");
        NoAdsBtn = Util.ObjectFunc.GetGameObjectInGameObject(gameObject, "Box/Top/NoAds");
    }

    // Start
    void Start()
    {
        UpdateUICoin();
        UpdateUIMenu();
        UpdateUIStage();
    }

    // OnEnable
    void OnEnable()
    {
        Client.Instance.LobbyVehicleStart();
    }

    // OnDisable
    void OnDisable()
    {
        Client.Instance.LobbyVehicleEnd();
    }

    // UpdateInfos
    static public void UpdateInfos()
    {
        // UIPanel.GetComponent returns null when the lobby panel has no object, so calling this
        // while the lobby is closed does nothing.
        UILobby ui = UIManager.Instance.Lobby.GetComponent<UILobby>();
        if (ui == null)
        {
            return;
        }
        ui.UpdateUICoin();
        ui.UpdateUIMenu();
        ui.UpdateUIStage();
    }

    // UpdateUICoin
    void UpdateUICoin()
    {
        if (Coin == null)
        {
            return;
        }
        Coin.SetValueAni(Client.Instance.UserInfo.Coin);
    }

    // UpdateUIMenu
    void UpdateUIMenu()
    {
        // Sound
        if (SoundEnable != null)
        {
            // Config.Sound is read as a 0/1 flag, and each icon shows for exactly one of those
            // values.
            SoundEnable.SetActive(Client.Instance.Config.Sound == 1);
        }
        if (SoundDisable != null)
        {
            SoundDisable.SetActive(Client.Instance.Config.Sound == 0);
        }
        // NoAds
        if (NoAdsBtn != null)
        {
            // The no-ads button stays visible only while UserInfo.NoAds is 0.
            NoAdsBtn.SetActive(Client.Instance.UserInfo.NoAds == 0);
        }
    }

    // UpdateUIStage
    void UpdateUIStage()
    {
        // Both score fields must exist; if either is missing, neither is updated.
        if (ScoreBest == null)
        {
            return;
        }
        if (ScoreLast == null)
        {
            return;
        }
        // Best and Last are cast to int for display, so a fractional score such as 123.9 shows as
        // 123.
        ScoreBest.text = ((int)Client.Instance.UserInfo.Best).ToString();
        ScoreLast.text = ((int)Client.Instance.UserInfo.Last).ToString();
    }


    // OnRank
    void OnRank()
    {
        Client.Instance.ShowLeaderboard();
    }


    // OnVehicle
    void OnVehicle()
    {
        GamePage.Instance.ChangePage(GamePageID.Vehicles);
    }

    // OnPlay
    void OnPlay()
    {
        if (DoPlay)
        {
            return;
        }
        DoPlay = true;
        Client.Instance.LoadStage();
    }

    // OnAchieve
    void OnAchieve()
    {
        GamePage.Instance.ChangePage(GamePageID.Achieve);
    }

    // OnRate
    void OnRate()
    {
        Util.Market.ShowGooglePlay("com.example.racer");
    }

    // OnSound
    void OnSound()
    {
        if (Client.Instance == null) 
        {
            return;
        }
        if (Client.Instance.Config == null) 
        {
            return;
        }
        // Flips 0 to 1 and any other value to 0.
        Client.Instance.Config.Sound = Client.Instance.Config.Sound == 0 ? 1 : 0;
        // The new value is applied and saved before the icons are refreshed from it.
        Client.Instance.UpdateConfig();
        Client.Instance.SaveConfig();
        UpdateUIMenu();
    }

    // OnNoAds
    void OnNoAds()
    {
        if (Client.Instance == null) 
        {
            return;
        }
        // The callback refreshes the menu, so the no-ads button follows NoAds once DoNoAds invokes
        // it.
        Client.Instance.DoNoAds(delegate()
        {
            UpdateUIMenu();
        });
    }

    // OnSetting
    void OnSetting()
    {
        GamePage.Instance.ChangePage(GamePageID.Setting);
    }

    // OnTreasure
    void OnTreasure()
    {
        // Get Time
        if (Client.Instance.ServerTime < new System.DateTime(Client.Instance.UserInfo.ConnectRewardTime))
        {
            // ConnectRewardTime is read as DateTime ticks; until server time reaches that moment,
            // the chest does nothing.
            return;
        }
        // Update Time
        Client.Instance.ConnectReward(delegate()
        {
            // The int overload of Random.Range excludes its upper bound, so the reward is 50 to 99
            // coins, granted only when ConnectReward calls back.
            Client.Instance.RewardCoin(Random.Range(50, 100));
        });
    }
}
