// Stand-in for the Unity engine: camera projection, box colliders and raycasts, renderers.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float fieldOfView = 60;
        public bool orthographic;
        public float orthographicSize = 5;

        /// <summary>The camera on the active object named "Main Camera".</summary>
        public static Camera main =>
            Engine.Objects.Where(o => o.name == "Main Camera").Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);

        // Half the view's width and height at distance d along the view.
        Vector2 Half(float d)
        {
            float aspect = (float)Screen.width / Screen.height;
            float h = orthographic ? orthographicSize : d * (float)Math.Tan(fieldOfView * Math.PI / 360);
            return new Vector2(h * aspect, h);
        }

        /// <summary>Pixels from the bottom-left; z is the distance along the view.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var l = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var h = Half(l.z);
            return new Vector3((l.x / h.x + 1) * Screen.width / 2, (l.y / h.y + 1) * Screen.height / 2, l.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var h = Half(position.z);
            var l = new Vector3((position.x * 2 / Screen.width - 1) * h.x, (position.y * 2 / Screen.height - 1) * h.y, position.z);
            return transform.position + transform.rotation * l;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            if (orthographic)
                return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0)), transform.forward);
            return new Ray(transform.position, ScreenToWorldPoint(new Vector3(position.x, position.y, 1)) - transform.position);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
    }

    public class Collider : Component { }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>The nearest box collider of an active object that the ray enters within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            foreach (var box in Engine.Objects.Select(o => o.GetComponent<BoxCollider>()).Where(b => b != null))
            {
                // Unlike Unity's box collider, this box ignores the object's rotation and any
                // parent scale: it stays axis-aligned, centred on the transform position and sized
                // by size times localScale, and no other collider kind is ever hit.
                var half = Vector3.Scale(box.size, box.transform.localScale) / 2;
                var c = box.transform.position;
                float enter = 0, leave = maxDistance;
                if (!Slab(ray.origin.x, ray.direction.x, c.x, Math.Abs(half.x), ref enter, ref leave)) continue;
                if (!Slab(ray.origin.y, ray.direction.y, c.y, Math.Abs(half.y), ref enter, ref leave)) continue;
                if (!Slab(ray.origin.z, ray.direction.z, c.z, Math.Abs(half.z), ref enter, ref leave)) continue;
                if (enter <= 0 || (hitInfo.collider != null && enter >= hitInfo.distance)) continue;
                hitInfo = new RaycastHit { collider = box, distance = enter };
            }
            return hitInfo.collider != null;
        }

        static bool Slab(float origin, float dir, float centre, float half, ref float enter, ref float leave)
        {
            if (Math.Abs(dir) < 1e-9f) return Math.Abs(origin - centre) <= half;
            float t1 = (centre - half - origin) / dir, t2 = (centre + half - origin) / dir;
            enter = Math.Max(enter, Math.Min(t1, t2));
            leave = Math.Min(leave, Math.Max(t1, t2));
            return enter <= leave;
        }
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        internal Material(string name) { this.name = name; }
        public Material(Material source) { name = source.name; color = source.color; }
    }
}
