/*
 * Keeps a tick deadline: Delay sets it some seconds ahead, and Next is true once it passes, or
 * before any Delay.
 */
using System;

public class DelayTime
{
    public long CheckTime = 0;

    public bool Next()
    {
        return CheckTime < DateTime.Now.Ticks;
    }

    public void Delay(float time)
    {
        CheckTime = (DateTime.Now + new TimeSpan((long)(time * TimeSpan.TicksPerSecond))).Ticks;
    }
}
