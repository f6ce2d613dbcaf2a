/*
 * Plays real runs of the driving game through the test scene, from the lobby's Play button to the
 * end screen and back home. The helpers start a run with rivals held back, steer the player's car
 * into a block, place a coin ahead of a vehicle, press the on-screen steering buttons, and finish
 * a test-stage run. The tests cover speed and score per level, steering input, rival vehicles, a
 * vehicle that fails to load, the crash and continue bars, clearing the stage, what Home sends to
 * the server and the leaderboard, and when interstitial ads appear.
 */
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class StageTests : IDisposable
{
    // 보상 광고 대역은 하나뿐이라 지난 Client 의 콜백을 남기지 않는다
    public void Dispose()
    {
        // xUnit builds a new instance for each test and disposes it afterwards, so the callback is
        // cleared after every test.
        Client.Instance.OnAdRewarded = null;
    }

    internal static Packet.Login.Res Login(string id)
    {
        // Used to get the UID of an account id, which the ClearStage and NoAds requests need.
        return GameScene.Ask<Packet.Login.Req, Packet.Login.Res>(new Packet.Login.Req { ID = id });
    }

    internal static bool Shown(string path)
    {
        GameObject obj = GameScene.Find(path);
        // A missing object counts as not shown. Only the object's own active flag is read, not its
        // parents' flags.
        return obj != null && obj.activeSelf;
    }

    // 로비에서 Play, 차량이 나올 때까지. 경쟁 차량은 옆에서 부딪힐 수 있어 나오지 않게 해 둔다
    static Vehicle Play()
    {
        Assert.True(GameScene.Until(GameScene.Lobby));
        GameScene.Click("Lobby/Box/Bottom/Play");
        Assert.True(GameScene.Until(() => GamePlay.Instance != null));
        // A count of 10 stops new rivals from spawning, and it is set as soon as GamePlay exists.
        // Tests that want a rival lower it again.
        GamePlay.Instance.OtherVehicleCount = 10;
        Assert.True(GameScene.Until(() => GamePlay.Instance.Vehicle != null));
        return GamePlay.Instance.Vehicle;
    }

    // 앞에 나온 블록의 줄로 차량을 옮겨 부딪힌다
    static void Crash()
    {
        Transform car = GamePlay.Instance.Vehicle.transform;
        Transform block = null;
        // Waits for a block at least 100 ahead of the car. The assignment inside the lambda passes
        // the found transform out to block.
        Assert.True(GameScene.Until(() => (block = Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Block" && t.position.z > car.position.z + 100)) != null));
        // Only x changes, moving the car onto the block's lane, so it drives into the block and
        // the end screen follows.
        car.position = new Vector3(block.position.x, car.position.y, car.position.z);
        Assert.True(GameScene.Until(() => UIManager.Instance.StageEnd.IsShow()));
    }

    // 게임이 미리 읽은 코인을 차량 100 앞에
    static void Coin(Vehicle vehicle)
    {
        Vector3 at = vehicle.transform.position;
        // x matches the vehicle and y is 0, so the vehicle drives straight through the coin.
        Object.Instantiate(Client.Instance.LoadDropItemCoin).transform.position = new Vector3(at.x, 0, at.z + 100);
    }

    static void Press(string path, bool down)
    {
        if (down)
        {
            // ExecuteEvents calls the down handler on the object at the path, as a touch on that
            // button would.
            ExecuteEvents.Execute(GameScene.Find(path), new PointerEventData(null), ExecuteEvents.pointerDownHandler);
        }
        else
        {
            ExecuteEvents.Execute(GameScene.Find(path), new PointerEventData(null), ExecuteEvents.pointerUpHandler);
        }
        // One 0.02 s engine step lets the vehicle read the new button state before MoveDir is
        // checked.
        Engine.Step(0.02f);
    }

    // 시험 스테이지 (빈 줄 9 개) 한 판을 끝내고 Home
    static void ClearRun()
    {
        Client.Instance.TestStage = true;
        Play();
        Assert.True(GameScene.Until(() => Shown("StageEnd/Box/Home")));
        // Home ends the run and returns to the lobby, where the next Play can start.
        GameScene.Click("StageEnd/Box/Home");
    }

    [Fact]
    public void PlayRunsTheStageScoresByLevelSteersAndTakesCoins()
    {
        GameScene.Start("play-" + Guid.NewGuid());
        Vehicle vehicle = Play();
        Assert.True(UIManager.Instance.Loading.IsShow());
        Assert.True(UIManager.Instance.Stage.IsShow());
        Assert.Equal("Car01(Clone)", vehicle.name);
        // Stage01: 빈 줄 9 개와 10 줄 또는 6 줄인 섹터 3 개, 줄마다 500
        Assert.Contains(GamePlay.Instance.StageRange, new[] { 13500f, 15500f, 17500f, 19500f });
        Assert.True(GameScene.Until(() => !UIManager.Instance.Loading.IsShow()));

        // 레벨 1: 초당 1000 을 달리고 점수는 초당 1
        float z = vehicle.transform.position.z, score = GamePlay.Instance.Score;
        GameScene.Run(0.5f);
        // At 1000 per second, half a second covers 500, and the ±20 allows for frame timing.
        Assert.InRange(vehicle.transform.position.z - z, 480, 520);
        Assert.InRange(GamePlay.Instance.Score - score, 0.48f, 0.52f);
        // The score label shows the score cut down to an integer.
        Assert.Equal(((int)GamePlay.Instance.Score).ToString(), GameScene.Text("Stage/Box/Score/Value"));
        // 코인은 코인 수와 레벨을 올리고, 레벨 2 의 점수는 초당 2
        Coin(vehicle);
        Assert.True(GameScene.Until(() => GamePlay.Instance.Coin == 1));
        // The coin takes the level to 2, and the range also accepts a float just under 2.
        Assert.InRange(vehicle.Level, 1.99f, 2);
        score = GamePlay.Instance.Score;
        GameScene.Run(0.5f);
        // At level 2 the score grows twice as fast, about 1 point in 0.5 s.
        Assert.InRange(GamePlay.Instance.Score - score, 0.96f, 1.04f);
        Assert.Equal("<size=20>x</size>2", GameScene.Text("Stage/Box/Score/Level"));

        // 화면의 왼쪽/오른쪽 (둘 다 누르면 0), 화살표 키가 앞선다
        Press("Stage/Box/Left", true);
        Assert.Equal(-1, vehicle.MoveDir);
        Press("Stage/Box/Right", true);
        Assert.Equal(0, vehicle.MoveDir);
        Press("Stage/Box/Left", false);
        // Right is still held after Left is released, so MoveDir turns to 1.
        Assert.Equal(1, vehicle.MoveDir);
        GameScene.Key(KeyCode.LeftArrow);
        // The arrow key wins over the held right button, giving -1.
        Assert.Equal(-1, vehicle.MoveDir);
        Press("Stage/Box/Right", false);
        // With both buttons released and no key held, MoveDir is 0.
        Assert.Equal(0, vehicle.MoveDir);
        float x = vehicle.transform.position.x;
        Engine.KeyDown(KeyCode.RightArrow);
        GameScene.Run(0.5f);
        Engine.KeyUp(KeyCode.RightArrow);
        Assert.Equal(1, vehicle.MoveDir);
        // Holding the right arrow for half a second moves the car more than 10 to the right.
        Assert.True(vehicle.transform.position.x > x + 10);

        // 앞에 블록과 코인이 있는 줄이 나온다
        Assert.True(GameScene.Until(() => Object.FindObjectsOfType<DropItem>().Any(d => d.transform.position.z > vehicle.transform.position.z)));
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.name == "Block" && t.position.z > vehicle.transform.position.z);
        GamePlay.Instance.Continue();       // 달리는 중에는 아무것도 하지 않는다
        Assert.Same(vehicle, GamePlay.Instance.Vehicle);
        // 경쟁 차량: 옆으로 20..70, 30 뒤에, 한 레벨 위로
        GamePlay.Instance.OtherVehicleCount = 0;
        Vehicle rival = null;
        Assert.True(GameScene.Until(() => (rival = Object.FindObjectsOfType<Vehicle>().FirstOrDefault(v => !v.My)) != null));
        Vector3 offset = rival.transform.position - vehicle.transform.position;
        // CurPos 는 마지막 물리 걸음 앞의 위치라, 그 걸음의 옆 이동 (레벨 2: 1200 × 0.3 × 0.02) 만큼 여유
        Assert.InRange(Mathf.Abs(offset.x), 20 - 7.3f, 70 + 7.3f);
        Assert.InRange(offset.z, -60, -30);
        // The level comparison uses 3 decimal places because levels are floats.
        Assert.Equal(vehicle.Level + 1, rival.Level, 3);
    }

    [Fact]
    public void RivalsTakeCoinsAndCrashWithoutEndingTheRun()
    {
        GameScene.Start("rival-" + Guid.NewGuid());
        Vehicle vehicle = Play();
        GamePlay.Instance.OtherVehicleCount = 10;     // 더 나오지 않게
        // This rival is placed by hand from the Car02 prefab, 500 to the side of the player.
        Vehicle rival = Object.Instantiate(Resources.Load("Vehicle/Car02") as GameObject).GetComponent<Vehicle>();
        rival.transform.position = vehicle.transform.position + Vector3.right * 500;
        rival.Level = 4.2f;
        Coin(rival);
        // The coin must take the rival from 4.2 past 4.9 without going above 5.
        Assert.True(GameScene.Until(() => rival.Level > 4.9f));
        Assert.True(rival.Level <= 5);
        // The player's coin count stays 0, so a coin picked up by a rival is not credited to the
        // player.
        Assert.Equal(0, GamePlay.Instance.Coin);
        // Row02 의 블록 (줄의 z + 250) 을 상대 앞에
        Object.Instantiate(Resources.Load("Obstacle/Row02") as GameObject).transform.position = rival.transform.position + Vector3.back * 100;
        // Unity's overloaded == makes rival equal null once its object is destroyed.
        Assert.True(GameScene.Until(() => rival == null));
        // The rival's crash lowers the count from 10 to 9.
        Assert.Equal(9, GamePlay.Instance.OtherVehicleCount);
        Assert.True(UIManager.Instance.Stage.IsShow());
        // The stage is still up and no end screen shows, so a rival's crash does not end the run.
        Assert.False(UIManager.Instance.StageEnd.IsShow());
        // 1000 넘게 떨어지면 없어진다
        rival = Object.Instantiate(Resources.Load("Vehicle/Car03") as GameObject).GetComponent<Vehicle>();
        rival.transform.position = vehicle.transform.position + Vector3.back * 1100;
        Engine.Step(0.1f);      // 고정 갱신 다섯 번: 한 번만 센다
        Assert.True(rival == null);
        Assert.Equal(8, GamePlay.Instance.OtherVehicleCount);
    }

    [Fact]
    public void AVehicleThatDoesNotLoadLeavesTheStageRunning()
    {
        Client client = GameScene.Start("novehicle-" + Guid.NewGuid());
        Assert.True(GameScene.Until(GameScene.Lobby));
        client.UserInfo.SelectVehicleID = 0;       // 테이블에 없는 차량
        // Output captures the log during the run, so an exception logged while the stage starts
        // fails the check below.
        string output = GameScene.Output(() =>
        {
            GameScene.Click("Lobby/Box/Bottom/Play");
            Assert.True(GameScene.Until(() => UIManager.Instance.Stage.IsShow()));
            GameScene.Run(1);
        });
        Assert.True(GamePlay.Instance.Vehicle == null);
        Assert.DoesNotContain("Exception", output);
        // With no vehicle, the camera must sit exactly at (0, 4, -20) after a second of running.
        Assert.Equal(new Vector3(0, 4, -20), GameCamera.Instance.transform.position);
    }

    [Fact]
    public void CrashShowsTheResultsAndAThreeSecondContinueBarThenHome()
    {
        GameScene.Start("crash-" + Guid.NewGuid());
        Play();
        Crash();
        // The clock starts when the end screen is up, so the bar timings are measured from the
        // crash.
        float start = Time.time;
        Assert.True(GamePlay.Instance.Vehicle == null);
        Assert.False(UIManager.Instance.Stage.IsShow());
        Assert.Equal(((int)GamePlay.Instance.Score).ToString(), GameScene.Text("StageEnd/Box/Info/Score/Value"));
        // With a fresh account id this run counts as a new record, so New shows rather than Clear.
        Assert.True(Shown("StageEnd/Box/Info/Score/New"));
        Assert.False(Shown("StageEnd/Box/Info/Score/Clear"));
        GameScene.Run(1.5f);
        Assert.True(Shown("StageEnd/Box/Continue"));
        // After 1.5 s of a 3 s bar, fillAmount is about 1.5 / 3 = 0.5.
        Assert.InRange(GameScene.Find("StageEnd/Box/Continue/Box/Progress").GetComponent<Image>().fillAmount, 0.45f, 0.55f);
        Assert.False(Shown("StageEnd/Box/Home"));
        Assert.True(GameScene.Until(() => Shown("StageEnd/Box/Home")));
        // Home replaces Continue after 3 s, and the window from 2.95 to 3.1 allows for frame
        // steps.
        Assert.InRange(Time.time - start, 2.95f, 3.1f);
        Assert.False(Shown("StageEnd/Box/Continue"));
    }

    [Fact]
    public void ContinueAfterARewardedAdGoesOnOnceAtLevelThree()
    {
        GameScene.Start("continue-" + Guid.NewGuid());
        Play();
        Crash();
        GameScene.Run(1);
        // CurPos is read before Continue, and the new vehicle must start exactly there.
        Vector3 at = GamePlay.Instance.CurPos;
        // Clicking Continue plays a rewarded video, and its log line is captured; the reward then
        // brings a vehicle back.
        Assert.Contains("Rewarded video ad shown", GameScene.Output(() => GameScene.Click("StageEnd/Box/Continue")));
        Vehicle vehicle = GamePlay.Instance.Vehicle;
        Assert.True(vehicle != null);
        Assert.Equal(3, vehicle.Level);
        Assert.Equal(at, vehicle.transform.position);
        Assert.True(UIManager.Instance.Stage.IsShow());
        GameScene.Run(0.5f);
        Assert.False(UIManager.Instance.StageEnd.IsShow());
        // 650 to 710 in half a second is about 1300 to 1420 per second at level 3.
        Assert.InRange(vehicle.transform.position.z - at.z, 650, 710);
        // 두 번째 충돌: 이어하기 없이 바로 Home
        Crash();
        GameScene.Run(0.1f);
        Assert.False(Shown("StageEnd/Box/Continue"));
        Assert.True(Shown("StageEnd/Box/Home"));
        // Continue now does nothing, and the stage screen stays hidden.
        GamePlay.Instance.Continue();
        Assert.False(UIManager.Instance.Stage.IsShow());
    }

    [Fact]
    public void ClearingTheRowsShowsClearAndHomeAfterTwoSeconds()
    {
        string id = "clear-" + Guid.NewGuid();
        Client client = GameScene.Start(id);
        client.TestStage = true;
        Play();
        Assert.True(GameScene.Until(() => UIManager.Instance.StageEnd.IsShow()));
        // 새 기록이면 Clear 는 보이지 않는다: 서버에 이번 판보다 높은 기록을 두고 다시
        Assert.True(Shown("StageEnd/Box/Info/Score/New"));
        Assert.False(Shown("StageEnd/Box/Info/Score/Clear"));
        // Storing a best of 1000 for this account makes the next run a non-record, so Clear can
        // show.
        GameScene.Ask<Packet.ClearStage.Req, Packet.ClearStage.Res>(new Packet.ClearStage.Req { UID = Login(id).UID, Score = 1000 });
        Assert.True(GameScene.Until(() => Shown("StageEnd/Box/Home")));
        GameScene.Click("StageEnd/Box/Home");
        Vehicle vehicle = Play();
        Assert.True(GameScene.Until(() => UIManager.Instance.StageEnd.IsShow()));
        float start = Time.time;
        Assert.True(GamePlay.Instance.Clear);
        Assert.InRange(GamePlay.Instance.CurPos.z, 400, 500);
        // A clear leaves the vehicle in place, while a crash removes it.
        Assert.True(vehicle != null);
        Assert.True(Shown("StageEnd/Box/Info/Score/Clear"));
        Assert.False(Shown("StageEnd/Box/Info/Score/New"));
        Assert.False(Shown("StageEnd/Box/Continue"));
        Assert.False(Shown("StageEnd/Box/Home"));
        Assert.True(GameScene.Until(() => Shown("StageEnd/Box/Home")));
        // Home appears 2 s after a clear, against 3 s after a crash.
        Assert.InRange(Time.time - start, 1.95f, 2.1f);
    }

    [Fact]
    public void HomeSendsTheRunToTheServerAndTheLeaderboard()
    {
        Client client = GameScene.Start();
        Vehicle vehicle = Play();
        int coin = client.UserInfo.Coin;
        float best = client.UserInfo.Best;
        Coin(vehicle);
        Assert.True(GameScene.Until(() => GamePlay.Instance.Coin == 1));
        Crash();
        float score = GamePlay.Instance.Score;
        Assert.True(GameScene.Until(() => Shown("StageEnd/Box/Home")));
        GameScene.Click("StageEnd/Box/Home");
        // A second send would raise the coin count by 2 rather than the 1 checked below.
        GameScene.Click("StageEnd/Box/Home");       // 두 번째는 보내지 않는다
        // The wait ends once the lobby is back and Last equals this run's score.
        Assert.True(GameScene.Until(() => GameScene.Lobby() && client.UserInfo.Last == score));
        GameScene.Run(1);
        Assert.Equal(coin + 1, client.UserInfo.Coin);
        // Best only rises: it becomes the larger of the old best and this run's score.
        Assert.Equal(Math.Max(best, score), client.UserInfo.Best);
        Assert.Equal((coin + 1).ToString(), GameScene.Text("Lobby/Box/Coin/Value"));
        Assert.Equal(((int)client.UserInfo.Best).ToString(), GameScene.Text("Lobby/Box/Score/Best"));
        Assert.Equal(((int)score).ToString(), GameScene.Text("Lobby/Box/Score/Last"));
        // The reported leaderboard score is the run's score as an int.
        Assert.Equal((int)score, PlayGamesPlatform.Instance.Scores["YOUR_LEADERBOARD_ID"]);
    }

    [Fact]
    public void AnInterstitialEverySecondRunEndButNoneForNoAds()
    {
        GameScene.Start("ads-" + Guid.NewGuid());
        // The first run end shows no interstitial and the second shows one, so ads come every
        // second run end.
        Assert.DoesNotContain("Interstitial", GameScene.Output(ClearRun));
        Assert.Contains("Interstitial ad shown", GameScene.Output(ClearRun));
        string id = "noads-" + Guid.NewGuid();
        GameScene.Start(id);
        // After NoAds, two runs in a row would have reached the every-second rule, yet neither
        // shows an interstitial.
        GameScene.Ask<Packet.NoAds.Req, Packet.NoAds.Res>(new Packet.NoAds.Req { UID = Login(id).UID });
        Assert.DoesNotContain("Interstitial", GameScene.Output(() =>
        {
            ClearRun();
            ClearRun();
        }));
    }

    [Fact]
    public void InterstitialsWaitForTheListsShowTime()
    {
        Client client = GameScene.Start("adtime-" + Guid.NewGuid());
        string list = Path.GetTempFileName();
        // A one-entry ad list is written to a temp file, and the client reads it through a file
        // URI.
        File.WriteAllText(list, "[{\"ID\":1,\"ShowCount\":1,\"ShowTime\":0.5,\"GoogleInterstitial\":1}]");
        client.AdInfoURL = new Uri(list).AbsoluteUri;
        try
        {
            Assert.True(GameScene.Until(GameScene.Lobby));
            // The test expects ShowTime 0.5 to mean a 30 s wait, so nothing shows yet.
            Assert.Equal(string.Empty, GameScene.Output(client.ShowAd));     // 30 초 전
            GameScene.Run(30);
            Assert.Contains("Interstitial ad shown", GameScene.Output(client.ShowAd));
            // Showing an ad restarts the count, so a call right after shows nothing.
            Assert.Equal(string.Empty, GameScene.Output(client.ShowAd));     // 시간은 다시 센다
            GameScene.Run(31);
            Assert.Contains("Interstitial ad shown", GameScene.Output(client.ShowAd));     // 닫힌 광고 다음 것도 읽혀 있다
        }
        finally
        {
            // The temp file is removed even when an assertion fails.
            File.Delete(list);
        }
    }
}
