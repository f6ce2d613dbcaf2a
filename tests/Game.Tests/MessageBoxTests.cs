/*
 * Drives a running game scene through the message box queue and the Escape key, checking UI object
 * paths, active flags and label text. The first test queues three boxes in one frame. It checks
 * that the text on screen belongs to the head of the queue, that each click answers that box's
 * callback in queue order, and that CloseAll answers both the open box and the waiting one. The
 * second test follows Escape through open boxes, the lobby quit prompt, the wait screen and the
 * Achieve and Setting pages.
 */
using UnityEngine;

public class MessageBoxTests
{
    [Fact]
    public void QueuedBoxesShowOneAtATimeAndAnswerTheirCallbacks()
    {
        GameScene.Start("box-" + Guid.NewGuid());
        Assert.True(GameScene.Until(GameScene.Lobby));
        List<string> answers = new List<string>();
        foreach (string box in new[] { "A", "B", "C" })
        {
            // Only A is an OK box, so the visible button set tells which box is at the head. A C#
            // foreach gives each pass a fresh box variable, so each callback tags its answer with
            // its own letter.
            UIMessageBox.Show(box == "A" ? UIMessageBox.ShowType.OK : UIMessageBox.ShowType.YesNo, box, r => answers.Add(box + r));
        }
        // Nothing shows until frames run, and 0.1 s of frames lets the queue put A on screen.
        GameScene.Run(0.1f);
        Assert.Equal("A", GameScene.Text("MessageBox/Box/Text"));
        Assert.True(GameScene.Find("MessageBox/Box/OK").activeSelf);
        Assert.False(GameScene.Find("MessageBox/Box/Yes").activeSelf);
        GameScene.Click("MessageBox/Box/OK");
        GameScene.Run(0.1f);
        // Clicking OK closes A, and the next frames bring B up in its place.
        Assert.Equal("B", GameScene.Text("MessageBox/Box/Text"));
        Assert.False(GameScene.Find("MessageBox/Box/OK").activeSelf);
        Assert.True(GameScene.Find("MessageBox/Box/No").activeSelf);
        GameScene.Click("MessageBox/Box/Yes");
        GameScene.Run(0.1f);
        Assert.Equal("C", GameScene.Text("MessageBox/Box/Text"));
        GameScene.Click("MessageBox/Box/No");
        GameScene.Run(0.1f);
        // The callbacks fire in click order, each joining the letter and the button, so A's OK
        // becomes "AOK".
        Assert.Equal(new[] { "AOK", "BYes", "CNo" }, answers);
        // Once the queue is empty, the MessageBox object is gone from the scene rather than
        // hidden.
        Assert.Null(GameScene.Find("MessageBox"));
        // CloseAll: 보이는 것도 기다리는 것도 닫는 답 (OK 상자는 OK, 예/아니오 상자는 No)
        answers.Clear();
        UIMessageBox.Show(UIMessageBox.ShowType.OK, "D", r => answers.Add("D" + r));
        UIMessageBox.Show(UIMessageBox.ShowType.YesNo, "E", r => answers.Add("E" + r));
        GameScene.Run(0.1f);
        // D is on screen and E is still waiting when CloseAll runs, and the expected list shows D
        // answered before E.
        UIMessageBox.CloseAll();
        GameScene.Run(0.1f);
        Assert.Equal(new[] { "DOK", "ENo" }, answers);
        Assert.Null(GameScene.Find("MessageBox"));
    }

    [Fact]
    public void EscapeClosesAPopupAsksToQuitInTheLobbyAndGoesBackFromAPage()
    {
        GameScene.Start("back-" + Guid.NewGuid());
        Assert.True(GameScene.Until(GameScene.Lobby));
        List<UIMessageBox.RetType> answers = new List<UIMessageBox.RetType>();
        // Passing answers.Add as the callback records the raw RetType values.
        UIMessageBox.Show(UIMessageBox.ShowType.OK, "A", answers.Add);
        UIMessageBox.Show(UIMessageBox.ShowType.YesNo, "B", answers.Add);
        // Each pass runs frames first so that the head box is up before Escape answers it.
        for (int i = 0; i < 2; i++)
        {
            GameScene.Run(0.1f);
            GameScene.Key(KeyCode.Escape);
        }
        GameScene.Run(0.1f);
        Assert.Equal(new[] { UIMessageBox.RetType.OK, UIMessageBox.RetType.No }, answers);
        Assert.Null(GameScene.Find("MessageBox"));
        // 로비에서는 종료를 묻는다: No 면 남는다 (Yes 는 프로세스를 끝내므로 손으로만)
        GameScene.Key(KeyCode.Escape);
        GameScene.Run(0.1f);
        Assert.Equal(GameUtil.GetString(101), GameScene.Text("MessageBox/Box/Text"));
        Assert.True(GameScene.Find("MessageBox/Box/Yes").activeSelf);
        GameScene.Click("MessageBox/Box/No");
        GameScene.Run(0.1f);
        Assert.Null(GameScene.Find("MessageBox"));
        Assert.True(GameScene.Lobby());
        // 대기 화면 중에는 무시
        GameUtil.ShowWait(true);
        GameScene.Key(KeyCode.Escape);
        GameScene.Run(0.1f);
        Assert.Null(GameScene.Find("MessageBox"));
        // The wait screen is turned off before the page checks, since Escape would be ignored
        // there too.
        GameUtil.ShowWait(false);
        foreach (string page in new[] { "Achieve", "Setting" })
        {
            GameScene.Click("Lobby/Box/Top/" + page);
            GameScene.Run(0.1f);
            Assert.False(GameScene.Lobby());
            GameScene.Key(KeyCode.Escape);
            GameScene.Run(0.1f);
            Assert.True(GameScene.Lobby());
            // Going back hides the page object rather than destroying it, so Find still returns it
            // with activeSelf false.
            Assert.False(GameScene.Find(page).activeSelf);
        }
    }
}
