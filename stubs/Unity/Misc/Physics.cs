// Stand-in for Unity (Collider, Physics queries): plain replacement written for MystMod's host; not the real code.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        // No physics engine: a collider is a ball of colliderRadius around its position, and the ground is the plane y = 0
        // on the World layer. A ray hits the nearest of them within maxDistance whose layer is in the mask (by default all
        // but Ignore Raycast), passing out of a collider it starts inside, as the engine does.
        private const float colliderRadius = 1f;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, ~(1 << 2));

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            direction = direction.normalized;
            float nearest = float.PositiveInfinity;
            if ((layerMask & (1 << LayerMask.NameToLayer("World"))) != 0 && direction.y < 0f && origin.y >= 0f) nearest = -origin.y / direction.y;
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.enabled || (layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Vector3 toCentre = c.transform.position - origin;
                float along = Vector3.Dot(toCentre, direction), offSquared = toCentre.sqrMagnitude - along * along;
                if (toCentre.sqrMagnitude <= colliderRadius * colliderRadius || along <= 0f || offSquared > colliderRadius * colliderRadius) continue;
                nearest = Mathf.Min(nearest, along - Mathf.Sqrt(colliderRadius * colliderRadius - offSquared));
            }
            bool hit = nearest <= maxDistance;
            hitInfo = hit ? new RaycastHit { point = origin + direction * nearest } : default;
            return hit;
        }

        // Enabled colliders on active scene objects whose layer is in the mask and whose position lies within the radius.
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            var found = new List<Collider>();
            foreach (var c in Object.FindObjectsOfType<Collider>())
                if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(c.transform.position, position) <= radius) found.Add(c);
            return found.ToArray();
        }
    }
}
