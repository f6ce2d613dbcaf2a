// The start: does the engine's part, as the main scene would hold it, and runs frames; typed lines
// drive the UI (see README.md).
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Play
{
    /// <summary>
    /// Root of the UI tree that Find and Show walk, so CreateScene must run before any command.
    /// </summary>
    public static GameObject UI;

    public static void Main()
    {
        CreateScene();

        // A background thread feeds console lines into this queue so the frame loop never waits on
        // input; CompleteAdding at the end of input lets the loop finish.
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() =>
        {
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                lines.Add(line);
            }
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();

        Stopwatch clock = Stopwatch.StartNew();
        double last = 0, waitUntil = 0;
        while (true)
        {
            double now = clock.Elapsed.TotalSeconds;
            // Each frame steps by the real seconds elapsed, about 16 ms plus the time the step and
            // any command took.
            Engine.Step((float)(now - last));
            last = now;
            string command;
            // Frames keep running during a wait, and a command is taken only after waitUntil;
            // "wait 2" followed by "click X" clicks about two seconds later.
            if (now >= waitUntil && lines.TryTake(out command))
            {
                waitUntil = now + Run(command);
            }
            else if (now >= waitUntil && lines.IsCompleted)
            {
                // Reached only after input has ended, the queue is empty and no wait is pending.
                return;
            }
            Thread.Sleep(16);
        }
    }

    // 메인 씬이 가진 것: 카메라, UI 루트, UIManager/GamePage/Client (빌드의 인스펙터 값으로)
    public static Client CreateScene()
    {
        GameObject camera = new GameObject("GameCamera");
        camera.AddComponent<Camera>();
        camera.AddComponent<Animator>();
        camera.AddComponent<GameCamera>();
        UI = new GameObject("UI");
        GameObject game = new GameObject("Game");
        game.AddComponent<UIManager>().UI = UI;
        game.AddComponent<GamePage>();
        Client client = game.AddComponent<Client>();
        client.AdInfoURL = new Uri(Path.Combine(Root(), "stubs", "patch", "Ads", "Info.txt")).AbsoluteUri;
        client.AudioMixer = new AudioMixer();
        Object.DontDestroyOnLoad(camera);
        Object.DontDestroyOnLoad(UI);
        Object.DontDestroyOnLoad(game);
        return client;
    }

    // 저장소 폴더 (stubs/patch 가 있는 곳)
    static string Root()
    {
        DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory);
        // Walks up from the program's folder to the first one holding stubs/patch; if no folder up
        // to the root has it, dir becomes null and the loop throws.
        while (!Directory.Exists(Path.Combine(dir.FullName, "stubs", "patch")))
        {
            dir = dir.Parent;
        }
        return dir.FullName;
    }

    // 명령 하나, 기다릴 초를 돌려준다
    static double Run(string line)
    {
        // Only the first space splits, so "click A/B C" gives the command click and the path "A/B
        // C".
        string[] words = line.Trim().Split(' ', 2);
        string arg = words.Length > 1 ? words[1] : string.Empty;
        PointerEventData data = new PointerEventData(null) { clickCount = 1 };
        switch (words[0])
        {
            case "click": Execute(arg, data, ExecuteEvents.pointerClickHandler); break;
            case "down": Execute(arg, data, ExecuteEvents.pointerDownHandler); break;
            case "up": Execute(arg, data, ExecuteEvents.pointerUpHandler); break;
            case "key":
                // A key is pressed down, stepped once with zero time so the frame sees it, then
                // released; an unknown key name makes Enum.Parse throw out of the loop.
                Engine.KeyDown(Enum.Parse<KeyCode>(arg));
                Engine.Step(0);
                Engine.KeyUp(Enum.Parse<KeyCode>(arg));
                break;
            case "hold": Engine.KeyDown(Enum.Parse<KeyCode>(arg)); break;
            case "release": Engine.KeyUp(Enum.Parse<KeyCode>(arg)); break;
            // The seconds become the delay before the next command and are parsed with a dot in
            // any culture, for example "wait 0.5".
            case "wait": return double.Parse(arg, System.Globalization.CultureInfo.InvariantCulture);
            case "show": Show(UI, string.Empty); break;
            case "quit": Environment.Exit(0); break;
            default: Console.WriteLine("? " + line); break;
        }
        return 0;
    }

    static void Execute<T>(string path, BaseEventData data, ExecuteEvents.EventFunction<T> handler) where T : IEventSystemHandler
    {
        GameObject target = Find(path);
        // An inactive object is reported as missing, the same as one that was not found.
        if (target == null || !target.activeInHierarchy)
        {
            Console.WriteLine("no " + path);
            return;
        }
        ExecuteEvents.Execute(target, data, handler);
    }

    // 경로의 오브젝트, "Name#2" 는 그 이름의 두 번째 자식
    static GameObject Find(string path)
    {
        Transform at = UI.transform;
        foreach (string segment in path.Split('/'))
        {
            string[] part = segment.Split('#');
            // n counts matches of the name among the direct children, so "Button#2" picks the
            // second child named Button and a plain name picks the first.
            int n = part.Length > 1 ? int.Parse(part[1]) : 1;
            Transform next = null;
            foreach (Transform child in at)
            {
                if (child.name == part[0] && --n == 0)
                {
                    next = child;
                    break;
                }
            }
            if (next == null)
            {
                return null;
            }
            at = next;
        }
        return at.gameObject;
    }

    static void Show(GameObject obj, string indent)
    {
        foreach (Transform child in obj.transform)
        {
            // An object that is itself inactive is skipped along with all of its children.
            if (!child.gameObject.activeSelf)
            {
                continue;
            }
            Text text = child.GetComponent<Text>();
            // Prints each name with two spaces of indent per level, followed by its Text after a
            // colon when that text is not empty.
            Console.WriteLine(indent + child.name + (text != null && text.text != string.Empty ? ": " + text.text : string.Empty));
            Show(child.gameObject, indent + "  ");
        }
    }
}
