/*
 * Runs the game's whole life cycle from one persistent Unity component. Start loads the data
 * tables, applies saved config, binds Android services and opens the game-server channel, then
 * loads the Title scene. From the title, ads and in-app purchases are set up, then social sign-in,
 * server login and the Lobby scene follow in that order. Lobby and Stage scenes are swapped by
 * coroutines that set State, and Update uses State to decide which per-frame work runs. Most
 * server calls post a packet through the shared Request channel and copy the reply into UserInfo
 * only when ResCode is 0.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GoogleMobileAds.Api;
using JsonFx.Json;

/// <summary>
/// Single scene-level controller. Awake publishes it through Instance, so other code must not use
/// Instance before Awake has run.
/// </summary>
public class Client : MonoBehaviour {
	/// <summary>
	/// Chooses which cross-promotion image URL is downloaded: H reads CrossImageH and V reads
	/// CrossImageV.
	/// </summary>
	public enum CrossImageType {
		H,
		V,
	}
	/// <summary>
	/// One entry of the remote ad list, filled from JSON by JsonReader. The Unity and Google counts
	/// are weights: ShowAd and ShowRewardAd add one rotation slot per unit, so 0 leaves a network
	/// out. For the Google units, any nonzero value also makes SetupGoogleAds create that ad
	/// object. ShowTime is in minutes, because ShowAd multiplies it by 60.
	/// </summary>
	public class AdInfo {
		public int ID;								// ID
		public int ShowCount;						// 이 횟수가 넘어가면 보여준다
		public float ShowTime;						// 이 시간이 넘어가면 보여준다
		public int UnityBanner;						// 배너
		public int UnityVideo;						// 전면
		public int UnityRewardedVideo;				// 보상
		public int GoogleBanner;					// 배너
		public int GoogleInterstitial;				// 전면
		public int GoogleRewardedVideo;				// 보상
		public int CrossShow;						// 크로스노출 AdID
		public int CrossUse;						// 크로스용도
		public string CrossImageH;					// 광고이미지(가로)
		public string CrossImageV;					// 광고이미지(세로)
		public string CrossLink;					// 광고링크
	}

	private static Client _Instance;
	public static Client Instance { get { return _Instance; } }

	/// <summary>
	/// When true, SocialLogin reports success without the platform, and GetSocialUserID returns
	/// TestID instead of the signed-in user's id.
	/// </summary>
	public bool Dev = false;
	[HideInInspector]
	public AsyncOperation Progress;
	[HideInInspector]
	public GameState State = GameState.None;

	// 광고
	public string AdInfoURL = "https://patch.example/Ads/Info.txt";
	public	int MyAdID = 1;								// 내 Ad ID
	public	CrossImageType MyCrossImageType = CrossImageType.H;
	/// <summary>
	/// Stays null until SetupAdsProc downloads and parses the ad list.
	/// </summary>
	private List<AdInfo> AdInfos = null;
	/// <summary>
	/// The entry whose ID equals MyAdID. While it is null, every ShowAd and ShowRewardAd call, and
	/// every Google show call, returns without doing anything.
	/// </summary>
	private AdInfo AdInfoMy = null;

	/// <summary>
	/// Set only after a cross-promotion image has actually downloaded, so it is safe to read
	/// AdCrossImage and AdCrossLink once this is true.
	/// </summary>
	[HideInInspector]
	public bool AdCrossUse = false;					// CrossImage 사용여부
	[HideInInspector]
	public Texture2D AdCrossImage = null;			// CrossImage
	[HideInInspector]
	public string AdCrossLink = string.Empty;		// CrossLink

	/// <summary>
	/// Reward hook that is replaced before each rewarded ad, as OnContinue does. The Unity path
	/// invokes it only when the ad finished. The Google path invokes it from the rewarded-video
	/// OnAdRewarded event.
	/// </summary>
	public Action OnAdRewarded = null;				// 광고보상

	private string UnityAppID = "YOUR_UNITY_GAME_ID";
	private string GoogleAdAppID = "YOUR_ADMOB_APP_ID";
	private string GoogleAdBannerID = "YOUR_ADMOB_BANNER_ID";
	private string GoogleAdInterstitialID = "YOUR_ADMOB_INTERSTITIAL_ID";
	private string GoogleAdRewardedVideoID = "YOUR_ADMOB_REWARDED_VIDEO_ID";

	private BannerView bannerview = null;
	private InterstitialAd interstitialad = null;
	private RewardBasedVideoAd rewardbasedvideoad = null;

	/// <summary>
	/// Next slot in the interstitial rotation list that ShowAd builds. It wraps back to 0 at the
	/// end of the list.
	/// </summary>
	private int ShowAdSelectNum = 0;
	/// <summary>
	/// Next slot in the rewarded rotation list that ShowRewardAd builds, kept apart from
	/// ShowAdSelectNum.
	/// </summary>
	private int ShowRewardAdSelectNum = 0;
	/// <summary>
	/// ShowAdCount and ShowAdTime are the throttle for ShowAd. Both are reset whenever any ad is
	/// actually attempted, including rewarded ads.
	/// </summary>
	private int ShowAdCount = 0;
	private float ShowAdTime;

	// Android
	private AndroidJavaClass UnityPlayer;
	private AndroidJavaObject Activity;
	private AndroidJavaObject ClipboardManager;

	// Android Device
	private AndroidJavaObject TelephonyManager;
	[HideInInspector]
	public string CountryIsoCode = string.Empty;		// 국가

	// Config
	[HideInInspector]
	public Config Config = new Config();
	public AudioMixer AudioMixer = null;

	/// <summary>
	/// Runtime multiplier applied on top of Config.Sound. It does not replace Config.Sound.
	/// </summary>
	private float _SoundVolume = 1;
	private float _SoundPitch = 1;

	/// <summary>
	/// Screen size captured once in InitResolution. GetAutoRes and SetResolution scale from these
	/// values, not from the current Screen size.
	/// </summary>
	private int Width;
	private int Height;

	// GameServer
	public GameServerType GameServerType = GameServerType.None;
	public UserInfo UserInfo = null;

	private RequestDirect Request = null;
	private TableServer.Data ServerData = null;
	/// <summary>
	/// Offset from the device clock to server time, so ServerTime keeps advancing locally between
	/// logins.
	/// </summary>
	private TimeSpan ServerTimeNowSpan;
	/// <summary>
	/// Server-assigned user id from login. Every later packet sends it as UID.
	/// </summary>
	private int UserID = 0;

	// IAP
	private UnityIAP UnityIAP = null;
	private IStoreController StoreController = null;
	private IExtensionProvider StoreExtensionProvider = null;
	public Action<string,string> Purchased;
	public Action<string> PurchaseFailed;

	// Lobby
	private List<GameObject> LobbyObstacles = new List<GameObject>();
	/// <summary>
	/// Lobby showcase state. The vehicle drives forward, and obstacle copies are spawned ahead of
	/// it and destroyed behind it.
	/// </summary>
	private GameObject LobbyVehicle = null;
	private GameObject LobbyObstacle = null;
	/// <summary>
	/// z position where the next lobby obstacle will be placed. It grows by 1000 per spawn and is
	/// reset to 0 by LobbyVehicleEnd.
	/// </summary>
	private float LobbyObstacleMove = 0;
	private bool DoUpdateLobbyVehicle = false;

	// Test
	public string TestID = "TestID";
	public string TestIDEditor = "TestID";

	// Stage
	public GameObject LoadDropItemCoin;
	public GameObject LoadEffectDestroy;
	public GameObject LoadEffectItemCoin;
	/// <summary>
	/// Scene names for LoadStageProc, which picks one at random each time a stage starts.
	/// </summary>
	private string[] StageNames = new string[] {
		"Stage01",
		"Stage02",
		"Stage03",
		"Stage04",
		"Stage05",
		"Stage06",
		"Stage07",
		"Stage08",
	};
	/// <summary>
	/// Sector names passed to GamePlay.Play, also chosen at random.
	/// </summary>
	private string[] SectorNames = new string[] {
		"Stage01",
	};
	/// <summary>
	/// When true, both the scene and the sector are forced to "StageTest".
	/// </summary>
	public bool TestStage = false;

	// 버젼체크
	public int Version;
	/// <summary>
	/// Plain-text list of accepted build numbers that CheckVersionProc compares against Version.
	/// </summary>
	private string VersionURL = "https://patch.example/BattleTank/version.txt";
	private string AndroidMarketURL = "market://details?id=com.example.bt";

	// Mono
	private void Awake() {
		// Set in Awake so the singleton exists before any other object's Start asks for it.
		_Instance = this;
	}

	/// <summary>
	/// Tables are loaded first because StartGameServer reads TableServer. Config comes before
	/// Android setup, and the title scene is loaded last.
	/// </summary>
	private void Start() {
		Screen.sleepTimeout = SleepTimeout.NeverSleep;

		// 기본
		LoadTables();
		StartConfig();
		StartAndroid();

		// 서버시작
		StartGameServer();

		// 타이틀 시작
		LoadTitle();
	}

	/// <summary>
	/// Runs every frame in a fixed order: back key, network pump, then lobby and stage work. The
	/// last two return early unless State matches.
	/// </summary>
	private void Update() {
		UpdateKeys();

		// 서버갱신
		UpdateGameServer();

		// Lobby
		UpdateLobby();

		// Stage
		UpdateStage();
	}

	private void OnApplicationPause(bool pause) {
	}

	private void OnApplicationQuit() {
	}

	// 게임종료
	public void ExitGame() {
		// Ends the app by disposing the process thread handles and then killing the current
		// process. Both the version mismatch box and the Escape-to-quit prompt end up here.
		foreach (ProcessThread thread in Process.GetCurrentProcess().Threads) {
			thread.Dispose();
		}
		Process.GetCurrentProcess().Kill();

		Application.Quit();
	}

	//////////////////////////////////////////////////////////////////////
	// Ad

	// SetupAds
	private Coroutine SetupAds(Action callback) {
		// Returns the Coroutine handle so LoadTitleProc can yield on it and continue only after ad
		// setup has ended, whether it succeeded or not.
		return StartCoroutine(SetupAdsProc(callback));
	}

	private IEnumerator SetupAdsProc(Action callback) {
		// Starts the interstitial time throttle from now, so the first ShowAd still waits ShowTime
		// minutes.
		ShowAdTime = Time.time;

		// 광고정보 로드
		{
			// Downloads the ad list. An empty body, unparsable JSON or a missing MyAdID entry each
			// end the coroutine early, which skips both Google setup and the callback.
			WWW www = new WWW(AdInfoURL);
			yield return www;

			if (string.IsNullOrEmpty(www.text)) {
				yield break;
			}

			AdInfo[] infos = JsonReader.Deserialize<AdInfo[]>(www.text);
			if (infos == null) {
				yield break;
			}

			AdInfos = new List<AdInfo>(infos);
		}

		// Picks this app's own entry. Its fields drive both the throttling and the network
		// weights.
		AdInfoMy = AdInfos.Find((AdInfo i) => { 
			return i.ID.Equals(MyAdID);
		});
		if (AdInfoMy == null) {
			yield break;
		}

		// 크로스 로드
		List<AdInfo> finds = AdInfos.FindAll((AdInfo i) => {
			return !i.CrossUse.Equals(0) && AdInfoMy.CrossUse.Equals(i.CrossUse);
		});
		// Cross-promotion candidates are entries with a nonzero CrossUse equal to this app's
		// CrossUse, which can include this app's own entry. Random.Range on ints excludes the
		// upper bound, so every candidate can be picked.
		if (finds.Count > 0) {
			AdInfo cross = finds[UnityEngine.Random.Range(0, finds.Count)];

			// Only one orientation is downloaded. A failed download leaves AdCrossUse false and
			// the other cross fields untouched.
			string crossimage = MyCrossImageType == CrossImageType.H ? cross.CrossImageH : cross.CrossImageV;
			if (!string.IsNullOrEmpty(crossimage)) {
				WWW www = new WWW(crossimage);
				yield return www;

				if (www.isDone && www.texture != null) {
					AdCrossUse = true;
					AdCrossImage = www.texture;
					AdCrossLink = cross.CrossLink;
				}
			}
		}

		// 광고설정
		SetupGoogleAds();

		// 콜백
		if (callback != null) {
			// Reached only when the ad list loaded and this app's entry was found.
			callback();
		}
	}

	// 유니티
	private void SetupUnityAds() {
	}

	// 구글
	private void SetupGoogleAds() {
		if (AdInfoMy == null) {
			return;
		}

		// Creates only the Google units whose weight in AdInfoMy is nonzero. Each one starts
		// loading right away so it is ready when first shown.
		MobileAds.Initialize(GoogleAdAppID);

		if (AdInfoMy.GoogleBanner != 0) {
			bannerview = new BannerView(GoogleAdBannerID,AdSize.SmartBanner,AdPosition.Bottom);

			bannerview.LoadAd(new AdRequest.Builder().Build());
		}

		if (AdInfoMy.GoogleInterstitial != 0) {
			interstitialad = new InterstitialAd(GoogleAdInterstitialID);

			interstitialad.LoadAd(new AdRequest.Builder().Build());
			// Declared as null first so the lambda can refer to itself. After each close, the used
			// interstitial is destroyed, a fresh one is created, this same handler is attached to
			// it, and it starts loading.
			EventHandler<EventArgs> onadclosed = null;
			onadclosed = (object a,EventArgs b) => {
				interstitialad.Destroy();
				interstitialad = new InterstitialAd(GoogleAdInterstitialID);
				interstitialad.OnAdClosed += onadclosed;

				interstitialad.LoadAd(new AdRequest.Builder().Build());
			};
			interstitialad.OnAdClosed += onadclosed;
		}

		if (AdInfoMy.GoogleRewardedVideo != 0) {
			// The rewarded-video object is a shared instance, so the same object is simply
			// reloaded after each close instead of being recreated.
			rewardbasedvideoad = RewardBasedVideoAd.Instance;

			rewardbasedvideoad.LoadAd(new AdRequest.Builder().Build(), GoogleAdRewardedVideoID);
			rewardbasedvideoad.OnAdClosed += (object a,EventArgs b) => {
				rewardbasedvideoad.LoadAd(new AdRequest.Builder().Build(), GoogleAdRewardedVideoID);
			};
			// Forwards Google's reward event to whatever OnAdRewarded holds at that moment.
			rewardbasedvideoad.OnAdRewarded += (object a,Reward b) => {
				if (OnAdRewarded != null) {
					OnAdRewarded();
				}
			};
		}
	}

	// 일반광고 출력 - 타이밍에 출력됨
	public void ShowAd() {
		if (AdInfoMy == null) {
			return;
		}

		// 광고 출력 속도제한
		ShowAdCount++;
		// Both limits must be met. Example: with ShowCount 3 and ShowTime 2, only the third or
		// later call that also comes at least 120 seconds after the last ad goes on.
		if (ShowAdCount < AdInfoMy.ShowCount || Time.time - ShowAdTime < AdInfoMy.ShowTime * 60) {
			return;
		}

		// The counters reset before the show attempt, so a network that is not ready still uses up
		// this turn.
		ShowAdCount = 0;
		ShowAdTime = Time.time;

		// 광고 출력순서
		List<int> showads = new List<int>();
		// Builds a weighted rotation. Example: UnityVideo 2 and GoogleInterstitial 1 give [0,0,1],
		// so successive shows go Unity, Unity, Google, then repeat.
		for (int i = 0; i < AdInfoMy.UnityVideo; i++) {
			showads.Add(0);
		}
		for (int i = 0; i < AdInfoMy.GoogleInterstitial; i++) {
			showads.Add(1);
		}

		// 광고 출력
		if (showads.Count == 0) {
			return;
		}

		// Reads the slot saved from the previous call, then advances it and wraps it to 0 at the
		// list length.
		int showad = showads[ShowAdSelectNum];

		switch (showad) {
			case 0: ShowUnityAdVideoAds(); break;
			case 1: ShowGoogleInterstitialAd(); break;
		}

		ShowAdSelectNum++;
		if (ShowAdSelectNum >= showads.Count) {
			ShowAdSelectNum = 0;
		}
	}

	// 리워드광고 출력 - 광고보기 선택시 출력됨
	public void ShowRewardAd() {
		if (AdInfoMy == null) {
			return;
		}

		// Resets the interstitial throttle, so a normal ad is not shown right after a rewarded
		// one.
		ShowAdCount = 0;
		ShowAdTime = Time.time;

		// 광고 출력순서
		List<int> showads = new List<int>();
		// Same weighted rotation as ShowAd, but built from the rewarded-video weights.
		for (int i = 0; i < AdInfoMy.UnityRewardedVideo; i++) {
			showads.Add(0);
		}
		for (int i = 0; i < AdInfoMy.GoogleRewardedVideo; i++) {
			showads.Add(1);
		}

		// 광고 출력
		if (showads.Count == 0) {
			return;
		}

		int showad = showads[ShowRewardAdSelectNum];

		switch (showad) {
			// For Unity, the reward is granted only when the result is Finished. Skipped, failed
			// or not-ready results do nothing.
			case 0: ShowUnityAdRewardedVideoAds((ShowResult r) => {
				if (OnAdRewarded != null && r.Equals(ShowResult.Finished)) {
					OnAdRewarded();
				}
			}); break;
			case 1: ShowGoogleRewardBasedVideoAd(); break;
		}

		ShowRewardAdSelectNum++;
		if (ShowRewardAdSelectNum >= showads.Count) {
			ShowRewardAdSelectNum = 0;
		}
	}

	// 유니티 비디오 광고
	public void ShowUnityAdVideoAds() {
		// Skips silently if the "video" placement is not loaded yet. There is no retry or
		// callback.
		if (!Advertisement.IsReady("video")) {
			return;
		}

		Advertisement.Show("video");
	}

	// 유니티 리워드 광고
	private void ShowUnityAdRewardedVideoAds(Action<ShowResult> ret) {
		// Reports Failed at once when the placement is not ready, so the caller's callback always
		// gets a result.
		if (!Advertisement.IsReady("rewardedVideo")) {
			ret(ShowResult.Failed);
			return;
		}
		
		// Unity Ads calls resultCallback when the ad closes, and that passes the outcome back to
		// ShowRewardAd.
		ShowOptions showoptions = new ShowOptions {
			resultCallback = ret
		};
		Advertisement.Show("rewardedVideo", showoptions);
	}

	// 구글 전면 광고
	private void ShowGoogleInterstitialAd() {
		if (AdInfoMy == null) {
			return;
		}
		if (interstitialad == null) {
			return;
		}

		if (interstitialad.IsLoaded()) {
			interstitialad.Show();
		}
	}

	// 구글 리워드 광고
	private void ShowGoogleRewardBasedVideoAd() {
		if (AdInfoMy == null) {
			return;
		}
		if (rewardbasedvideoad == null) {
			return;
		}

		// If the rewarded ad is not loaded, this request only starts a load, and the player has to
		// tap again to see it.
		if (rewardbasedvideoad.IsLoaded()) {
			rewardbasedvideoad.Show();
		}
		else {
			rewardbasedvideoad.LoadAd(new AdRequest.Builder().Build(), GoogleAdRewardedVideoID);
		}
	}

	//////////////////////////////////////////////////////////////////////
	// Android
	private void StartAndroid() {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		// Attaches this thread to the JVM before any Java calls are made, then keeps the current
		// activity that the other Android helpers use.
		AndroidJNI.AttachCurrentThread();
		UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		Activity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");

		StartAndroidInfo();
		StartClipboard();
	}

	private void StartAndroidInfo() {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		// Country code comes from the SIM. It stays empty if the phone service is not available.
		TelephonyManager = Activity.Call<AndroidJavaObject>("getSystemService", "phone");
		if (TelephonyManager == null) {
			return;
		}
		CountryIsoCode = TelephonyManager.Call<string>("getSimCountryIso");
	}

	private void StartClipboard() {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		// The clipboard service is fetched on the Android UI thread, so ClipboardManager stays
		// null until that runnable has run.
		Activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			ClipboardManager = Activity.Call<AndroidJavaObject>("getSystemService", "clipboard");
		}));
	}

	public void GetClipboardText(Action<string> ret) {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		// Does nothing, and never calls ret, if the clipboard is not ready or the platform is not
		// Android. When it does run, ret is called on the Android UI thread.
		if (Activity != null && ClipboardManager != null) {
			Activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
				AndroidJavaObject clipdata = ClipboardManager.Call<AndroidJavaObject> ("getText");

				if (clipdata != null) {
					string text = clipdata.Call<string>("toString");
					ret(text);
				}
				else {
					ret(string.Empty);
				}
			}));
		}
	}

	public void SetClipboardText(string text) {
		if (Application.platform != RuntimePlatform.Android) {
			return;
		}

		// Clipboard writes also go through the UI thread, and are dropped while ClipboardManager
		// is still null.
		if (Activity != null && ClipboardManager != null) {
			Activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
				ClipboardManager.Call("setText", text);
			}));
		}
	}

	//////////////////////////////////////////////////////////////////////
	// Config
	public float SoundVolume {
		get { return _SoundVolume; }
		// Setting this recomputes the mixer volume from Config.Sound times this value.
		set {
			_SoundVolume = value;
			UpdateConfigAudio();
		}
	}
	public float SoundPitch {
		get { return _SoundPitch; }
		set {
			_SoundPitch = value;

			// Pitch goes straight to the mixer's "SoundPitch" parameter with no conversion, so 1
			// means normal pitch.
			if (AudioMixer != null) {
				AudioMixer.SetFloat("SoundPitch", _SoundPitch);
			}
		}
	}

	private void UpdateConfigAudio() {
		if (AudioMixer == null) {
			return;
		}

		// Example: Config.Sound 1 and SoundVolume 0.5 give 0.5, which ConvertVolume turns into
		// about -6 dB.
		AudioMixer.SetFloat("SoundVolume", ConvertVolume(Config.Sound * _SoundVolume));
	}

	/// <summary>
	/// Converts a linear 0–1 gain to decibels as 20·log10(v). Zero or negative input is clamped to
	/// 0.00001, which gives -100 dB instead of negative infinity.
	/// </summary>
	private float ConvertVolume(float v) {
		if (v <= 0) {
			v = 0.00001f;
		}

		return Mathf.Log10(v) * 20;
	}

	public AudioMixerGroup GetOutputAudio(string name) {
		if (AudioMixer == null) {
			return null;
		}
		
		// Returns the first mixer group whose path matches name, or null when there is no mixer or
		// no match.
		AudioMixerGroup[] outputs = AudioMixer.FindMatchingGroups(name);
		if (outputs.Length == 0) {
			return null;
		}

		return outputs[0];
	}

	private void StartConfig() {
		InitConfig();
		LoadConfig();
		UpdateConfig();
	}

	private void InitConfig() {
		InitResolution();
	}

	/// <summary>
	/// Returns the smallest scale from the fixed list that still keeps the captured Height at least
	/// min, or 1 when none does. Example: Height 1080 and min 480 fail at 0.2, 0.25, 0.3 and 0.4
	/// (432), then pass at 0.5 (540), so the result is 0.5. It reads the Height field, so Width and
	/// Height must be set first.
	/// </summary>
	private float GetAutoRes(float min, float w, float h) {
		float autores = 1;
		if (Height * 0.2F >= min) {
			autores = 0.2F;
		}
		else if (Height * 0.25F >= min) {
			autores = 0.25F;
		}
		else if (Height * 0.3F >= min) {
			autores = 0.3F;
		}
		else if (Height * 0.4F >= min) {
			autores = 0.4F;
		}
		else if (Height * 0.5F >= min) {
			autores = 0.5F;
		}
		else if (Height * 0.75F >= min) {
			autores = 0.75F;
		}

		return autores;
	}

	private void InitResolution() {
		Width = Screen.width;			// 화면 가로
		Height = Screen.height;		// 화면 높이

		// 최소화면 해상도
		float autores = GetAutoRes(480, Width, Height);

		// Hands the scale to the game camera with a 480-pixel minimum height.
		UIGameCamera.Show(true, autores);
	}

	/// <summary>
	/// Resizes the screen relative to the size captured at startup and forces full screen.
	/// </summary>
	private void SetResolution(float scale) {
		Screen.SetResolution((int)(Width * scale), (int)(Height * scale), true);
	}

	////////////////////////
	// Load
	public void LoadConfig() {
		// Without a saved file, the defaults from the field initializer stay in place.
		string path = Application.persistentDataPath + "/Config.cfg";
		if (!File.Exists(path)) {
			return;
		}

		StreamReader sr = new StreamReader(path, Encoding.UTF8);
		if (sr == null) {
			return;
		}

		// If parsing fails, the error is logged and the previous Config object is kept. The reader
		// is closed in every case.
		try {
			Config = JsonReader.Deserialize<Config>(sr.ReadToEnd());
		}
		catch (Exception e) {
			Util.Logger.Error(e.ToString());
		}
		finally {
			sr.Close();
		}
	}

	////////////////////////
	// Save
	public void SaveConfig() {
		string path = Application.persistentDataPath + "/Config.cfg";

		// Overwrites the whole file each time, with UTF-8 JSON of the current Config.
		StreamWriter sw = new StreamWriter(path, false, Encoding.UTF8);
		if (sw == null) {
			return;
		}
		sw.Write(JsonWriter.Serialize(Config));
		sw.Close();
	}

	////////////////////////
	// Update
	public void UpdateConfig() {
		if (Config == null) {
			return;
		}

		UpdateConfigAudio();
	}

	///////////////////////////////////////////////////////////////////////
	// GameServer

	public DateTime ServerTime {
		// Example: if the server sends 12:00:10 while the device reads 12:00:00, the offset
		// becomes 10 s and every later read adds 10 s to the device clock.
		get { return DateTime.Now + ServerTimeNowSpan; }
		set { ServerTimeNowSpan = value - DateTime.Now; }
	}

	private void StartGameServer() {
		Request = new RequestDirect();

		// Maps the server type to a TableServer key: None gives 0, Test gives 1 and Main gives 2.
		int network = 0;
		switch (GameServerType) {
			case GameServerType.Test: network = 1; break;
			case GameServerType.Main: network = 2; break;
		}
		ServerData = Tables.Instance.TableServer.Get(network);
	}

	private void UpdateGameServer() {
		Request.Update();
	}

	private void LoginServer(Action<Packet.Login.Res> ret) {
		Packet.Login.Req req = new Packet.Login.Req {
			ID = GetSocialUserID()
		};

		// The callback is given the reply even when it fails. User state is only updated when
		// ResCode is 0.
		Request.Request<Packet.Login.Req, Packet.Login.Res>(ServerData.Address, ServerData.Port, req, (Packet.Login.Res res) => {
			if (res.ResCode != 0) {
				if (ret != null) {
					ret(res);
				}
				return;
			}

			UserID = res.UID;
			UserInfo = res.UserInfo;
			// Server time arrives as a tick count and is stored as an offset through the
			// ServerTime setter.
			ServerTime = new DateTime(res.ServerTime);

			if (ret != null) {
				ret(res);
			}
		});
	}

	// 스테이지클리어
	private void ClearStage(float score,int coin) {
		Packet.ClearStage.Req req = new Packet.ClearStage.Req {
			UID = UserID,
			Score = score,
			Coin = coin
		};

		// On success, coin, best and last scores are taken from the server and the lobby UI is
		// refreshed.
		Request.Request<Packet.ClearStage.Req, Packet.ClearStage.Res>(ServerData.Address, ServerData.Port, req, (Packet.ClearStage.Res res) => {
			if (res.ResCode != 0) {
				return;
			}

			UserInfo.Coin = res.Coin;
			UserInfo.Best = res.Best;
			UserInfo.Last = res.Last;

			UILobby.UpdateInfos();
		});
	}

	// 차량선택
	public void SelectVehicle(int vid) {
		// The choice is applied locally before the request, and the server reply is not checked.
		UserInfo.SelectVehicleID = vid;

		Packet.SelectVehicle.Req req = new Packet.SelectVehicle.Req {
			UID = UserID,
			VehicleID = vid
		};

		Request.Request<Packet.SelectVehicle.Req, Packet.SelectVehicle.Res>(ServerData.Address, ServerData.Port, req, (Packet.SelectVehicle.Res res) => {
		});
	}

	// 차량구입
	public void BuyVehicle(int vid) {
		Packet.BuyVehicle.Req req = new Packet.BuyVehicle.Req {
			UID = UserID,
			VehicleID = vid
		};

		// The wait overlay is hidden as soon as any reply arrives, whether or not the purchase
		// succeeded.
		GameUtil.ShowWait(true);
		Request.Request<Packet.BuyVehicle.Req, Packet.BuyVehicle.Res>(ServerData.Address, ServerData.Port, req, (Packet.BuyVehicle.Res res) => {
			GameUtil.ShowWait(false);

			if (res.ResCode != 0) {
				return;
			}

			UserInfo.Coin = res.Coin;
			UserInfo.Vehicles = res.Vehicles;
			UserInfo.SelectVehicleID = res.SelectVehicleID;
			UserInfo.CMCounts = res.CMCounts;

			UIVehicles.UpdateInfos();
		});
	}

	// 리워드
	public void RewardCoin(int coin) {
		Packet.RewardCoin.Req req = new Packet.RewardCoin.Req {
			UID = UserID,
			Coin = coin
		};

		// The coin total is taken from the server reply, not added locally, so both the lobby and
		// vehicle screens show the server's value.
		Request.Request<Packet.RewardCoin.Req,Packet.RewardCoin.Res>(ServerData.Address, ServerData.Port, req, (Packet.RewardCoin.Res res) => {
			if (res.ResCode != 0) {
				return;
			}

			UserInfo.Coin = res.Coin;

			UILobby.UpdateInfos();
			UIVehicles.UpdateInfos();
		});
	}

	// 리워드_연속접속
	public void ConnectReward(Action ret) {
		Packet.ConnectReward.Req req = new Packet.ConnectReward.Req {
			UID = UserID
		};

		Request.Request<Packet.ConnectReward.Req,Packet.ConnectReward.Res>(ServerData.Address, ServerData.Port, req, (Packet.ConnectReward.Res res)=> {
			if (res.ResCode != 0) {
				return;
			}
			UserInfo.ConnectRewardTime = res.ConnectRewardTime;

			// ret runs only on success and is not null-checked, so callers must pass a delegate.
			ret();
		});
	}

	// 노광고
	public void NoAds(Action ret) {
		Packet.NoAds.Req req = new Packet.NoAds.Req {
			UID = UserID
		};

		Request.Request<Packet.NoAds.Req,Packet.NoAds.Res>(ServerData.Address, ServerData.Port, req, (Packet.NoAds.Res res) => {
			if (res.ResCode != 0) {
				return;
			}

			ret();
		});
	}

	// 운영자툴
	public void OperatorFunc(string op,Action<string> ret) {
		// Without a callback there is nothing to show, so no request is sent.
		if (ret == null) {
			return;
		}

		Packet.OperatorFunc.Req req = new Packet.OperatorFunc.Req {
			UID = UserID,
			Op = op
		};

		Request.Request<Packet.OperatorFunc.Req,Packet.OperatorFunc.Res>(ServerData.Address, ServerData.Port, req, (Packet.OperatorFunc.Res res) => {
			if (res.ResCode != 0) {
				return;
			}

			// Reached only when ResCode is 0, so the text is that Result name, a newline, and the
			// server's message.
			ret(((Result)res.ResCode).ToString() + "\n" + res.Msg);
		});
	}

	////////////////////////////////////////////////////////////////////////////////
	// IAP
	public void SetupIAP() {
		UnityIAP = new UnityIAP();
		UnityIAP.Initialized = OnInitialized;
		UnityIAP.InitializeFailed = OnInitializeFailed;
		UnityIAP.Purchase = ProcessPurchase;
		UnityIAP.PurchaseFailed = OnPurchaseFailed;

		// Registers one consumable product under the id "noads" for both stores. Initialize then
		// reports back through OnInitialized or OnInitializeFailed.
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		if (builder == null) {
			return;
		}

		// The same store-specific id is used for both the Apple and Google stores.
		builder.AddProduct("noads",ProductType.Consumable,new IDs() {
			{ "noads", "AppleAppStore" },
			{ "noads", "GooglePlay" }
		});

		UnityPurchasing.Initialize(UnityIAP,builder);
	}

	// 구매
	public void BuyProduct(string id) {
		if (string.IsNullOrEmpty(id)) {
			return;
		}
		if (StoreController == null) {
			return;
		}

		Product product = StoreController.products.WithID(id);
		if (product == null) {
			return;
		}
		if (!product.availableToPurchase) {
			return;
		}

		try {
			// Any exception from starting the purchase is swallowed. The outcome arrives later
			// through ProcessPurchase or OnPurchaseFailed.
			StoreController.InitiatePurchase(product);
		}
		catch {
		}
	}

	// 리스토
	public void RestorePurchases() {
		if (StoreExtensionProvider == null) {
			return;
		}

		// Restore is only attempted on Apple platforms. On other platforms the call does nothing.
		if (Application.platform.Equals(RuntimePlatform.IPhonePlayer) ||
			Application.platform.Equals(RuntimePlatform.OSXPlayer)) {
			IAppleExtensions apple = StoreExtensionProvider.GetExtension<IAppleExtensions>();
			if (apple != null) {
				apple.RestoreTransactions((bool result) => {
				});
			}
		}
	}

	// 가격정보
	public string GetProductPrice(string id) {
		if (StoreController == null) {
			return string.Empty;
		}

		// Scans all products for the id and returns its localized price string. It returns empty
		// before IAP initialization or when the id is not found.
		foreach (Product product in StoreController.products.all) {
			if (product == null) {
				continue;
			}
			if (product.definition == null) {
				continue;
			}
			if (product.definition.id != id) {
				continue;
			}
			if (product.metadata == null) {
				continue;
			}

			return product.metadata.localizedPriceString;
		}

		return string.Empty;
	}

	private void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
		StoreController = controller;
		StoreExtensionProvider = extensions;
	}

	private void OnInitializeFailed(InitializationFailureReason error) {
	}

	/// <summary>
	/// Always returns Complete, so the store treats the purchase as finished once Purchased has
	/// been invoked.
	/// </summary>
	private PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
		if (args == null) {
			return PurchaseProcessingResult.Complete;
		}

		if (Purchased != null) {
			Purchased(args.purchasedProduct.definition.id,args.purchasedProduct.receipt);
		}
		return PurchaseProcessingResult.Complete;
	}

	private void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
		if (product == null) {
			return;
		}

		if (PurchaseFailed != null) {
			PurchaseFailed(product.definition.id);
		}
	}

	//////////////////////////////////////////////////////////////////////
	// Keys
	private void UpdateKeys() {
		// Escape is handled in priority order: it is ignored while the wait or loading overlay is
		// up, it closes the top popup, it asks to quit from the lobby, it is ignored in a stage,
		// and otherwise it goes back a page.
		if (Input.GetKeyDown(KeyCode.Escape)) {
			if (UIManager.Instance.Wait.IsShow()) {
			}
			else if (UIManager.Instance.Loading.IsShow()) {
			}
			else if (UIManager.Instance.HavShowPopup()) {
				UISound.Play(UISoundType.Click);
				UIManager.Instance.HidePopup();
			}
			else if (GamePage.Instance.CurPage == GamePageID.Lobby) {
				UISound.Play(UISoundType.Click);

				UIMessageBox.Show(UIMessageBox.ShowType.YesNo,GameUtil.GetString(101, "Quit"),(UIMessageBox.RetType res) => {
					if (res != UIMessageBox.RetType.Yes) {
						return;
					}

					ExitGame();
				});
			}
			else if (GamePage.Instance.CurPage == GamePageID.Stage) {
				// 게임중에는 처리하지 않음
			}
			else {
				if (GamePage.Instance.HavBackPage()) {
					UISound.Play(UISoundType.Click);
					GamePage.Instance.BackPage();
				}
			}
		}
	}

	///////////////////////////////////////////////////////////////////////
	// Lobby
	public void LoadLobby(bool showloading) {
		// Guards against reloading the lobby while already in it. The state only changes once
		// StartLobby runs after the scene has loaded.
		if (State == GameState.Lobby) {
			return;
		}

		StartCoroutine(LoadLobbyProc(showloading));
	}

	private IEnumerator LoadLobbyProc(bool showloading) {
		if (showloading) {
			UILoading.PlayShow();
		}
		// The one-second waits before and after the scene change give the loading overlay time to
		// appear and settle.
		yield return new WaitForSeconds(1);

		// Restores the camera effect and sound pitch that a stage may have changed, before the
		// lobby scene loads.
		EndStage();					// 스타지가 종료되면

		// Unused assets are released before the next scene loads, which keeps the previous scene's
		// memory from overlapping with it.
		yield return Resources.UnloadUnusedAssets();
		yield return SceneManager.LoadSceneAsync("Lobby");

		StartLobby();
		yield return new WaitForSeconds(1);

		if (showloading) {
			UILoading.PlayEnd();
		}
	}

	private void StartLobby() {
		// Lobby state is set here, so UpdateLobby starts working from the next frame.
		State = GameState.Lobby;

		GamePage.Instance.Clear();
		GamePage.Instance.ChangePage(GamePageID.Lobby);

		GameCamera gamecamera = GameCamera.Instance;
		// This offset matches the one UpdateLobbyVehicle uses to follow the vehicle.
		gamecamera.transform.position = new Vector3(5,8,3);
		gamecamera.transform.rotation = Quaternion.identity;
		
		// 장애물로드
		LobbyObstacle = Resources.Load("Obstacle/Lobby") as GameObject;
	}

	private void EndLobby() {
	}

	private void UpdateLobby() {
		// 로비상태가 아니면 처리하지 않음
		if (State != GameState.Lobby) {
			return;
		}

		// Does nothing until LobbyVehicleStart has run.
		UpdateLobbyVehicle();
	}

	// 로비 차량시작
	public void LobbyVehicleStart() {
		// Stops without spawning if the vehicle row, the aim prefab or the model prefab is
		// missing.
		TableVehicle.Data VehicleData = Tables.Instance.TableVehicle.Get(UserInfo.SelectVehicleID);
		if (VehicleData == null) {
			return;
		}

		GameObject VehicleAimObj = Resources.Load("Lobby/VehicleAim") as GameObject;
		if (VehicleAimObj == null) {
			return;
		}

		GameObject VehicleObj = Resources.Load("Vehicle/" + VehicleData.Model) as GameObject;
		if (VehicleObj == null) {
			return;
		}

		// The model is placed under the aim prefab's child named "Vehicle". Its Vehicle component
		// is turned off, so it is only for show and takes no gameplay input.
		LobbyVehicle = Instantiate(VehicleAimObj);
		LobbyVehicle.transform.position = Vector3.zero;

		GameObject Vehicle = Util.ObjectFunc.GetGameObjectInGameObject(LobbyVehicle,"Vehicle");
		GameObject VehicleModel = Instantiate(VehicleObj);
		VehicleModel.transform.SetParent(Vehicle.transform,false);

		Vehicle vehicle = VehicleModel.GetComponent<Vehicle>();
		if (vehicle != null) {
			vehicle.enabled = false;
		}

		// Enables the per-frame drive. LobbyVehicleEnd clears it and removes everything spawned.
		DoUpdateLobbyVehicle = true;
	}

	// 로비 차량종료
	public void LobbyVehicleEnd() {
		// Destroys the showcase vehicle and all live obstacles, and resets the spawn position so
		// the next start begins at z 0 again.
		Destroy(LobbyVehicle);
		foreach (GameObject obstacle in LobbyObstacles) {
			Destroy(obstacle);
		}
		LobbyObstacles.Clear();
		LobbyObstacleMove = 0;

		DoUpdateLobbyVehicle = false;
	}

	private void UpdateLobbyVehicle() {
		if (!DoUpdateLobbyVehicle) {
			return;
		}
		if (LobbyVehicle == null) {
			return;
		}
		if (LobbyObstacle == null) {
			return;
		}

		// Moves the vehicle 300 units per second along z and keeps the camera at a fixed offset
		// behind it.
		LobbyVehicle.transform.position = LobbyVehicle.transform.position + Vector3.forward * Time.deltaTime * 300;
		// Spawns obstacles until the next spawn point is at least 3000 ahead. Example: starting at
		// z 0 it places copies at 0, 1000 and 2000, then stops when the next point reaches 3000.
		while (LobbyVehicle.transform.position.z > (LobbyObstacleMove - 3000)) {
			GameObject Obstacle = Instantiate(LobbyObstacle);
			Obstacle.transform.position = new Vector3(0,0,LobbyObstacleMove);
			LobbyObstacleMove += 1000;
			LobbyObstacles.Add(Obstacle);
		}

		// Removes copies that lie more than 5000 behind the next spawn point, which is about 2000
		// behind the vehicle.
		List<GameObject> removes = LobbyObstacles.FindAll((GameObject i) => {
			return i.transform.position.z < (LobbyObstacleMove - 5000);
		});
		foreach (GameObject remove in removes) {
			Destroy(remove);
			LobbyObstacles.Remove(remove);
		}

		// Camera
		GameCamera.Instance.transform.position = LobbyVehicle.transform.position + new Vector3(5,8,3);
	}

	// 노광고(IAP)
	public void DoNoAds(Action res) {
		// Replaces the Purchased handler, so the next completed purchase of any product runs the
		// NoAds request. The local NoAds flag and res are applied only after the server confirms.
		Purchased = (string id,string receipt) => {
			NoAds(() => {
				UIMessageBox.Show(UIMessageBox.ShowType.OK, GameUtil.GetString(1423 /* 상품을 구입 되었습니다 */));
				UserInfo.NoAds = 1;

				if (res != null) {
					res();
				}
			});
		};

		BuyProduct("noads");
	}

	/////////////////////////////////////////////////
	// Social

	private void SocialLogin(Platform platform,Action<bool> ret) {
		// In Dev mode or the Windows editor, sign-in reports success at once without using any
		// platform service.
		if (Dev || Application.platform.Equals(RuntimePlatform.WindowsEditor)) {
			// 에디터에서는 성공시킴
			if (ret != null) {
				ret(true);
			}
			return;
		}

		switch (platform) {
			case Platform.Google: {
				PlayGamesPlatform.DebugLogEnabled = true;
				PlayGamesPlatform.Activate();
				// Play Games is activated and asked to authenticate, and its result is passed
				// straight to ret.
				PlayGamesPlatform.Instance.Authenticate((ILocalUser)null,delegate (bool res) {
					if (ret != null) {
						ret(res);
					}
				});
				break;
			}
			// Apple and Facebook do nothing, so ret is never called for them.
			case Platform.Apple: {
				break;
			}
			case Platform.FaceBook: {
				break;
			}
		}
	}

	private string GetSocialUserID() {
		// The editor check comes before the Dev check, so the editor always uses TestIDEditor. On
		// a device that is not signed in, this returns an empty id.
		if (Application.platform.Equals(RuntimePlatform.WindowsEditor)) {
			return TestIDEditor;
		}

		if (Dev) {
			return TestID;
		}

		if (!Social.localUser.authenticated) {
			return string.Empty;
		}

		return Social.localUser.id;
	}

	/////////////////////////////////////////////////
	// Achievement
	public void ShowAchievements() {
		// The achievement and leaderboard calls do nothing unless the social user is signed in,
		// and report results are ignored.
		if (!Social.localUser.authenticated) {
			return;
		}

		Social.ShowAchievementsUI();
	}

	public void SetAchievement(string id,double progress) {
		if (!Social.localUser.authenticated) {
			return;
		}

		Social.ReportProgress(id, progress, (bool ret) => {
		});
	}

	/////////////////////////////////////////////////
	// Leaderboard
	public void ShowLeaderboard() {
		if (!Social.localUser.authenticated) {
			return;
		}

		Social.ShowLeaderboardUI();
	}

	public void SetLeaderboard(long score, string board) {
		if (!Social.localUser.authenticated) {
			return;
		}

		Social.ReportScore(score, board, (bool ret) => {
		});
	}

	///////////////////////////////////////////////////////////////////////
	// Stage
	public void LoadStage() {
		// Prevents a second stage load while already in a stage.
		if (State == GameState.Stage) {
			return;
		}

		StartCoroutine(LoadStageProc());
	}

	private IEnumerator LoadStageProc() {
		UILoading.PlayShow();
		yield return new WaitForSeconds(1);

		// EndLobby has no teardown of its own. Lobby objects are left to go away with the scene
		// change.
		EndLobby();					// 로비가 종료되면

		// 스테이지 랜덤선택
		string stage = TestStage == true ? "StageTest" : StageNames[UnityEngine.Random.Range(0,StageNames.Length)];

		// The same unload-then-load order as the lobby, to release the previous scene's assets
		// first.
		yield return Resources.UnloadUnusedAssets();
		yield return SceneManager.LoadSceneAsync(stage);

		StartStage();
		yield return new WaitForSeconds(1);

		UILoading.PlayEnd();
	}

	private void StartStage() {
		State = GameState.Stage;

		GamePage.Instance.Clear();
		// Resets the page stack to the stage page, then starts play on a random sector and warms
		// the pickup and effect prefabs.
		GamePage.Instance.ChangePage(GamePageID.Stage);

		// 섹터 랜덤선택
		string sector = TestStage == true ? "StageTest" : SectorNames[UnityEngine.Random.Range(0,SectorNames.Length)];

		// 게임시작
		GamePlay.Play(sector);

		// 미리로드
		PreLoads();
	}

	private void EndStage() {
		// Resets the camera effect and sets pitch back to 1 through the property, so the mixer is
		// updated too.
		GameCamera.Instance.SetEffectValue(0);

		Instance.SoundPitch = 1;			// Effect 원복
	}

	private void UpdateStage() {
		// 스테이지 상태가 아니면 처리하지 않음
		if (State != GameState.Stage) {
			return;
		}

	}

	// Stage Action
	public void OnHome() {
		// Sends score and coin to the server, returns to the lobby with the loading overlay, and
		// posts the score truncated to an int to the leaderboard.
		ClearStage(GamePlay.Instance.Score,GamePlay.Instance.Coin);
		LoadLobby(true);
		SetLeaderboard((int)GamePlay.Instance.Score,"YOUR_LEADERBOARD_ID");
	}

	public void OnContinue() {
		// Points the reward hook at Continue before showing the ad, so only a rewarded completion
		// resumes play.
		OnAdRewarded = () => {
			GamePlay.Instance.Continue();
		};
		ShowRewardAd();
	}

	private void PreLoads() {
		// 메모리 미리로드
		LoadEffectDestroy = Resources.Load("Effect/Destroy") as GameObject;
		PreloadResources(LoadEffectDestroy);
		LoadDropItemCoin = Resources.Load("DropItem/Coin") as GameObject;
		PreloadResources(LoadDropItemCoin);
		LoadEffectItemCoin = Resources.Load("Effect/ItemCoin") as GameObject;
		PreloadResources(LoadEffectItemCoin);
	}

	private void PreloadResources(GameObject obj) {
		if (obj == null) {
			return;
		}

		// Makes and immediately destroys one copy of the prefab, so its first real spawn during
		// play costs less.
		GameObject.DestroyImmediate(GameObject.Instantiate(obj));
	}

	////////////////////////
	// Table
	private void LoadTables() {
		// All five tables are loaded inside one try block, so an exception in one table skips
		// every table after it.
		Tables.Instance.Clear();

		try {
			LoadTableFromTextAsset<TableServer>(Tables.Instance.TableServer,"TableServer");
			LoadTableFromTextAsset<TableVehicle>(Tables.Instance.TableVehicle,"TableVehicle");
			LoadTableFromTextAsset<TableStore>(Tables.Instance.TableStore,"TableStore");
			LoadTableFromTextAsset<TableAchievement>(Tables.Instance.TableAchievement,"TableAchievement");
			LoadTableFromTextAsset<TableString>(Tables.Instance.TableString,"TableString");
		}
		catch (Exception e) {
			Util.Logger.Error(e.ToString());
		}
	}

	/// <summary>
	/// Reads Resources/Table/&lt;name&gt; as text and passes it to the table's Load. A missing
	/// asset is skipped with nothing logged.
	/// </summary>
	private void LoadTableFromTextAsset<T>(T table,string name) where T : Table {
		if (table == null) {
			return;
		}

		TextAsset text = Resources.Load<TextAsset>("Table/" + name);
		if (text == null) {
			return;
		}

		table.Load(text.text);
	}

	/////////////////////////////////////////////////////////////////////////////
	// Title
	public void LoadTitle() {
		// Title state is set before the coroutine starts, so lobby and stage updates stop right
		// away.
		State = GameState.Title;
		StartCoroutine(LoadTitleProc());
	}

	private IEnumerator LoadTitleProc() {
		// Closes every UIPanel and clears the page stack before the title scene replaces the
		// current one.
		UIPanel.CloseAll();				// UIPanel 은 close 처리해준다
		GamePage.Instance.Clear();

		yield return Resources.UnloadUnusedAssets();
		yield return SceneManager.LoadSceneAsync("Title");

		GamePage.Instance.ChangePage(GamePageID.Title);

		// Waits for ad setup to finish or give up, then sets up IAP, then starts sign-in.
		yield return SetupAds(() => {			// 배너광고 처리가 되면
		});

		SetupIAP();								// IAP 설정

		LoginSocial();
	}

	public void LoginSocial() {
		// Hides the start button and shows one dot per finished step. If a step fails, the button
		// comes back and the text is cleared so the player can retry.
		UITitle.ShowStart(false);
		UITitle.SetText(".");

		SocialLogin(Platform.Google,(bool ret) => {
			if (!ret) {
				UITitle.ShowStart(true);
				UITitle.SetText(string.Empty);
				return;
			}

			UITitle.SetText("..");
			// The server login runs only after social sign-in succeeds, because LoginServer sends
			// the social user id.
			LoginServer((Packet.Login.Res res) => {
				if (res.ResCode != 0) {
					UITitle.ShowStart(true);
					UITitle.SetText(string.Empty);
					return;
				}

				UITitle.SetText("...");
				// Opens the lobby without the loading overlay after a successful login.
				LoadLobby(false);
			});
		});
	}

	////////////////
	// 버젼체크
	private Coroutine CheckVersion() {
		// Returns the Coroutine handle so a caller can yield until the check has finished.
		return StartCoroutine(CheckVersionProc());
	}

	private IEnumerator CheckVersionProc() {
		WWW www = new WWW(VersionURL);
		yield return www;

		if (string.IsNullOrEmpty(www.text)) {
			ShowVersionMissMatch();
			yield break;
		}

		// The reply is split on spaces, commas and line breaks, and any token equal to Version
		// passes. For example, "3,4\n5" accepts Version 4. An empty reply counts as a mismatch.
		List<string> versions = new List<string>(www.text.Split(new char[] { ' ', ',', '\n', '\r' }));
		if (!versions.Contains(Version.ToString())) {
			ShowVersionMissMatch();
		}
	}

	private void ShowVersionMissMatch() {
		// Whatever button is pressed, the box opens the store page and then calls ExitGame.
		UIMessageBox.Show(UIMessageBox.ShowType.OK,GameUtil.GetString(20003 /*버젼이 달라 마켓으로 이동합니다*/), (UIMessageBox.RetType res) => {
			Application.OpenURL(AndroidMarketURL);
			ExitGame();
		});
	}
}
