// Engine stand-in: Ray, the engine's half-line (the direction is normalised).
namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction) => (this.origin, this.direction) = (origin, direction.normalized);

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }
}
