using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.EventSystems;

// 테스트의 메인 씬: examples/Play 의 씬을 만들고 서버 대역은 이 프로세스에서 돌린다
static class GameScene
{
    /// <summary>
    /// Shared by all tests; the server is created once and never stopped.
    /// </summary>
    static GameServer Server;
    public static GameObject UI;

    public static Client Start(string testID = null)
    {
        if (Server == null)
        {
            Server = new GameServer();
            Server.Start(9933);     // TableServer 0 행의 포트
            // Runs as a background thread so it does not keep the test process alive, and calls
            // Update about once a millisecond.
            new Thread(() =>
            {
                while (true)
                {
                    Server.Server.Update();
                    Thread.Sleep(1);
                }
            }) { IsBackground = true }.Start();
        }
        Engine.Clear();
        Time.timeScale = 1;
        Client client = Play.CreateScene();
        UI = Play.UI;
        // 테스트 아이디를 주면 소셜 로그인 없이 그 아이디로 (새 유저)
        client.Dev = testID != null;
        client.TestID = testID;
        return client;
    }

    // 조건이 될 때까지 프레임을 돌린다
    public static bool Until(Func<bool> done, float seconds = 20)
    {
        // The timeout is in wall-clock seconds, while each frame advances 0.02 s of game time; on
        // timeout it returns false, so callers can assert either outcome.
        Stopwatch clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds)
            {
                return false;
            }
            Engine.Step(0.02f);
            Thread.Sleep(1);
        }
        return true;
    }

    public static void Run(float seconds)
    {
        // Counts game time, not wall time, and never sleeps.
        for (float t = 0; t < seconds; t += 0.02f)
        {
            Engine.Step(0.02f);
        }
    }

    public static GameObject Find(string path)
    {
        return Util.ObjectFunc.GetGameObjectInGameObject(UI, path);
    }

    public static void Click(string path)
    {
        ExecuteEvents.Execute(Find(path), new PointerEventData(null) { clickCount = 1 }, ExecuteEvents.pointerClickHandler);
    }

    public static string Text(string path)
    {
        return Find(path).GetComponent<UnityEngine.UI.Text>().text;
    }

    public static bool Lobby()
    {
        return GamePage.Instance.CurPage == GamePageID.Lobby && UIManager.Instance.Lobby.IsShow();
    }

    // 서버 대역에 바로 묻는다 (프레임은 돌리지 않는다)
    public static Res Ask<Req, Res>(Req req) where Req : Packet.ReqBase where Res : Packet.ResBase
    {
        RequestDirect request = new RequestDirect();
        Res res = null;
        request.Request<Req, Res>("127.0.0.1", 9933, req, r => res = r);
        // Polls up to 5000 times with 1 ms sleeps, so for at least 5 s, and returns null if no
        // answer came.
        for (int i = 0; i < 5000 && res == null; i++)
        {
            request.Update();
            Thread.Sleep(1);
        }
        return res;
    }

    // 콘솔에 찍힌 것
    public static string Output(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try
        {
            action();
        }
        finally
        {
            // Console output is restored even if the action throws.
            Console.SetOut(console);
        }
        return text.ToString();
    }

    // Config.cfg 를 content 로 두고 돌린 뒤 원래대로 되돌린다
    public static void WithConfig(string content, Action test)
    {
        string path = Application.persistentDataPath + "/Config.cfg";
        string saved = File.Exists(path) ? File.ReadAllText(path) : null;
        File.WriteAllText(path, content);
        try
        {
            test();
        }
        finally
        {
            // No file existed before, so none is left behind.
            if (saved == null)
            {
                File.Delete(path);
            }
            else
            {
                File.WriteAllText(path, saved);
            }
        }
    }

    public static void Key(KeyCode key)
    {
        Engine.KeyDown(key);
        Engine.Step(0.02f);
        Engine.KeyUp(key);
    }
}
