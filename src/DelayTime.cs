using System;

/// <summary>
/// One-shot timer measured in DateTime ticks.
/// </summary>
public class DelayTime
{
    public long CheckTime = 0;

    public bool Next()
    {
        return CheckTime < DateTime.Now.Ticks;
    }

    public void Delay(float time)
    {
        // One tick is 100 ns, so seconds are multiplied by 10,000,000.
        CheckTime = (DateTime.Now + new TimeSpan((long)(time * 10000000))).Ticks;
    }
}
