/*
 * Checks the UI widgets and GameSpeed by sending pointer events straight to objects with
 * ExecuteEvents and stepping the engine by fixed amounts. Receiver records the message names that
 * widgets send to their Target. Tap and Press build click, down and up events. Because GameSpeed
 * is a shared instance, tests that change it restore it in finally.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

// W1: UI 위젯, S1: 게임 속도
public class WidgetTests
{
    // 버튼이 보내는 메시지를 적는다
    public class Receiver : MonoBehaviour
    {
        /// <summary>
        /// Names of the messages received, in the order they arrived.
        /// </summary>
        public List<string> Got = new List<string>();
        /// <summary>
        /// The argument from the last message.
        /// </summary>
        public object Arg;

        /// <summary>
        /// These private handlers are reached only through the names the widgets are given.
        /// </summary>
        void Click(object v) { Got.Add("Click"); Arg = v; }
        void Double(object v) { Got.Add("Double"); Arg = v; }
        void Down(object v) { Got.Add("Down"); Arg = v; }
        void Up(object v) { Got.Add("Up"); Arg = v; }
    }

    public WidgetTests()
    {
        // xUnit builds a new instance for each test, so every test starts with an empty scene.
        Engine.Clear();
    }

    static void Tap(GameObject go, int count = 1)
    {
        // clickCount decides between a click and a double click.
        ExecuteEvents.Execute(go, new PointerEventData(null) { clickCount = count }, ExecuteEvents.pointerClickHandler);
    }

    static void Press(GameObject go, bool down)
    {
        if (down)
        {
            ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerDownHandler);
        }
        else
        {
            ExecuteEvents.Execute(go, new PointerEventData(null), ExecuteEvents.pointerUpHandler);
        }
    }

    [Fact]
    public void ButtonSendsClickDoubleDownUpAndTogglesLists()
    {
        var target = new GameObject("Panel").AddComponent<Receiver>();
        var go = new GameObject("Button");
        var anim = go.AddComponent<Animator>();
        var button = go.AddComponent<UIButton>();
        GameObject on = new GameObject("On"), off = new GameObject("Off"), show = new GameObject("Show"), hide = new GameObject("Hide");
        show.SetActive(false);
        button.Target = target.gameObject;
        button.Click = "Click";
        button.DoubleClick = "Double";
        button.PointDn = "Down";
        button.PointUp = "Up";
        button.EnableObject = on;
        button.DisableObject = off;
        button.ShowObjects.Add(show);
        button.HideObjects.Add(hide);
        // The first step runs the button's setup, which shows EnableObject and hides
        // DisableObject.
        Engine.Step(0.1f);
        Assert.True(on.activeSelf);
        Assert.False(off.activeSelf);

        Tap(go, 1);
        Tap(go, 2);
        Tap(go, 3);
        // A third tap sends nothing, and both messages pass the button's own GameObject.
        Assert.Equal(new[] { "Click", "Double" }, target.Got);
        Assert.Same(go, target.Arg);
        Assert.True(show.activeSelf);
        Assert.False(hide.activeSelf);
        // A click is expected to spawn a UISound named UISound_Click.
        Assert.Contains(Object.FindObjectsOfType<UISound>(), s => s.name == "UISound_Click");
        Press(go, true);
        // Pointer down switches the Animator to Pressed, and pointer up switches it back to
        // Normal.
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Pressed"));
        Press(go, false);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Normal"));
        Assert.Equal(new[] { "Click", "Double", "Down", "Up" }, target.Got);

        // 꺼진 버튼은 아무것도 하지 않는다
        button.SetEnable(false);
        Assert.False(on.activeSelf);
        Assert.True(off.activeSelf);
        show.SetActive(false);
        Tap(go);
        Press(go, true);
        Press(go, false);
        Assert.Equal(4, target.Got.Count);
        Assert.False(show.activeSelf);

        // 더블 클릭이 없으면 연속 클릭도 Click
        button.SetEnable(true);
        button.DoubleClick = null;
        Tap(go, 2);
        // With no DoubleClick set, a double tap is sent as a plain Click.
        Assert.Equal("Click", target.Got[4]);
    }

    [Fact]
    public void CheckTogglesAndHoldFiresOnUnscaledTimeWhilePaused()
    {
        var target = new GameObject("Panel").AddComponent<Receiver>();
        var check = new GameObject("Check").AddComponent<UIButtonCheck>();
        var mark = new GameObject("Mark");
        mark.SetActive(false);
        check.Target = target.gameObject;
        check.Click = "Click";
        check.ShowObjects.Add(mark);
        var hold = new GameObject("Hold").AddComponent<UIButtonHold>();
        hold.Target = target.gameObject;
        hold.HoldDn = "Down";
        hold.HoldUp = "Up";
        Engine.Step(0.1f);
        // The check starts on, so its ShowObjects are shown after setup.
        Assert.True(mark.activeSelf);

        Tap(check.gameObject);
        Assert.False(check.GetCheck());
        Assert.False(mark.activeSelf);
        // Each tap flips the check and sends its new state as the argument.
        Assert.Equal(false, target.Arg);
        Tap(check.gameObject);
        Assert.True(mark.activeSelf);
        Assert.Equal(true, target.Arg);

        // Pausing sets the time scale to 0, so the hold has to count unscaled time.
        GameSpeed.Instance.Pause = true;
        try
        {
            // 놓기 전에 HoldTime 이 안 지나면 아무것도 없다
            Press(hold.gameObject, true);
            Engine.Step(0.5f);
            Press(hold.gameObject, false);
            // The two Click messages come from the check taps above.
            Assert.Equal(2, target.Got.Count);
            Press(hold.gameObject, true);
            Engine.Step(0.6f);
            Engine.Step(0.6f);
            Engine.Step(0.6f);
            Press(hold.gameObject, false);
            // A 1.8 s hold passes HoldTime while the 0.5 s hold did not. Down fires during the
            // hold and Up fires on release.
            Assert.Equal(new[] { "Click", "Click", "Down", "Up" }, target.Got);
        }
        finally
        {
            GameSpeed.Instance.SetDefault();
        }
    }

    [Fact]
    public void TextWidgetsShowValuesFramesAndStrings()
    {
        var value = new GameObject("Value");
        var text = value.AddComponent<Text>();
        var ani = value.AddComponent<UIAniValue>();
        Engine.Step(0.1f);
        // SetValue shows the number on the next step.
        ani.SetValue(10);
        Engine.Step(0.1f);
        Assert.Equal("10", text.text);
        ani.SetValueAni(110);
        Engine.Step(0.1f);
        // Worked example: moving from 10 to 110, one 0.1 s step shows 60, halfway. By the third
        // step it reads 110 and stops there.
        Assert.Equal("60", text.text);
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        Assert.Equal("110", text.text);

        // 첫 프레임을 바로 세고 1 초 동안은 그대로 둔다
        var fps = new GameObject("Fps");
        var fpsText = fps.AddComponent<Text>();
        fps.AddComponent<UIFramePerSeconds>();
        Engine.Step(0.1f);
        Engine.Step(0.1f);
        // After two frames the text is "1".
        Assert.Equal("1", fpsText.text);

        Tables.Instance.TableString.Load("[{\"ID\":990001,\"Korean\":\"Go\",\"English\":\"Go\"}]");
        var labels = new Text[3];
        for (int i = 0; i < 3; i++)
        {
            var go = new GameObject("Label");
            labels[i] = go.AddComponent<Text>();
            labels[i].text = "Keep";
            var ui = go.AddComponent<UIString>();
            // Only 990001 is in the loaded table.
            ui.StrID = i == 0 ? 990001 : 990002;
            ui.Default = i == 1;
        }
        Engine.Step(0.1f);
        // The missing id keeps the existing text when Default is set, and empties it otherwise.
        Assert.Equal(new[] { "Go", "Keep", "" }, labels.Select(t => t.text));
        labels[2].GetComponent<UIString>().StrID = 990001;
        // SetupAll refreshes labels whose id has changed.
        UIString.SetupAll();
        Assert.Equal("Go", labels[2].text);
    }

    [Fact]
    public void ScrollSnapCentresAChildClampedAndEasesAfterDrag()
    {
        var view = new GameObject("View").AddComponent<RectTransform>();
        view.sizeDelta = new Vector2(800, 100);
        var snap = view.gameObject.AddComponent<UIScrollRectSnap>();
        var grid = new GameObject("Grid").AddComponent<RectTransform>();
        // The view is 800 wide and the grid is 1000 wide.
        grid.SetParent(view);
        grid.sizeDelta = new Vector2(1000, 100);
        var items = new GameObject[5];
        for (int i = 0; i < 5; i++)
        {
            var rt = new GameObject("Item" + i).AddComponent<RectTransform>();
            rt.SetParent(grid);
            // Item centres are at 100, 300, 500, 700 and 900.
            rt.anchoredPosition = new Vector2(100 + 200 * i, 0);
            rt.sizeDelta = new Vector2(200, 100);
            items[i] = rt.gameObject;
        }
        snap.Grid = grid;
        snap.Center = true;

        snap.SetCenter(items[2]);
        // Worked example: the view centre is at 400, and 400 − 500 = -100.
        Assert.Equal(-100, grid.anchoredPosition.x, 3);
        snap.SetCenter(view.gameObject);
        // An object that is not an item leaves the grid where it is.
        Assert.Equal(-100, grid.anchoredPosition.x, 3);
        snap.Clamp = true;
        snap.SetCenter(items[0]);
        // With Clamp on, item 0 would need +300 and is held at 0. Item 4 would need -500 and is
        // held at 800 − 1000 = -200.
        Assert.Equal(0, grid.anchoredPosition.x, 3);
        snap.SetCenter(items[4]);
        Assert.Equal(-200, grid.anchoredPosition.x, 3);

        // 끌기를 놓으면 가운데 아이템으로 다가가고, 다시 끌면 멈춘다
        snap.Clamp = false;
        grid.anchoredPosition = new Vector2(-250, 0);
        ExecuteEvents.Execute(view.gameObject, new PointerEventData(null), ExecuteEvents.endDragHandler);
        Engine.Step(0.025f);
        // From -250 the nearest centred item is at 700, so the target is -300. One 0.025 s step
        // covers half the gap.
        Assert.Equal(-275, grid.anchoredPosition.x, 3);
        ExecuteEvents.Execute(view.gameObject, new PointerEventData(null), ExecuteEvents.dragHandler);
        Engine.Step(0.025f);
        // A new drag stops the easing.
        Assert.Equal(-275, grid.anchoredPosition.x, 3);
        ExecuteEvents.Execute(view.gameObject, new PointerEventData(null), ExecuteEvents.endDragHandler);
        Engine.Step(0.1f);
        Assert.Equal(-300, grid.anchoredPosition.x, 3);

        snap.Center = false;
        grid.anchoredPosition = new Vector2(-250, 0);
        ExecuteEvents.Execute(view.gameObject, new PointerEventData(null), ExecuteEvents.endDragHandler);
        snap.Center = true;
        Engine.Step(0.1f);
        // With Center off at drag end, no easing starts even after Center is turned back on.
        Assert.Equal(-250, grid.anchoredPosition.x, 3);
    }

    [Fact]
    public void GradientColoursVerticesByHeight()
    {
        var gradient = new GameObject("Label").AddComponent<UIGradient>();
        var vh = new VertexHelper();
        foreach (float y in new[] { 5f, 0f, 10f })
        {
            vh.AddVert(new UIVertex { position = new Vector3(0, y, 0) });
        }
        gradient.ModifyMesh(vh);
        var v = new UIVertex();
        byte[] reds = new byte[3];
        for (int i = 0; i < 3; i++)
        {
            vh.PopulateUIVertex(ref v, i);
            reds[i] = v.color.r;
        }
        // Worked example: heights run from 0 to 10, so y=5 gives 255·0.5 ≈ 127, y=0 gives 0, and
        // y=10 gives 255.
        Assert.Equal(new byte[] { 127, 0, 255 }, reds);

        gradient.enabled = false;
        vh.SetUIVertex(new UIVertex { position = new Vector3(0, 10, 0) }, 2);
        gradient.ModifyMesh(vh);
        vh.PopulateUIVertex(ref v, 2);
        // When disabled, ModifyMesh leaves the vertex colour untouched.
        Assert.Equal(0, v.color.r);
    }

    [Fact]
    public void DebugPanelListsLogLinesUpToMaxAndToggles()
    {
        var manager = new GameObject("Manager").AddComponent<UIManager>();
        manager.UI = new GameObject("UI");
        manager.Debug.Show(true);
        // MaxLine caps the list, so only the two newest lines stay.
        manager.Debug.GetComponent<UIDebug>().MaxLine = 2;
        UIDebug.Log("one");
        UIDebug.Log("two");
        UIDebug.Log("three");
        Engine.Step(0.1f);
        var content = manager.Debug.GetGameObject("Box/List/View/Content").transform;
        Assert.Equal(2, content.childCount);
        Assert.Equal("three", content.GetChild(1).GetComponent<Text>().text);

        var button = manager.Debug.GetGameObject("Show");
        // The Show button toggles the Box on each tap.
        Tap(button);
        Assert.False(manager.Debug.GetGameObject("Box").activeSelf);
        Tap(button);
        Assert.True(manager.Debug.GetGameObject("Box").activeSelf);

        // 한 프레임 안에 닫고 다시 열어도 보인다
        manager.Debug.Show(false);
        manager.Debug.Show(true);
        Engine.Step(0.1f);
        // Closing and reopening within one frame must leave the panel visible.
        Assert.True(manager.Debug.IsShow());
    }

    [Fact]
    public void GameSpeedSetsTimeScale()
    {
        var speed = GameSpeed.Instance;
        try
        {
            var gone = new GameObject("Gone").AddComponent<RemoveAtTime>();
            speed.SpeedValue = 2;
            Assert.Equal(2, Time.timeScale);
            speed.CutScene = true;
            // CutScene forces 1 over the speed value, and Pause forces 0 over both.
            Assert.Equal(1, Time.timeScale);
            speed.Pause = true;
            Assert.Equal(0, Time.timeScale);
            for (int i = 0; i < 10; i++)
            {
                Engine.Step(0.25f);
            }
            // At time scale 0, 2.5 s of steps do not advance the timer.
            Assert.True(gone != null);
            speed.Pause = false;
            speed.CutScene = false;
            Assert.Equal(2, Time.timeScale);
            Engine.Step(0.25f);
            // Worked example: 0.25 s at double speed is 0.5 scaled seconds, so the object is still
            // there.
            Assert.True(gone != null);
            Engine.Step(0.25f);
            Engine.Step(0.25f);
            // 2 배속: 0.75 초에 1 초가 지난다
            Assert.True(gone == null);
            speed.SetDefault();
            Assert.Equal(1, Time.timeScale);
        }
        finally
        {
            // Restored in finally so a failed assert does not leave the time scale changed for
            // later tests.
            speed.SetDefault();
        }
    }
}
