// Engine stand-in: Plane, the engine's plane: normal cross(b - a, c - a) normalised, distance -dot(normal, a).
namespace UnityEngine
{
    public struct Plane
    {
        Vector3 normal;
        float distance;

        public Plane(Vector3 a, Vector3 b, Vector3 c)
        {
            normal = Vector3.Cross(b - a, c - a).normalized;
            distance = -Vector3.Dot(normal, a);
        }

        public float GetDistanceToPoint(Vector3 p) => Vector3.Dot(normal, p) + distance;

        // enter is the signed distance along the ray (0 when parallel); a hit counts in front only.
        public bool Raycast(Ray ray, out float enter)
        {
            float v = Vector3.Dot(ray.direction, normal);
            enter = Mathf.Approximately(v, 0) ? 0 : -GetDistanceToPoint(ray.origin) / v;
            return enter > 0;
        }
    }
}
