using System.Buffers.Binary;
using UnityEngine;
using UnityEngine.SceneManagement;

// E1: 효과와 소리, K1: 화면 캡처, D1: 안드로이드 플러그인
public class EffectTests
{
    /// <summary>
    /// xUnit builds a new instance for each test, so this clears the objects left by the previous
    /// test.
    /// </summary>
    public EffectTests()
    {
        Engine.Clear();
    }

    /// <summary>
    /// Treats two vectors as equal when they are within 1e-4 of each other, and puts both values in
    /// the failure message.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-4f, expected + " != " + actual);
    }

    /// <summary>
    /// Each frame is 0.25 s, so Run(2) advances half a second.
    /// </summary>
    static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(0.25f);
        }
    }

    [Fact]
    public void EffectFollowsTargetAndEndsAfterTime()
    {
        var car = new GameObject("Car");
        car.transform.position = new Vector3(1, 2, 3);
        var fx = new GameObject("Fx").AddComponent<Effect>();
        fx.Target = car;
        fx.Time = 0.5f;
        // This effect has no Target or Time set, and it must outlive fx below.
        var still = new GameObject("Still").AddComponent<Effect>();
        Run(1);
        Near(new Vector3(1, 2, 3), fx.transform.position);
        car.transform.position = new Vector3(5, 0, 9);
        Run(1);
        Near(new Vector3(5, 0, 9), fx.transform.position);
        // Total time reaches 1 s, past fx.Time of 0.5, so fx is destroyed; a destroyed object
        // compares equal to null.
        Run(2);
        Assert.True(fx == null);
        Assert.True(still != null);
    }

    [Fact]
    public void ShieldEndsWithItsTimeOrItsTarget()
    {
        var car = new GameObject("Car");
        var shield = new GameObject("Shield").AddComponent<Shield>();
        shield.Target = car;
        shield.DuringTime = 0.3f;
        var other = new GameObject("Other").AddComponent<Shield>();
        other.Target = new GameObject("Car2");
        other.DuringTime = 10;
        car.transform.position = new Vector3(0, 0, 7);
        // At 0.25 s, still under DuringTime 0.3, the shield has moved onto the car.
        Run(1);
        Near(new Vector3(0, 0, 7), shield.transform.position);
        // At 0.5 s the shield's time is over.
        Run(1);
        Assert.True(shield == null);
        // other still has 9.5 s left, so only the loss of its target can end it.
        Object.Destroy(other.Target);
        Run(1);
        Assert.True(other == null);
    }

    [Fact]
    public void SoundsPlayFollowAndEndAndKeptObjectsSurviveSceneLoad()
    {
        var kept = new GameObject("Kept");
        // Marks the root to be kept across scene loads; the child surviving with it shows that the
        // whole hierarchy is kept.
        kept.AddComponent<DontDestroyOnLoad>();
        var child = new GameObject("Child");
        child.transform.SetParent(kept.transform);
        var other = new GameObject("Other");
        var bgm = BGMSound.Play("Test");
        Assert.Equal("BGMSound_Test", bgm.name);
        Assert.Null(BGMSound.Play(""));
        Assert.Null(BGMSound.Play("Missing"));

        // The load finishes only on the next frame; after it every unmarked object, here other, is
        // gone, while the music survives.
        var op = SceneManager.LoadSceneAsync("Stage");
        Assert.False(op.isDone);
        Run(1);
        Assert.True(op.isDone);
        Assert.True(other == null);
        Assert.True(kept != null && child != null && bgm != null);
        BGMSound.StopAll();
        Run(1);
        Assert.True(bgm == null);

        var car = new GameObject("Car");
        car.transform.position = new Vector3(2, 0, 0);
        var follow = BattleSound.Play("GetItem", car);
        Near(car.transform.position, follow.transform.position);
        // Removing the follower's AudioSource keeps it from being cleared along with the finished
        // sounds, so its following can still be checked after the frame.
        Object.DestroyImmediate(follow.GetComponent<AudioSource>());
        var battle = BattleSound.Play("Explosion", new Vector3(0, 0, 4));
        // A null target, an empty name or an unknown clip name each give no object.
        Assert.Null(BattleSound.Play("GetItem", (GameObject)null));
        Assert.Null(BattleSound.Play("", Vector3.zero));
        Assert.Null(BattleSound.Play("Missing", Vector3.zero));
        var ui = UISound.Play("Click");
        UISound.Play(UISoundType.Open);
        Assert.Null(UISound.Play("Missing"));
        Assert.Equal(new[] { "UISound_Click", "UISound_Open" }, Object.FindObjectsOfType<UISound>().Select(s => s.name));
        car.transform.position = new Vector3(3, 0, 0);
        Run(1);
        // 다 울린 소리는 지워진다 (대역의 AudioSource 는 늘 멈춰 있다)
        Assert.True(battle == null && ui == null);
        Assert.Empty(Object.FindObjectsOfType<UISound>());
        Near(new Vector3(3, 0, 0), follow.transform.position);
    }

    [Fact]
    public void WarpObstacleAnimAndMapInfoDriveTheirParts()
    {
        var warpGo = new GameObject("Warp");
        var warpAnim = warpGo.AddComponent<Animator>();
        var warp = warpGo.AddComponent<WarpEffect>();
        // Called before any frame, this value does not reach the Animator; the same call after a
        // frame does.
        warp.SetWarp(1);
        Assert.Equal(0, warpAnim.GetFloat("Value"));

        new GameObject("Camera").AddComponent<GameCamera>();
        var block = new GameObject("Block");
        block.transform.position = new Vector3(0, 0, 500);
        var anim = block.AddComponent<Animation>();
        anim.clip = new AnimationClip { name = "Spin" };
        var obstacle = block.AddComponent<ObstacleAnim>();
        obstacle.BaseRange = 100;
        obstacle.AnimSpeed = 2;

        var map = new GameObject("Map").AddComponent<MapInfo>();
        map.Base = new Material();
        map.Object = new Material();
        map.BaseColor = new Color(1, 0, 0);
        map.ObjectTopColor = new Color(0, 0, 1);
        // One frame lets MapInfo copy its colours into the materials: BaseColor into Base, and
        // white plus ObjectTopColor into Object.
        Run(1);
        warp.SetWarp(0.7f);
        Assert.Equal(0.7f, warpAnim.GetFloat("Value"));
        Assert.Equal(map.BaseColor, map.Base.GetColor("_Color"));
        Assert.Equal(Color.white, map.Object.GetColor("_Color"));
        Assert.Equal(map.ObjectTopColor, map.Object.GetColor("_TopColor"));

        // 카메라 앞 BaseRange 안에 들어오면 한 번 튼다
        Assert.False(anim.isPlaying);
        // At z 500 the block was beyond BaseRange 100 from the camera; at z 90 it is inside, and
        // its clip plays at AnimSpeed.
        block.transform.position = new Vector3(0, 0, 90);
        Run(1);
        Assert.True(anim.isPlaying);
        Assert.Equal(2, anim["Spin"].speed);
    }

    [Fact]
    public void DropItemPointDropsACoinNearThePlayLaneOnly()
    {
        // This point gets its frame before any Client or GamePlay exists; the count of two below
        // shows that it drops nothing later either.
        new GameObject("Early").AddComponent<DropItemPoint>();
        Run(1);
        var client = new GameObject("Client").AddComponent<Client>();
        client.enabled = false;
        // The template coin itself carries DropItem, so it is one of the two coins found below.
        client.LoadDropItemCoin = new GameObject("Coin");
        client.LoadDropItemCoin.AddComponent<DropItem>();
        GamePlay.Play("Stage");
        GamePlay.Instance.enabled = false;
        var near = new GameObject("Near").AddComponent<DropItemPoint>();
        near.transform.position = new Vector3(10, 5, 40);
        // At x 900 this point is too far from the play lane to drop anything.
        new GameObject("Far").AddComponent<DropItemPoint>().transform.position = new Vector3(900, 0, 0);
        Run(1);
        var coins = Object.FindObjectsOfType<DropItem>();
        Assert.Equal(2, coins.Length);
        // The dropped copy is second in the list; it keeps the point's x and z but sits at y 0.
        Near(new Vector3(10, 0, 40), coins[1].transform.position);
        // Destroying the point removes its coin, leaving only the template.
        Object.Destroy(near.gameObject);
        Run(1);
        Assert.Single(Object.FindObjectsOfType<DropItem>());
    }

    /// <summary>
    /// Reads the IHDR header defined by the PNG standard: bytes 16 to 19 and 20 to 23 hold width
    /// and height big-endian, and byte 25 holds the colour type (6 is RGBA, 2 is RGB).
    /// </summary>
    static void Png(string path, int width, int height, int colorType)
    {
        byte[] b = File.ReadAllBytes(path);
        Assert.Equal(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, b.Take(8));
        Assert.Equal("IHDR", System.Text.Encoding.ASCII.GetString(b, 12, 4));
        Assert.Equal(width, BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(16)));
        Assert.Equal(height, BinaryPrimitives.ReadInt32BigEndian(b.AsSpan(20)));
        Assert.Equal(colorType, b[25]);
    }

    [Fact]
    public void CaptureWritesPngOnKeyCAndOnCall()
    {
        // The folder path ends with a separator, so folder + name matches the path of each written
        // file.
        string folder = Directory.CreateTempSubdirectory("capture").FullName + Path.DirectorySeparatorChar;
        try
        {
            var cam = new GameObject("CaptureCamera").AddComponent<Camera>();
            var capture = new GameObject("Capture").AddComponent<CameraScreenCapture>();
            capture.CaptureCamera = cam;
            capture.Folder = folder;
            capture.File = "key";
            capture.Size = new Vector2(64, 32);
            capture.UseKey = true;
            Engine.KeyDown(KeyCode.C);
            Engine.Step(0.1f);
            Engine.KeyUp(KeyCode.C);
            Png(folder + "key.png", 64, 32, 6);
            // Capturing must leave the camera as it was: enabled, drawing to the screen, and with
            // no active render texture.
            Assert.True(cam.enabled);
            Assert.Null(cam.targetTexture);
            Assert.Null(RenderTexture.active);

            // 키를 안 쓰면 C 도 그냥 지나간다; 크기를 안 쓰면 카메라 크기, 알파 없으면 RGB
            capture.UseKey = false;
            capture.File = "off";
            Engine.KeyDown(KeyCode.C);
            Engine.Step(0.1f);
            Engine.KeyUp(KeyCode.C);
            Assert.False(File.Exists(folder + "off.png"));
            capture.UseSize = false;
            capture.UseAlpha = false;
            capture.DoCapture();
            Png(folder + "off.png", Screen.width, Screen.height, 2);
            // With no camera, DoCapture writes nothing.
            capture.CaptureCamera = null;
            capture.File = "none";
            capture.DoCapture();
            Assert.False(File.Exists(folder + "none.png"));
        }
        finally
        {
            Directory.Delete(folder, true);
        }
    }

    [Fact]
    public void AndroidPlugInAnswersFalseWithoutADevice()
    {
        // With no Android device, every query answers false and clearing does not throw.
        var plugin = AndroidPlugIn.Instance;
        Assert.False(plugin.IsConnectedWifi());
        Assert.False(plugin.IsConnectedMobile());
        Assert.False(plugin.ChangedWifiState());
        plugin.ClearChangedWifiState();
    }
}
