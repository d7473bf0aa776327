// Stand-in for Unity's math, transforms, UI rects and box-collider raycasts, with Unity's meaning:
// degrees, Euler angles applied z, x, then y, and angles given back in 0..360.
using System;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y) { this.x = x; this.y = y; }

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator -(Vector2 a) => new Vector2(-a.x, -a.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);

        public override string ToString() => $"({x:0.##}, {y:0.##})";
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

        /// <summary>
        /// Any index other than 0 or 1 gives z in this stub, where Unity's indexer throws
        /// IndexOutOfRangeException for an index outside 0 to 2.
        /// </summary>
        public float this[int index] => index == 0 ? x : index == 1 ? y : z;
        public float magnitude => Mathf.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);

        public static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            Vector3 toTarget = target - current;
            float distance = toTarget.magnitude;
            return distance <= maxDistanceDelta ? target : current + toTarget * (maxDistanceDelta / distance);
        }

        public override string ToString() => $"({x:0.##}, {y:0.##}, {z:0.##})";
    }

    public struct Quaternion
    {
        private System.Numerics.Quaternion value;

        public static Quaternion identity => new Quaternion { value = System.Numerics.Quaternion.Identity };

        public Vector3 eulerAngles
        {
            get {
                System.Numerics.Quaternion q = value;
                float x = MathF.Asin(Math.Clamp(2 * (q.X * q.W - q.Y * q.Z), -1, 1));
                float y = MathF.Atan2(2 * (q.X * q.Z + q.Y * q.W), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                float z = MathF.Atan2(2 * (q.X * q.Y + q.Z * q.W), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                return new Vector3(Mathf.Repeat(x * Mathf.Rad2Deg, 360), Mathf.Repeat(y * Mathf.Rad2Deg, 360), Mathf.Repeat(z * Mathf.Rad2Deg, 360));
            }
        }

        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion { value = System.Numerics.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };

        public static Quaternion Inverse(Quaternion rotation) => new Quaternion { value = System.Numerics.Quaternion.Inverse(rotation.value) };

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { value = a.value * b.value };

        public static Vector3 operator *(Quaternion rotation, Vector3 point)
        {
            System.Numerics.Vector3 turned = System.Numerics.Vector3.Transform(new System.Numerics.Vector3(point.x, point.y, point.z), rotation.value);
            return new Vector3(turned.X, turned.Y, turned.Z);
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

        public static Color white => new Color(1, 1, 1, 1);
    }

    public struct Rect
    {
        public Vector2 position, size;

        public Rect(Vector2 position, Vector2 size) { this.position = position; this.size = size; }

        public float width => size.x;
        public float height => size.y;
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;

        public static float Abs(float f) => MathF.Abs(f);
        public static float Sqrt(float f) => MathF.Sqrt(f);
        public static float Exp(float power) => MathF.Exp(power);
        public static float Log(float f) => MathF.Log(f);
        public static float Log10(float f) => MathF.Log10(f);
        public static float Max(float a, float b) => MathF.Max(a, b);
        public static float Min(float a, float b) => MathF.Min(a, b);
        public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
        public static float Clamp01(float value) => Clamp(value, 0, 1);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
        public static float Repeat(float t, float length) => Clamp(t - MathF.Floor(t / length) * length, 0, length);

        public static float DeltaAngle(float current, float target)
        {
            float delta = Repeat(target - current, 360);
            return delta > 180 ? delta - 360 : delta;
        }
    }

    public static class Random
    {
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)System.Random.Shared.NextDouble() * (maxInclusive - minInclusive);
    }

    public class Transform : Component
    {
        internal readonly System.Collections.Generic.List<Transform> children = new System.Collections.Generic.List<Transform>();

        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.TransformPoint(localPosition);
            set => localPosition = parent == null ? value : parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 up => rotation * new Vector3(0, 1, 0);
        public Vector3 lossyScale => parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale);

        /// <summary>
        /// Keeps the world position and rotation, as Unity's default does.
        /// </summary>
        public void SetParent(Transform value)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            parent?.children.Remove(this);
            parent = value;
            value?.children.Add(this);
            position = worldPosition;
            rotation = worldRotation;
        }

        public Vector3 TransformPoint(Vector3 point) => position + rotation * Vector3.Scale(lossyScale, point);

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = Quaternion.Inverse(rotation) * (point - position);
            Vector3 scale = lossyScale;
            return new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
        }
    }

    /// <summary>
    /// Anchors and pivot at the centre: anchoredPosition is the local position in the parent.
    /// </summary>
    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;

        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Rect rect => new Rect(sizeDelta * -0.5f, sizeDelta);
    }

    /// <summary>
    /// For a screen-space overlay canvas (camera null), world space is screen space.
    /// </summary>
    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => worldPoint;

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }

    public class Camera : Behaviour { }

    public class Collider : Component { }

    /// <summary>
    /// The box of its object's position and lossy scale, along the world axes.
    /// </summary>
    public class BoxCollider : Collider { }

    public struct RaycastHit
    {
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            direction = direction * (1 / direction.magnitude);
            float nearest = maxDistance;
            foreach (GameObject gameObject in GameObject.all) {
                // Any Collider counts here as an unrotated box of the object's world position and
                // lossy scale. The object's rotation and a box collider's own size and center play
                // no part, unlike Unity, where a box collider turns with its transform.
                if (!gameObject.activeInHierarchy || !gameObject.TryGetComponent(out Collider collider))
                    continue;
                Vector3 center = gameObject.transform.position;
                Vector3 size = gameObject.transform.lossyScale;
                // Starting enter at 0 makes a ray that begins inside a box hit it at distance 0,
                // where Unity's Raycast does not detect a collider that contains the origin.
                float enter = 0, exit = float.MaxValue;
                for (int axis = 0; axis < 3; axis++) {
                    float offset = origin[axis] - center[axis], half = Mathf.Abs(size[axis]) / 2;
                    if (direction[axis] == 0) {
                        if (Mathf.Abs(offset) > half) exit = -1;
                        continue;
                    }
                    float near = (-half - offset) / direction[axis], far = (half - offset) / direction[axis];
                    enter = Mathf.Max(enter, Mathf.Min(near, far));
                    exit = Mathf.Min(exit, Mathf.Max(near, far));
                }
                if (enter <= exit && enter <= nearest) {
                    nearest = enter;
                    hitInfo.collider = collider;
                }
            }
            return hitInfo.collider != null;
        }
    }
}
