// Engine stand-in: Keyframe, one key of an AnimationCurve.
namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public float time, value, inTangent, outTangent;

        public Keyframe(float time, float value, float inTangent = 0, float outTangent = 0) => (this.time, this.value, this.inTangent, this.outTangent) = (time, value, inTangent, outTangent);
    }
}
