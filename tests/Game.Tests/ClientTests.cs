using GooglePlayGames;
using UnityEngine;

public class ClientTests
{
    [Fact]
    public void OtherPublicCallsReachTheirServices()
    {
        Client client = GameScene.Start();
        Assert.True(GameScene.Until(GameScene.Lobby));
        // 업적: 로그인 대역에 남고 ShowAchievements 가 보여준다
        client.SetAchievement("g16", 50);
        Assert.Equal(50, PlayGamesPlatform.Instance.Progress["g16"]);
        Assert.Contains("g16: 50", GameScene.Output(client.ShowAchievements));
        string answer = null;
        client.OperatorFunc("coin 10", a => answer = a);
        Assert.True(GameScene.Until(() => answer != null));
        // The answer is OK followed, on a new line, by the command text.
        Assert.Equal("OK\ncoin 10", answer);
        // 타이틀의 SetupIAP 로 받은 상점 대역의 가격
        Assert.Equal("$0.99", client.GetProductPrice("noads"));
        Assert.Equal(string.Empty, client.GetProductPrice("none"));
        client.RestorePurchases();      // 애플이 아니라 아무것도 하지 않는다
        client.ShowUnityAdVideoAds();

        // Sound is switched on first, because LobbyTests shows the mixer held at -100 while sound
        // is off.
        client.Config.Sound = 1;
        client.SoundVolume = 0.5f;
        client.SoundPitch = 1.5f;
        float value;
        Assert.True(client.AudioMixer.GetFloat("SoundVolume", out value));
        // A volume of 0.5 gives 20 × log10(0.5) ≈ -6.0206, checked to two decimals.
        Assert.Equal(-6.021f, value, 2);     // 데시벨: 20 log10
        Assert.True(client.AudioMixer.GetFloat("SoundPitch", out value));
        Assert.Equal(1.5f, value);
        Assert.Equal("Master", client.GetOutputAudio("Master").name);
        Assert.Null(client.GetOutputAudio("Music"));
        // 클립보드는 안드로이드에서만
        bool called = false;
        client.GetClipboardText(t => called = true);
        client.SetClipboardText("x");
        GameScene.Run(0.1f);
        Assert.False(called);
    }
}
