/*
 * Drives the game from start-up through sign-in to the lobby. It covers config loading, the sound
 * mixer, the title screen, and a retry after a failed login. Each test starts a client and steps
 * the engine once so start-up runs. It then polls with GameScene.Until until the UI or the client
 * state reaches the expected point.
 */
using UnityEngine;

public class TitleTests
{
    [Fact]
    public void SignsInAndReachesTheLobby()
    {
        // The config JSON is supplied only for the duration of the callback. A Sound of 0 is
        // expected to push the mixer's SoundVolume all the way down to -100.
        GameScene.WithConfig("{\"Sound\":0}", () =>
        {
            Client client = GameScene.Start();
            Engine.Step(0.02f);
            Assert.Equal(4, Tables.Instance.TableVehicle.Count);
            Assert.Equal(0, client.Config.Sound);
            float volume;
            Assert.True(client.AudioMixer.GetFloat("SoundVolume", out volume));
            Assert.Equal(-100, volume, 3);
            Assert.True(GameScene.Until(() => UIManager.Instance.Title.IsShow()));
            Assert.True(GameScene.Until(GameScene.Lobby));
            // Sign-in is expected to use the machine's user name as the social id.
            Assert.Equal(Environment.UserName, Social.localUser.id);
            Assert.Equal(GameState.Lobby, client.State);
            Assert.False(UIManager.Instance.Title.IsShow());
            Assert.NotNull(client.UserInfo);
        });
    }

    [Fact]
    public void ACorruptConfigIsLeftForTheDefaults()
    {
        GameScene.WithConfig("{\"Sound\":", () =>
        {
            Client client = GameScene.Start();
            // The truncated JSON makes the load log a JsonException. Start-up still carries on,
            // with Sound at its default of 1, and the title screen appears.
            Assert.Contains("JsonException", GameScene.Output(() => Engine.Step(0.02f)));
            Assert.Equal(1, client.Config.Sound);
            Assert.True(GameScene.Until(() => UIManager.Instance.Title.IsShow()));
        });
    }

    [Fact]
    public void ServerDownShowsStartAndStartTriesAgain()
    {
        // The name passed here keeps this client apart from the other tests.
        Client client = GameScene.Start("down-" + Guid.NewGuid());
        Engine.Step(0.02f);
        TableServer.Data server = Tables.Instance.TableServer.Get(0);   // Client 의 ServerData
        server.Port = 1;    // 아무도 듣지 않는다
        try
        {
            // UITitle 이 Start 를 숨기고, 로그인이 실패하면 다시 보인다
            Assert.True(GameScene.Until(() => GameScene.Find("Title/Start")?.activeSelf == false));
            // Login is expected to fail because the port was changed, which puts Start back with
            // an empty message and leaves the client in the title state.
            Assert.True(GameScene.Until(() => GameScene.Find("Title/Start").activeSelf));
            Assert.Equal(string.Empty, GameScene.Text("Title/Text"));
            Assert.Equal(GameState.Title, client.State);
        }
        finally
        {
            // The row is reached through the shared Tables.Instance, so it is restored in finally.
            // The click below and any later test depend on the original port.
            server.Port = 9933;
        }
        // With the port restored, the click hides Start at once and the second login reaches the
        // lobby.
        GameScene.Click("Title/Start");
        Assert.False(GameScene.Find("Title/Start").activeSelf);
        Assert.True(GameScene.Until(GameScene.Lobby));
    }
}
