// Stand-in for the Unity engine: bodies, box colliders, triggers, raycasts, the camera and layers.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class Collider : Component
    {
        public bool isTrigger;
        public Vector3 size = Vector3.one;

        /// <summary>Centred on the object and axis-aligned: the box's rotation is left out.</summary>
        public Bounds bounds => new(transform.position, Vector3.Scale(size, transform.lossyScale));
    }

    public class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider;
        public Rigidbody rigidbody => collider.GetComponent<Rigidbody>();
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new();

        static IEnumerable<T> Active<T>() => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>());

        /// <summary>Moves non-kinematic bodies by their velocity, then sends trigger enter, stay and exit to both sides.</summary>
        internal static void Step()
        {
            // Bodies move by velocity only in this stub, with no gravity or collision response;
            // Unity also pulls non-kinematic bodies down by gravity while useGravity is on, as it
            // is by default.
            foreach (var body in Active<Rigidbody>().Where(b => !b.isKinematic))
                body.transform.position += body.velocity * Time.deltaTime;

            var colliders = Active<Collider>().ToList();
            var now = colliders.Where(c => c.GetComponent<Rigidbody>() != null)
                .SelectMany(c => colliders.Where(t => t.isTrigger && t.gameObject != c.gameObject && Overlap(c.bounds, t.bounds)).Select(t => (c, t)))
                .ToHashSet();
            foreach (var (c, t) in now) Send(c, t, touching.Contains((c, t)) ? "OnTriggerStay" : "OnTriggerEnter");
            foreach (var (c, t) in touching.Except(now)) if (c && t) Send(c, t, "OnTriggerExit");
            touching = now;
        }

        static void Send(Collider a, Collider b, string message)
        {
            foreach (var c in a.gameObject.components.ToList()) Engine.Call(c, message, b);
            foreach (var c in b.gameObject.components.ToList()) Engine.Call(c, message, a);
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        /// <summary>The nearest box on the mask's layers within maxDistance.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            // Only collider is ever filled in here, unlike Unity, which also sets point, normal
            // and distance in the hit.
            hitInfo = default;
            foreach (var c in Active<BoxCollider>().Where(c => (layerMask & 1 << c.gameObject.layer) != 0))
            {
                // Starting near at 0 means a ray whose origin is inside a box hits it at distance
                // 0 in this stub, while Unity leaves out colliders that hold the ray's origin.
                float near = 0, far = maxDistance;
                var (o, d, lo, hi) = (Axes(ray.origin), Axes(ray.direction), Axes(c.bounds.min), Axes(c.bounds.max));
                for (int i = 0; i < 3; i++)
                {
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far) { maxDistance = near; hitInfo.collider = c; }
            }
            return hitInfo.collider != null;
        }

        static float[] Axes(Vector3 v) => new[] { v.x, v.y, v.z };
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
    }

    /// <summary>Perspective, with the Screen's size.</summary>
    public class Camera : Component
    {
        // A 60 degree vertical field of view.
        static float Tan => MathF.Tan(MathF.PI / 6);
        float Aspect => (float)Screen.width / Screen.height;

        Vector3 View(Vector3 p) => new((2 * p.x / Screen.width - 1) * Tan * Aspect, (2 * p.y / Screen.height - 1) * Tan, 1);
        public Ray ScreenPointToRay(Vector3 position) => new(transform.position, transform.TransformDirection(View(position)).normalized);
        public Vector3 ScreenToWorldPoint(Vector3 position) => transform.position + transform.TransformDirection(View(position) * position.z);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new((v.x / v.z / Tan / Aspect + 1) * Screen.width / 2, (v.y / v.z / Tan + 1) * Screen.height / 2, v.z);
        }
    }

    /// <summary>Layers come from the project's ProjectSettings/TagManager.asset, as Unity keeps them.</summary>
    public struct LayerMask
    {
        static string[] layers;

        public static int NameToLayer(string layerName)
        {
            layers ??= File.ReadLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset"))
                .SkipWhile(l => l.Trim() != "layers:").Skip(1).TakeWhile(l => l.TrimStart().StartsWith('-'))
                .Select(l => l.Trim().TrimStart('-').Trim()).ToArray();
            return Array.IndexOf(layers, layerName);
        }
    }
}
