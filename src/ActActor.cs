/*
 * Component that queues Act instances and drives the one at the head of the queue from Update or
 * FixedUpdate, as UpdateMode selects. Play copies an ActDesc, wraps it in an Act with optional
 * overrides and appends it, while End, Next and Clear end acts and remove them. Running acts call
 * back into PlayAnim, SetActive, RemoveActor, End and Next, and subclasses can override the
 * virtual ones to change those effects.
 */
using System.Collections.Generic;
using UnityEngine;

//------------------------------------------------------
public class ActActor : MonoBehaviour
{
    //------------------------------------------------------
    public ActUpdateMode UpdateMode;
    public Animator Anim;
    public List<ActDesc> ActDescList = new List<ActDesc>();
    public Transform Center;

    //------------------------------------------------------
    private List<Act> Acts = new List<Act>();

    //------------------------------------------------------
    void Start()
	{
        // Falls back to this GameObject's Animator and transform when none are assigned; Center is
        // where DrawGizmos places hit spheres.
        if(Anim == null)
        {
            Anim = GetComponent<Animator>();
        }

        if(Center == null)
        {
            Center = this.transform;
        }
    }

    //------------------------------------------------------
    void OnDisable()
    {
        // Disabling the component ends every queued act and destroys each act's description
        // instance.
        Clear();
    }

	//------------------------------------------------------
	void Update()
	{
        if(UpdateMode != ActUpdateMode.Frame)
        {
            return;
        }

        var act = GetCur();
        if(act != null)
        {
            act.Update(Time.deltaTime);
        }
	}

    //------------------------------------------------------
    void FixedUpdate()
    {
        if (UpdateMode != ActUpdateMode.Fixed)
        {
            return;
        }

        var act = GetCur();
        if (act != null)
        {
            act.Update(Time.fixedDeltaTime);
        }
    }

    //------------------------------------------------------
    public Act GetCur()
    {
        if(Acts.Count <= 0)
        {
            return null;
        }
        return Acts[0];
    }

    public Act GetLast()
    {
        if (Acts.Count <= 0)
        {
            return null;
        }
        return Acts[Acts.Count - 1];
    }

    /// <summary>
    /// Ends the head act even when it is the only one, which leaves the queue empty.
    /// </summary>
    public void End()
    {
        if(Acts.Count <= 0)
        {
            return;
        }

        Acts[0].OnEnd();
        Acts.RemoveAt(0);
    }

    /// <summary>
    /// Advances only when another act is waiting, so a lone act keeps running.
    /// </summary>
    public void Next()
    {
        if (Acts.Count <= 1)
        {
            return;
        }

        Acts[0].OnEnd();
        Acts.RemoveAt(0);
    }

    public void Clear()
    {
        foreach(var act in Acts)
        {
            act.OnEnd();
        }

        Acts.Clear();
    }

    //------------------------------------------------------
    public void Play(string name)
    {
        Play(name, null);
    }

    public void Play(string name, List<ModifyValues> values)
    {
        if(ActDescList == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(name))
        {
            return;
        }

        // Matches by GameObject name; when nothing matches, find is null and the overload below
        // does nothing.
        var find = ActDescList.Find(i => i.name == name);
        Play(find, values);
    }

    public void Play(ActDesc desc)
    {
        Play(desc, null);
    }

    public void Play(ActDesc desc, List<ModifyValues> values)
    {
        if (desc == null)
        {
            return;
        }

        if (desc.gameObject == null)
        {
            return;
        }

        // Each play instantiates its own copy, so Done flags and overrides never touch the listed
        // ActDesc.
        var inst = Object.Instantiate(desc.gameObject);

        Act act = new Act();
        act.Desc = inst.GetComponent<ActDesc>();
        act.Actor = this;
        act.Values = values;
        act.OnBegin();

        Acts.Add(act);
    }

    public void ClearAndPlay(string actname)
    {
        Clear();
        Play(actname);
    }

    public void ClearAndPlay(string actname, List<ModifyValues> values)
    {
        Clear();
        Play(actname, values);
    }

    public void Stop()
    {
        Clear();
    }

    //------------------------------------------------------
    public virtual void PlayAnim(string aniname, float fade)
    {
        if(Anim != null)
        {
            // Fade is passed as CrossFade's normalized transition duration, on layer -1, with no
            // time offset.
            Anim.CrossFade(aniname, fade, -1, 0.0f);
        }
    }

    public virtual void SetActive(string path, bool active)
    {
        var target = Util.ObjectFunc.GetGameObjectInGameObject(this.gameObject, path);
        if(target == null)
        {
            return;
        }
        target.SetActive(active);
    }

    public virtual void RemoveActor()
    {
        Clear();
        Object.Destroy(this.gameObject);
    }
}
