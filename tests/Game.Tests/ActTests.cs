/*
 * Drives ActActor through ActDesc plays. Each test starts from Engine.Clear, builds descs from
 * Item lists with Desc and Timer, and advances time with Run, which steps a set number of frames
 * of 0.25 s by default. Counts of ActDesc objects show which played copies have been removed.
 */
using System.Globalization;
using UnityEngine;
using static ActDesc;

// A1: ActActor 가 씬에 둔 ActDesc 프리팹을 재생한다
public class ActTests
{
    public ActTests()
    {
        Engine.Clear();
    }

    /// <summary>
    /// Each call adds a new object to the scene, so every desc built here counts in later
    /// FindObjectsOfType&lt;ActDesc&gt; checks.
    /// </summary>
    static ActDesc Desc(string name, params Item[] items)
    {
        var desc = new GameObject(name).AddComponent<ActDesc>();
        desc.Items.AddRange(items);
        return desc;
    }

    static Item Timer(float end, float next = -1, bool loop = false)
    {
        return new Item { Type = ActType.Time, EndActionTime = end, NextActionTime = next, Loop = loop };
    }

    static void Run(int frames, float seconds = 0.25f)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Step(seconds);
        }
    }

    static ActActor Actor(out Animator anim)
    {
        var go = new GameObject("Actor");
        anim = go.AddComponent<Animator>();
        return go.AddComponent<ActActor>();
    }

    [Fact]
    public void PlayByNameMovesAnimatesAndEnds()
    {
        var actor = Actor(out Animator anim);
        var desc = Desc("Run",
            new Item { Type = ActType.Move, ID = "m", Speed = 2, EndTime = -1 },
            new Item { Type = ActType.PlayAnim, Name = "Drive", StartTime = 0.5f },
            Timer(1));
        actor.ActDescList.Add(desc);
        // The override sets item m to Speed 4 on the played copy only; the prefab must keep Speed
        // 2 and its PlayAnim must stay not Done.
        actor.Play("Run", new List<ModifyValues> { new ModifyValues { ID = "m", Param = "Speed", Value = "4" } });

        // In these two frames the ticks fall at 0 and 0.25 s, before the PlayAnim's StartTime of
        // 0.5, so Drive starts only on the third frame.
        Run(2);
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("Drive"));
        Run(1);
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Drive"));
        Run(4);
        // 0, .25, .5, .75, 1 의 다섯 틱 × 4 × .25, 1 초에 끝난다
        Assert.Equal(5, actor.transform.position.z, 3);
        Assert.Null(actor.GetCur());
        // 재생마다 복제본: 프리팹은 그대로, 복제본은 지워진다
        Assert.Single(Object.FindObjectsOfType<ActDesc>());
        Assert.Equal(2, desc.Items[0].Speed);
        Assert.False(desc.Items[1].Done);
    }

    [Fact]
    public void CurveMoveInFixedStepsThenRotateToTargetActiveAndRemove()
    {
        var actor = Actor(out _);
        var light = new GameObject("Light");
        light.transform.SetParent(actor.transform);
        actor.UpdateMode = ActUpdateMode.Fixed;
        actor.Play(Desc("Dash", new Item { Type = ActType.Move, MoveType = MoveType.Curve, EndTime = -1 }, Timer(5)));
        Run(1, 1.5f);
        // 곡선이 준 거리만큼만 간다
        Assert.Equal(1, actor.transform.position.z, 4);

        var target = new GameObject("Target");
        target.transform.position = actor.transform.position + new Vector3(5, 0, 0);
        actor.Play(Desc("Face",
            new Item { Type = ActType.Target, Object = target },
            new Item { Type = ActType.Rotate, EndTime = -1 },
            new Item { Type = ActType.Active, Name = "Light", Check = false },
            new Item { Type = ActType.Remove, StartTime = 1 }));
        // After 1.5 s Dash still has its 5 s timer running, so Face waits in the queue and Next
        // switches to it.
        actor.Next();
        Run(1, 0.5f);
        Assert.True((actor.transform.forward - Vector3.right).magnitude < 1e-4f);
        Assert.False(light.activeSelf);
        Assert.True(actor != null);
        // The Remove item's StartTime is 1, so the actor is alive after 0.5 s and gone after
        // another 0.6 s. A destroyed actor compares equal to null.
        Run(1, 0.6f);
        Assert.True(actor == null);
        // Only the Dash and Face prefabs are expected to remain, since the played copies go with
        // the actor.
        Assert.Equal(2, Object.FindObjectsOfType<ActDesc>().Length);
    }

    [Fact]
    public void RotateBeforeAnyTargetHoldsTheTick()
    {
        var actor = Actor(out Animator anim);
        actor.Play(Desc("Wait", new Item { Type = ActType.Rotate, EndTime = -1 }, new Item { Type = ActType.PlayAnim, Name = "Idle" }, Timer(-1)));
        // Without a Target item the Rotate has nothing to face and must hold back the items after
        // it: after three frames Idle is not playing and forward is unchanged.
        Run(3);
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("Idle"));
        Assert.True(actor.transform.forward == Vector3.forward);
    }

    [Fact]
    public void QueueRulesOfEndNextClearAndDisable()
    {
        var actor = Actor(out _);
        var idle = Desc("Idle", Timer(-1));
        actor.ActDescList.Add(idle);
        actor.Play("Missing");
        actor.Play((ActDesc)null);
        Assert.Null(actor.GetCur());

        actor.Play("Idle");
        var first = actor.GetCur();
        // With nothing queued, Next keeps the current play. A second Play queues a new copy
        // instead of replacing the current one, and the following Next moves to that copy.
        actor.Next();
        Assert.Same(first, actor.GetCur());
        actor.Play("Idle");
        Assert.Same(first, actor.GetCur());
        actor.Next();
        Assert.NotSame(first, actor.GetCur());
        Assert.Same(actor.GetCur(), actor.GetLast());
        actor.End();
        Assert.Null(actor.GetCur());
        Run(1);
        Assert.Single(Object.FindObjectsOfType<ActDesc>());

        actor.Play(idle);
        actor.ClearAndPlay("Idle");
        actor.Play("Idle");
        Run(1);
        // Three plays make three copies, and three descs including the prefab means only two
        // copies are left after a frame.
        Assert.Equal(3, Object.FindObjectsOfType<ActDesc>().Length);
        actor.gameObject.SetActive(false);
        Assert.Null(actor.GetCur());
        // Disabling the actor clears the current play at once, and a frame later every copy is
        // gone.
        Run(1);
        Assert.Single(Object.FindObjectsOfType<ActDesc>());
    }

    [Fact]
    public void TimeLoopNextPlayActionAndSound()
    {
        var actor = Actor(out Animator anim);
        actor.ActDescList.Add(Desc("Wave", new Item { Type = ActType.PlayAnim, Name = "Wave" }, Timer(0.5f, -1, true)));
        var horn = Desc("Horn", new Item { Type = ActType.PlaySound, Name = "GetItem" }, Timer(-1));
        actor.Play(Desc("Go",
            new Item { Type = ActType.PlayAction, ActionType = ActionType.Name, Name = "Wave" },
            new Item { Type = ActType.PlayAction, Object = horn.gameObject },
            Timer(-1, 0.5f)));
        Run(1);
        // Both PlayAction items queue copies on the first frame, Wave before Horn, so the last in
        // the queue is Horn's clone.
        Assert.Equal("Horn(Clone)", actor.GetLast().Desc.name);
        Run(3);
        // .5 초에 Next: Wave 가 돌아 애니를 튼다
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        anim.Play("Other");
        Run(3);
        // 반복하면 Done 이 풀려 다시 튼다
        Assert.True(anim.GetCurrentAnimatorStateInfo(0).IsName("Wave"));
        actor.End();
        Run(1);
        Assert.Contains(Object.FindObjectsOfType<BattleSound>(), s => s.name == "BattleSound_GetItem");
    }

    [Fact]
    public void ModifyValuesOverrideItemsAndEffectsOfTheCopyOnly()
    {
        var actor = Actor(out Animator anim);
        var desc = Desc("Hit",
            new Item { Type = ActType.PlayAnim, ID = "a", Name = "Hit" },
            new Item { Type = ActType.Move, ID = "m", Speed = 1, EndTime = -1, Effects = { new ActDesc.Effect { ID = "e" } } },
            Timer(-1));
        // A later override of the same ID and Param wins, so Speed ends at 8, and an empty Value
        // or Param is skipped. Use 0 stops item a's Hit animation, and effect e gets Rate 50 on
        // the copy while the prefab keeps 100.
        actor.Play(desc, new List<ModifyValues>
        {
            new ModifyValues { ID = "a", Param = "Use", Value = "0" },
            new ModifyValues { ID = "m", Param = "Speed", Value = "3" },
            new ModifyValues { ID = "m", Param = "Speed", Value = "8" },
            new ModifyValues { ID = "m", Param = "Speed", Value = "" },
            new ModifyValues { ID = "m", Param = "", Value = "9" },
            new ModifyValues { ID = "e", Param = "Rate", Value = "50" },
        });
        var copy = actor.GetCur().Desc;
        Assert.Equal(8, copy.Items[1].Speed);
        Assert.Equal(50, copy.Items[1].Effects[0].Rate);
        Assert.Equal(100, desc.Items[1].Effects[0].Rate);
        Run(2);
        Assert.False(anim.GetCurrentAnimatorStateInfo(0).IsName("Hit"));
        // Two ticks, at 0 and 0.25 s, at Speed 8 for 0.25 s each give 2 × 8 × 0.25 = 4.
        Assert.Equal(4, actor.transform.position.z, 3);

        // 소수점은 기기의 문화권과 상관없이 점이다
        CultureInfo culture = CultureInfo.CurrentCulture;
        // de-DE writes decimals with a comma, so a parse that followed the current culture would
        // not give 2.5. The finally puts the culture back even if Play throws.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            actor = Actor(out anim);
            actor.Play(desc, new List<ModifyValues> { new ModifyValues { ID = "m", Param = "Speed", Value = "2.5" }, new ModifyValues { ID = "e", Param = "Rate", Value = "0.5" } });
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }
        Assert.Equal(2.5f, actor.GetCur().Desc.Items[1].Speed);
        Assert.Equal(0.5f, actor.GetCur().Desc.Items[1].Effects[0].Rate);
    }
}
