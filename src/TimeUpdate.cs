/*
 * Runs a callback at most once per delaytime seconds, immediately on the first Update; a null
 * callback leaves the timer untouched.
 */
using System;
using UnityEngine;


public class TimeUpdate
{
    private DelayTime DelayTime = new DelayTime();

    public void Update(float delaytime, Action callback)
    {
        if (callback == null)
        {
            return;
        }

        if (!DelayTime.Next())
        {
            return;
        }

        DelayTime.Delay(delaytime);
        callback();
    }

}
