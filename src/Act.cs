/*
 * Runs one instance of an ActDesc timeline for an ActActor. OnBegin applies the caller's
 * ModifyValues overrides to the instance's items and effects. After that, the actor calls Update
 * each tick with a delta time. Enabled items fire, move or rotate once the elapsed time passes
 * their StartTime, and Time items end, advance or loop the act. Items share the Target chosen by a
 * Target item, and their Done flags keep one-shot items from firing twice until a loop resets
 * them. OnEnd destroys the instanced description, so an Act is used once and then dropped.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

[System.Serializable]
public class Act
{
    //------------------------------------------------------
    public ActActor Actor;
    /// <summary>
    /// The copy instantiated by ActActor.Play, so overrides and Done flags change only this act's
    /// copy and never the listed ActDesc.
    /// </summary>
    public ActDesc Desc;
    /// <summary>
    /// Overrides matched to items and effects by ID. It may be null, and it is passed unchanged to
    /// acts started by PlayAction items.
    /// </summary>
    public List<ModifyValues> Values;

    //------------------------------------------------------
    private float UpdateTime = 0.0f;

    /// <summary>
    /// Set when a Target item fires and read by Rotate and EndActionAtTarget; it stays null until
    /// then.
    /// </summary>
    private GameObject Target;
    private List<GameObject> RemoveAttachObjects = new List<GameObject>();

    //------------------------------------------------------
    public void OnBegin()
    {
        // Both Desc and Actor must be assigned before OnBegin, as ActActor.Play does; otherwise no
        // overrides are applied.
        if(Desc == null)
        {
            return;
        }

        if (Actor == null)
        {
            return;
        }

        SetupValues();
    }

    public void OnEnd()
    {
        if (Desc == null)
        {
            return;
        }

        if (Actor == null)
        {
            return;
        }

        // Destroys each attached object that is still alive, then the instanced description
        // itself, so this Act must not be updated after OnEnd.
        foreach(var obj in RemoveAttachObjects)
        {
            if(obj != null)
            {
                Object.Destroy(obj);
            }
        }

        Object.Destroy(Desc.gameObject);
    }

    /// <summary>
    /// Applies overrides in two passes, items first and then their effects. Entries are applied in
    /// list order, so when two share an ID and Param the later one wins, and an unknown Param is
    /// ignored. Example: an entry whose ID matches an item, with Param "Speed" and Value "2.5",
    /// sets that item's Speed to 2.5.
    /// </summary>
    private void SetupValues()
    {
        if(Values == null)
        {
            return;
        }

        if(Values.Count == 0)
        {
            return;
        }

        foreach (var item in Desc.Items)
        {
            if (string.IsNullOrEmpty(item.ID))
            {
                continue;
            }

            // Takes every override whose ID matches this item, not just the first.
            var modis = Values.FindAll(f => f.ID == item.ID);
            foreach(var m in modis)
            {
                if (string.IsNullOrEmpty(m.Param))
                {
                    continue;
                }

                if (string.IsNullOrEmpty(m.Value))
                {
                    continue;
                }

                switch(m.Param)
                {
                    // float.Parse reads dot decimals whatever the device's culture; both parses throw on
                    // bad text; for Use, any nonzero integer counts as true.
                    case "Use":        item.Use = int.Parse(m.Value) == 0 ? false : true; break;
                    case "StartTime":  item.StartTime = float.Parse(m.Value, CultureInfo.InvariantCulture); break;
                    case "EndTime":    item.EndTime = float.Parse(m.Value, CultureInfo.InvariantCulture); break;
                    case "EndActionTime": item.EndActionTime = float.Parse(m.Value, CultureInfo.InvariantCulture); break;
                    case "ActorID":     item.ActorID = int.Parse(m.Value); break;
                    case "Speed":       item.Speed = float.Parse(m.Value, CultureInfo.InvariantCulture); break;
                    case "Level":       item.Level = int.Parse(m.Value); break;
                }
            }
        }

        // Effects are matched against the same Values list, so an ID shared by an item and an
        // effect changes both.
        foreach (var item in Desc.Items)
        {
            foreach(var eff in item.Effects)
            {
                if (eff == null)
                {
                    continue;
                }

                if (string.IsNullOrEmpty(eff.ID))
                {
                    continue;
                }

                var modis = Values.FindAll(f => f.ID == eff.ID);
                foreach (var m in modis)
                {
                    if (string.IsNullOrEmpty(m.Param))
                    {
                        continue;
                    }

                    if (string.IsNullOrEmpty(m.Value))
                    {
                        continue;
                    }

                    switch(m.Param)
                    {
                        case "Use":      eff.Use = int.Parse(m.Value) == 0 ? false : true; break;
                        case "Rate":     eff.Rate = float.Parse(m.Value, CultureInfo.InvariantCulture); break;
                        case "Damage":   eff.Damage = float.Parse(m.Value, CultureInfo.InvariantCulture); break;
                        case "Power":    eff.Power = float.Parse(m.Value, CultureInfo.InvariantCulture); break;
                    }
                }
            }
        }
    }

    //------------------------------------------------------
    public void Update(float deltatime)
    {
        if(Desc == null)
        {
            return;
        }

        if (Actor == null)
        {
            return;
        }

        // The tick works with the time from before this delta is added, so an item with StartTime
        // 0 fires on the first call. For example, with delta 0.02 the first tick sees 0 and the
        // second sees 0.02.
        float currentUpdateTime = UpdateTime;
        UpdateTime += deltatime;

        foreach (var item in Desc.Items)
        {
            if (item == null)
            {
                continue;
            }

            if (!item.Use)
            {
                continue;
            }

            switch (item.Type)
            {
                case ActDesc.ActType.PlayAnim:
                    if (currentUpdateTime >= item.StartTime && !item.Done)
                    {
                        item.Done = true;
                        Actor.PlayAnim(item.Name, item.Range);
                    }
                    break;

                case ActDesc.ActType.PlaySound:
                    if (currentUpdateTime >= item.StartTime && !item.Done)
                    {
                        item.Done = true;
                        BattleSound.Play(item.Name, Actor.transform.position);
                    }
                    break;

                case ActDesc.ActType.PlayAction:
                    // PlayAction ignores StartTime and fires on the first tick. The started act is
                    // appended to the actor's queue, and the actor updates only the head of the
                    // queue, so the new act runs after this one ends or advances.
                    if (!item.Done)
                    {
                        item.Done = true;
                        switch(item.ActionType)
                        {
                            case ActDesc.ActionType.Action:
                                {
                                    if(item.Object == null)
                                    {
                                        break;
                                    }

                                    var otherdesc = item.Object.GetComponent<ActDesc>();
                                    if(otherdesc == null)
                                    {
                                        break;
                                    }

                                    Actor.Play(otherdesc, Values);
                                }
                                break;

                            case ActDesc.ActionType.Name:
                                Actor.Play(item.Name, Values);
                                break;
                        }
                    }
                    break;

                case ActDesc.ActType.Target:
                    if (currentUpdateTime >= item.StartTime && !item.Done)
                    {
                        item.Done = true;
                        Target = item.Object;
                    }
                    break;

                case ActDesc.ActType.Move:
                    // A negative EndTime leaves the movement without an end; otherwise it stops
                    // once the elapsed time passes EndTime.
                    if (currentUpdateTime >= item.StartTime)
                    {
                        if (item.EndTime >= 0.0f &&
                            currentUpdateTime > item.EndTime)
                        {
                            break;
                        }

                        Vector3 newpos = Vector3.zero;
                        switch(item.MoveType)
                        {
                            case ActDesc.MoveType.Speed:
                                {
                                    // Speed mode moves Speed times the curve multiplier per second
                                    // along the actor's forward. For example, Speed 5, multiplier
                                    // 1 and delta 0.02 give 0.1 units.
                                    var speed = item.Speed * item.SpeedMulCurve.Evaluate(currentUpdateTime);
                                    newpos += (Actor.transform.forward * speed) * deltatime;
                                }
                                break;

                            case ActDesc.MoveType.Curve:
                                // Curve mode treats MoveCurve as the distance travelled by time t
                                // and moves by its change over this tick. Summed over ticks, the
                                // actor moves MoveCurve(end) minus MoveCurve(start), which is 1
                                // unit between 0 and 1 second with the default curve.
                                newpos += (Actor.transform.forward * (item.MoveCurve.Evaluate(currentUpdateTime + deltatime) - item.MoveCurve.Evaluate(currentUpdateTime)));
                                if(item.UseMoveUp)
                                {
                                    newpos += (Actor.transform.up * (item.MoveUpCurve.Evaluate(currentUpdateTime + deltatime) - item.MoveUpCurve.Evaluate(currentUpdateTime)));
                                }
                                break;
                        }

                        Actor.transform.position += newpos;
                    }
                    break;

                case ActDesc.ActType.Rotate:
                    if (currentUpdateTime >= item.StartTime)
                    {
                        if (item.EndTime >= 0.0f &&
                            currentUpdateTime > item.EndTime)
                        {
                            break;
                        }

                        if (Target == null)
                        {
                            return;
                        }

                        // Faces the actor straight at the target on every tick of the window,
                        // including any height difference.
                        var targetdir = (Target.transform.position - Actor.transform.position).normalized;

                        var rot = Quaternion.LookRotation(targetdir);
                        Actor.transform.rotation = rot;
                    }
                    break;

                case ActDesc.ActType.Remove:
                    if (currentUpdateTime >= item.StartTime && !item.Done)
                    {
                        Actor.RemoveActor();
                    }
                    break;

                case ActDesc.ActType.Time:
                    // The checks run in order and at most one acts per tick: with Loop the act
                    // restarts at EndActionTime, otherwise EndActionTime ends it and
                    // NextActionTime hands over to the next queued act. A negative time disables
                    // its check. Example: EndActionTime 2 and NextActionTime 1.5 without Loop call
                    // Next from 1.5 seconds and End from 2 seconds.
                    if (item.Loop && currentUpdateTime >= item.EndActionTime)
                    {
                        // Restarting clears every item's Done flag, so one-shot items fire again
                        // on the next pass.
                        UpdateTime = 0.0f;
                        foreach(var otheritem in Desc.Items)
                        {
                            otheritem.Done = false;
                        }
                        break;
                    }

                    if (item.EndActionTime >= 0.0f && currentUpdateTime >= item.EndActionTime)
                    {
                        Actor.End();
                        break;
                    }

                    if (item.NextActionTime >= 0.0f && currentUpdateTime >= item.NextActionTime)
                    {
                        Actor.Next();
                        break;
                    }
                    break;

                case ActDesc.ActType.EndActionAtTarget:
                    if (currentUpdateTime >= item.StartTime)
                    {
                        if (item.EndTime >= 0.0f &&
                            currentUpdateTime > item.EndTime)
                        {
                            break;
                        }

                        if (!item.Done)
                        {
                            if (Target == null)
                            {
                                return;
                            }

                            Vector3 myforward = Actor.transform.forward;
                            // The dot product with the unnormalized offset is the target's
                            // distance along the actor's forward. A target 3 units straight ahead
                            // gives 3, and the act ends once that value drops below 1, which
                            // includes a target behind the actor.
                            float dot = Vector3.Dot(myforward, (Target.transform.position - Actor.transform.position));

                            if (dot < 1.0f)
                            {
                                item.Done = true;
                                Actor.End();
                            }
                        }
                    }
                    break;

                // Hit does nothing during updates; its spheres are only drawn by DrawGizmos.
                case ActDesc.ActType.Hit:
                    break;

                case ActDesc.ActType.Active:
                    if (currentUpdateTime >= item.StartTime && !item.Done)
                    {
                        item.Done = true;
                        Actor.SetActive(item.Name, item.Check);
                    }
                    break;

                case ActDesc.ActType.AttachObject:
                    if (currentUpdateTime >= item.StartTime && !item.Done)
                    {
                        // Only DoOnce items are marked done; other items stay eligible on every
                        // tick after StartTime.
                        if (item.DoOnce)
                        {
                            item.Done = true;
                        }
                    }
                    break;

                case ActDesc.ActType.SpawnActor:
                    if (currentUpdateTime >= item.StartTime && !item.Done)
                    {
                        if (item.DoOnce)
                        {
                            item.Done = true;
                        }
                    }
                    break;
            }
        }
    }

    //------------------------------------------------------
    public void DrawGizmos()
    {
        // Draws a white wire sphere for each hit position of every Hit item whose window contains
        // the current UpdateTime, placed relative to the actor's Center. It expects Desc and Actor
        // to be set.
        foreach (var item in Desc.Items)
        {
            if (!item.Use)
            {
                continue;
            }

            switch (item.Type)
            {
                case ActDesc.ActType.Hit:
                    if (UpdateTime >= item.StartTime)
                    {
                        if (item.EndTime >= 0.0f &&
                            UpdateTime > item.EndTime)
                        {
                            break;
                        }

                        foreach (var p in item.HitPostions)
                        {
                            Vector3 worldpos = Actor.Center.TransformPoint(p.Offset);
                            Gizmos.color = Color.white;
                            Gizmos.DrawWireSphere(worldpos, p.Range);
                        }
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Shortens a local offset so it stops before map geometry. It casts a ray from just above the
    /// transform toward the offset on the "Map" layer, out to 1000 units. On a hit it keeps the
    /// point 1 unit before the hit and never farther than the offset. Example: an offset 5 units
    /// ahead with a wall 3 units away returns a point 2 units ahead; with no hit the offset comes
    /// back as given.
    /// </summary>
    private Vector3 GetForwardOffset(Transform tr, Vector3 offset)
    {
        Vector3 worldoffset = tr.TransformPoint(offset);
        Vector3 forwardvec = worldoffset - tr.position;

        // Bit mask holding only the layer named "Map".
        int maplayer = (1 << LayerMask.NameToLayer("Map"));
        RaycastHit hitinfo;
        if (Physics.Raycast(new Ray(tr.position + (Vector3.up * 0.01f), forwardvec.normalized), out hitinfo, 1000.0f, maplayer))
        {
            float dist = (hitinfo.point - tr.position).magnitude - 1.0f;
            if (dist > forwardvec.magnitude)
            {
                dist = forwardvec.magnitude;
            }

            return tr.InverseTransformPoint(tr.position + forwardvec.normalized * dist);
        }

        return offset;
    }
}
