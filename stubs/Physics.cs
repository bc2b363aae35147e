// Stand-in for Unity (not the engine): sphere colliders, rays, overlap tests, a character
// controller that moves without collisions, and an orthographic camera.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>A sphere of some radius about the object's position plus center.</summary>
    public class Collider : Component
    {
        public bool enabled = true;
        public float radius = 0.5f;
        public Vector3 center;
        internal Vector3 Center => transform.position + center;

        /// <summary>Distance along the ray to the sphere; a ray that starts inside it misses.</summary>
        internal bool Hit(Ray ray, out float distance)
        {
            var fromCenter = ray.origin - Center;
            var along = Vector3.Dot(fromCenter, ray.direction);
            var square = along * along - (Vector3.Dot(fromCenter, fromCenter) - radius * radius);
            distance = -along - MathF.Sqrt(Math.Max(square, 0f));
            return fromCenter.magnitude > radius && square >= 0f && distance >= 0f;
        }
    }

    public class CharacterController : Collider
    {
        public void Move(Vector3 motion) => transform.position += motion;
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        internal static IEnumerable<Collider> Colliders() =>
            Engine.live.ToArray().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, float.PositiveInfinity, ~0);

        /// <summary>The nearest collider along the ray, within the distance and on a layer of the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (var collider in Colliders())
                if ((layerMask & 1 << collider.gameObject.layer) != 0 && collider.Hit(ray, out var distance) && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo.collider = collider;
                }
            return hitInfo.collider != null;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius) =>
            Colliders().Where(c => Vector3.Distance(c.Center, position) < radius + c.radius).ToArray();
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public static Camera main => Engine.live.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        /// <summary>For an orthographic camera: a ray along its forward axis through the screen pixel.</summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            var unit = orthographicSize / (Screen.height / 2f);
            var offset = new Vector3((pos.x - Screen.width / 2f) * unit, (pos.y - Screen.height / 2f) * unit, 0f);
            return new Ray(transform.position + transform.rotation * offset, transform.forward);
        }
    }
}
