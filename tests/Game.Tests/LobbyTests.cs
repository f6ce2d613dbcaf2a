/*
 * Checks what the lobby shows and does: server scores and coins, the sound toggle and its saved
 * config, and the daily treasure. It also covers the rank, rate, achievement and setting buttons,
 * and the demo drive behind the lobby. Each test logs in either with a fresh id or through the
 * social login.
 */
using System.Linq;
using UnityEngine;

public class LobbyTests
{
    /// <summary>
    /// Returns every Transform in the scene whose name is exactly this, clones included.
    /// </summary>
    static Transform[] Named(string name)
    {
        return Object.FindObjectsOfType<Transform>().Where(t => t.name == name).ToArray();
    }

    [Fact]
    public void ShowsTheServersScoresAndTheSoundButtonFlipsTheSound()
    {
        GameScene.WithConfig("{\"Sound\":1}", () =>
        {
            string id = "lobby-" + Guid.NewGuid();
            Client client = GameScene.Start(id);
            // These calls go straight to the server before the lobby is awaited, and the lobby
            // then shows their totals.
            int uid = GameScene.Ask<Packet.Login.Req, Packet.Login.Res>(new Packet.Login.Req { ID = id }).UID;
            GameScene.Ask<Packet.ClearStage.Req, Packet.ClearStage.Res>(new Packet.ClearStage.Req { UID = uid, Score = 300.7f, Coin = 40 });
            GameScene.Ask<Packet.ClearStage.Req, Packet.ClearStage.Res>(new Packet.ClearStage.Req { UID = uid, Score = 120, Coin = 5 });
            Assert.True(GameScene.Until(GameScene.Lobby));
            GameScene.Run(0.5f);
            // Coins are 40 + 5 = 45; the best score of 300.7 shows as 300, and the last score is
            // 120.
            Assert.Equal("45", GameScene.Text("Lobby/Box/Coin/Value"));
            Assert.Equal("300", GameScene.Text("Lobby/Box/Score/Best"));
            Assert.Equal("120", GameScene.Text("Lobby/Box/Score/Last"));

            GameObject enable = GameScene.Find("Lobby/Box/Bottom/Sound/Box/Enable");
            GameObject disable = GameScene.Find("Lobby/Box/Bottom/Sound/Box/Disable");
            float volume;
            // The config starts with Sound 1, so the first click turns sound off (0) and the
            // second turns it on (1); each click saves Config.cfg at once.
            for (int sound = 0; sound < 2; sound++)
            {
                GameScene.Click("Lobby/Box/Bottom/Sound");
                Assert.Equal(sound, client.Config.Sound);
                Assert.Contains("\"Sound\":" + sound, File.ReadAllText(Application.persistentDataPath + "/Config.cfg"));
                Assert.True(client.AudioMixer.GetFloat("SoundVolume", out volume));
                // Sound on is 0 dB in the mixer, and sound off is -100.
                Assert.Equal(sound == 1 ? 0 : -100, volume, 3);
                Assert.Equal(sound == 1, enable.activeSelf);
                Assert.Equal(sound == 0, disable.activeSelf);
            }
        });
    }

    [Fact]
    public void TreasureGivesCoinsOnceADay()
    {
        Client client = GameScene.Start("chest-" + Guid.NewGuid());
        Assert.True(GameScene.Until(GameScene.Lobby));
        GameScene.Click("Lobby/Box/Treasure");
        Assert.True(GameScene.Until(() => client.UserInfo.Coin > 0));
        int coin = client.UserInfo.Coin;
        // The first opening gives between 50 and 99 coins.
        Assert.InRange(coin, 50, 99);
        GameScene.Run(0.5f);
        Assert.Equal(coin.ToString(), GameScene.Text("Lobby/Box/Coin/Value"));
        // 보상 시간 전: 버튼은 아무것도 하지 않고 서버도 거절한다
        bool answered = false;
        GameScene.Click("Lobby/Box/Treasure");
        client.ConnectReward(() => answered = true);
        // Within 1 s, neither the second click nor a direct ConnectReward gets an answer or
        // changes the coins, so Until returns false.
        Assert.False(GameScene.Until(() => answered || client.UserInfo.Coin != coin, 1));
    }

    [Fact]
    public void RankShowsTheLeaderboardAchieveAndSettingOpenAndRateOpensTheStore()
    {
        Client client = GameScene.Start();
        Assert.True(GameScene.Until(GameScene.Lobby));
        client.SetLeaderboard(777, "board");
        string shown = GameScene.Output(() => GameScene.Click("Lobby/Box/Top/Rank"));
        Assert.Contains(Social.localUser.userName, shown);
        Assert.Contains("board: 777", shown);
        Assert.Contains("OpenURL https://play.google.com/store/apps/details?id=com.example.racer", GameScene.Output(() => GameScene.Click("Lobby/Box/Bottom/Rate")));
        GameScene.Click("Lobby/Box/Top/Achieve");
        GameScene.Run(0.1f);
        Assert.Equal(GamePageID.Achieve, GamePage.Instance.CurPage);
        Assert.True(UIManager.Instance.Achieve.IsShow());
        Assert.False(UIManager.Instance.Lobby.IsShow());
        GamePage.Instance.BackPage();
        GameScene.Run(0.1f);
        GameScene.Click("Lobby/Box/Top/Setting");
        // The setting page is checked with no frame run after the click.
        Assert.Equal(GamePageID.Setting, GamePage.Instance.CurPage);
        Assert.True(UIManager.Instance.Setting.IsShow());
    }

    [Fact]
    public void TheSelectedVehicleDrivesPastObstaclesUntilTheLobbyCloses()
    {
        GameScene.Start("drive-" + Guid.NewGuid());
        Assert.True(GameScene.Until(GameScene.Lobby));
        // Runs 20 s of game time of demo driving; z past 5000 means an average speed of over 250
        // units per second.
        GameScene.Run(20);
        Transform vehicle = Named("VehicleAim(Clone)").Single();
        GameObject car = Util.ObjectFunc.GetGameObjectInGameObject(vehicle.gameObject, "Vehicle/Car01(Clone)");
        Assert.False(car.GetComponent<Vehicle>().enabled);
        float z = vehicle.position.z;
        Assert.True(z > 5000);
        // The camera keeps a fixed offset of (5, 8, 3) from the vehicle.
        Assert.Equal(vehicle.position + new Vector3(5, 8, 3), GameCamera.Instance.transform.position);
        Transform[] obstacles = Named("Lobby(Clone)");
        // One to five obstacle clones exist, all between 2000 behind and 3000 ahead of the
        // vehicle, with at least one 2000 or more ahead.
        Assert.InRange(obstacles.Length, 1, 5);
        Assert.All(obstacles, o => Assert.InRange(o.position.z, z - 2000, z + 3000));
        Assert.Contains(obstacles, o => o.position.z >= z + 2000);
        // Leaving the lobby removes the demo vehicle and every obstacle.
        GameScene.Click("Lobby/Box/Top/Achieve");
        GameScene.Run(0.1f);
        Assert.Empty(Named("VehicleAim(Clone)"));
        Assert.Empty(Named("Lobby(Clone)"));
    }
}
