// Stand-in for the Unity engine: maths, transforms, curves, colours and art types.
namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? new(x / magnitude, y / magnitude) : default;
    }

    /// <summary>
    /// As a record struct, == compares every field exactly here, while Unity's Vector3 == treats
    /// vectors less than about 1e-5 apart as equal.
    /// </summary>
    public record struct Vector3(float x, float y, float z)
    {
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => default;
        public static Vector3 one => new(1, 1, 1);
        public static Vector3 up => new(0, 1, 0);
        public static Vector3 forward => new(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new(a.x * f, a.y * f, a.z * f);
        public static Vector3 operator /(Vector3 a, float f) => new(a.x / f, a.y / f, a.z / f);
        public static Vector3 Scale(Vector3 a, Vector3 b) => new(a.x * b.x, a.y * b.y, a.z * b.z);
        public static implicit operator Vector3(Vector2 v) => new(v.x, v.y);
        public static implicit operator Vector2(Vector3 v) => new(v.x, v.y);
        /// <summary>
        /// Trailing zeros are dropped, so (1, 0.5, 0) prints as "(1, 0.5, 0)"; Unity prints fixed
        /// two decimals, "(1.00, 0.50, 0.00)".
        /// </summary>
        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public record struct Quaternion(float x, float y, float z, float w)
    {
        public static Quaternion identity => new(0, 0, 0, 1);

        public static Quaternion operator *(Quaternion a, Quaternion b) => new(
            a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
            a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
            a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
            a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = q * new Quaternion(v.x, v.y, v.z, 0) * Inverse(q);
            return new(r.x, r.y, r.z);
        }

        public static Quaternion Inverse(Quaternion q) => new(-q.x, -q.y, -q.z, q.w);

        static Quaternion Turn(float degrees, float x, float y, float z)
        {
            float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
            return new(x * s, y * s, z * s, MathF.Cos(half));
        }

        /// <summary>Unity's order: z, then x, then y, all in degrees.</summary>
        public static Quaternion Euler(Vector3 e) => Turn(e.y, 0, 1, 0) * Turn(e.x, 1, 0, 0) * Turn(e.z, 0, 0, 1);

        public Vector3 eulerAngles => new(
            Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
            Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

        static float Degrees(float radians) => (radians * 180 / MathF.PI + 360) % 360;

        /// <summary>The yaw and pitch that face forward; its callers all pass world up.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards) => Euler(new(
            -MathF.Asin(Math.Clamp(forward.normalized.y, -1, 1)) * 180 / MathF.PI, MathF.Atan2(forward.x, forward.z) * 180 / MathF.PI, 0));

        public static Quaternion Lerp(Quaternion a, Quaternion b, float t)
        {
            t = Math.Clamp(t, 0, 1);
            float s = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0 ? -t : t;
            var q = new Quaternion(a.x * (1 - t) + b.x * s, a.y * (1 - t) + b.y * s, a.z * (1 - t) + b.z * s, a.w * (1 - t) + b.w * s);
            float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
            return new(q.x / n, q.y / n, q.z / n, q.w / n);
        }
    }

    public class Transform : Component
    {
        internal Transform parentTransform;
        internal List<Transform> children = new();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent => parentTransform;
        public Vector3 position { get => parent?.TransformPoint(localPosition) ?? localPosition; set => localPosition = parent?.InverseTransformPoint(value) ?? value; }
        public Quaternion rotation { get => parent == null ? localRotation : parent.rotation * localRotation; set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);
        public Vector3 forward => rotation * Vector3.forward;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
        public Vector3 TransformVector(Vector3 v)
        {
            v = localRotation * Vector3.Scale(localScale, v);
            return parent?.TransformVector(v) ?? v;
        }
        public Vector3 TransformPoint(Vector3 p) => position + TransformVector(p);
        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(localRotation) * ((parent?.InverseTransformPoint(p) ?? p) - localPosition);
            return new(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
        }

        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        public void SetParent(Transform p, bool worldPositionStays)
        {
            var (pos, rot) = (position, rotation);
            parent?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            // Only position and rotation are kept here; localScale is left as it was, so
            // lossyScale follows the new parent, while Unity also adjusts the scale when
            // worldPositionStays is true.
            if (worldPositionStays) (position, rotation) = (pos, rot);
            Engine.Refresh(gameObject);
        }
    }

    public record struct Bounds(Vector3 center, Vector3 size)
    {
        public Vector3 min => center - size / 2;
        public Vector3 max => center + size / 2;
        public bool Contains(Vector3 p) => min.x <= p.x && p.x <= max.x && min.y <= p.y && p.y <= max.y && min.z <= p.z && p.z <= max.z;
    }

    public record struct Ray(Vector3 origin, Vector3 direction);
    public record struct Rect(float x, float y, float width, float height);

    public static class Mathf
    {
        public static float Max(float a, float b) => Math.Max(a, b);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Random
    {
        static readonly System.Random random = new();
        static float Next => (float)random.NextDouble() * 2 - 1;

        public static Vector3 insideUnitSphere { get { Vector3 v; do v = new(Next, Next, Next); while (v.magnitude > 1); return v; } }
        public static Vector2 insideUnitCircle { get { Vector2 v; do v = new(Next, Next); while (v.magnitude > 1); return v; } }
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color white => new(1, 1, 1);
        public static Color green => new(0, 1, 0);
    }

    public record struct Keyframe(float time, float value);

    /// <summary>Straight lines between keys, clamped at the ends.</summary>
    public class AnimationCurve
    {
        readonly Keyframe[] keys;
        public AnimationCurve(params Keyframe[] keys) => this.keys = keys;

        public float Evaluate(float time)
        {
            if (time <= keys[0].time) return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
                if (time <= keys[i].time)
                {
                    var (a, b) = (keys[i - 1], keys[i]);
                    return a.value + (b.value - a.value) * (time - a.time) / (b.time - a.time);
                }
            return keys[^1].value;
        }
    }

    // Art and media: blank placeholders.
    public class Sprite : Object { }
    public class AudioClip : Object { }
    public class Texture : Object { }
    public struct Matrix4x4 { }
}
