// Engine stand-in: AnimationCurve, the engine's keyed curve (cubic Hermite between keys, clamped at the ends).
namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys = { };

        // The stand-in's Instantiate and prefab loader create the curve empty, then set keys.
        public AnimationCurve()
        {
        }

        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public float Evaluate(float time)
        {
            if (keys.Length == 0)
            {
                return 0;
            }
            if (time <= keys[0].time)
            {
                return keys[0].value;
            }
            for (int i = 1; i < keys.Length; i++)
            {
                Keyframe a = keys[i - 1], b = keys[i];
                if (time < b.time)
                {
                    float d = b.time - a.time, t = (time - a.time) / d, t2 = t * t, t3 = t2 * t;
                    return (2 * t3 - 3 * t2 + 1) * a.value + (t3 - 2 * t2 + t) * d * a.outTangent + (-2 * t3 + 3 * t2) * b.value + (t3 - t2) * d * b.inTangent;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
