// Stand-in for Unity's physics (engine stand-in, stubs/UnityEngine): colliders are boxes (and spheres) in
// world space, Physics.Raycast finds the nearest one an active, enabled collider puts on a ray, Physics2D
// does the same for 2D boxes (lying in their object's XY plane), and a rigidbody moves under its velocity,
// impulses and gravity once a frame. There is no collision response.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    public enum ForceMode2D { Force = 0, Impulse = 1 }

    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic, ContinuousSpeculative }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32,
        FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public struct LayerMask
    {
        /// <summary>
        /// Only Unity's built-in layer names are known here, so NameToLayer gives -1 and GetMask
        /// skips any layer a project names itself; Unity looks those up in the project's layer
        /// settings.
        /// </summary>
        static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        public int value { get; set; }

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };

        public static int NameToLayer(string layerName) => Array.IndexOf(names, layerName);

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] ?? string.Empty : string.Empty;

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        /// <summary>
        /// These are fixed values even on a MeshCollider hit; Unity reports the texture coordinate
        /// and triangle index of the mesh triangle that was hit.
        /// </summary>
        public Vector2 textureCoord => Vector2.zero;
        public int triangleIndex => -1;
    }

    public class Collider : Component
    {
        [SerializeField] bool enabledFlag = true;

        public bool enabled { get => enabledFlag; set => enabledFlag = value; }
        public bool isTrigger;
        public float contactOffset = 0.01f;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>Takes part in raycasts: enabled, on an active object.</summary>
        internal bool Live => enabledFlag && gameObject != null && gameObject.activeInHierarchy && !gameObject.isAsset;

        public Bounds bounds
        {
            get
            {
                var local = LocalBox();
                var t = transform;
                var result = new Bounds(t.TransformPoint(local.center), Vector3.zero);
                var e = local.extents;
                for (int i = 0; i < 8; i++)
                    result.Encapsulate(t.TransformPoint(local.center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
                return result;
            }
        }

        internal virtual Bounds LocalBox() => new Bounds(Vector3.zero, Vector3.zero);

        /// <summary>Ray against this collider in world space (Unity's Collider.Raycast ignores layers and enabled state).</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!Intersect(ray, out float distance, out Vector3 normal) || distance > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal, distance = distance, collider = this };
            return true;
        }

        internal virtual bool Intersect(Ray ray, out float distance, out Vector3 normal)
            => PhysicsMath.RayBox(transform, LocalBox(), ray, out distance, out normal);

        /// <summary>
        /// Both work on the world axis-aligned bounds, so a sphere or a rotated box gives a point
        /// on its enclosing box; Unity follows the collider's real shape.
        /// </summary>
        public Vector3 ClosestPoint(Vector3 position) => bounds.ClosestPoint(position);

        public Vector3 ClosestPointOnBounds(Vector3 position) => bounds.ClosestPoint(position);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override Bounds LocalBox() => new Bounds(center, size);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Bounds LocalBox() => new Bounds(center, Vector3.one * radius * 2f);

        internal override bool Intersect(Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            var s = transform.lossyScale;
            float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
            var c = transform.TransformPoint(center);
            var oc = ray.origin - c;
            float b = Vector3.Dot(oc, ray.direction);
            float disc = b * b - (oc.sqrMagnitude - r * r);
            if (disc < 0f) return false;
            float sq = Mathf.Sqrt(disc);
            float t = -b - sq;
            if (t < 0f) t = -b + sq;
            if (t < 0f) return false;
            distance = t;
            normal = (ray.GetPoint(t) - c).normalized;
            return true;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        public bool convex;

        /// <summary>
        /// Rays and bounds use the mesh's bounding box, or a unit box without a mesh, not its
        /// triangles as Unity does.
        /// </summary>
        internal override Bounds LocalBox() => sharedMesh != null ? sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one);
    }

    public class Rigidbody : Component
    {
        internal static readonly List<Rigidbody> all = new List<Rigidbody>();

        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool useGravity = true;
        public bool isKinematic;
        public bool detectCollisions = true;
        public bool freezeRotation;
        public RigidbodyConstraints constraints;
        public RigidbodyInterpolation interpolation;
        public CollisionDetectionMode collisionDetectionMode;
        bool sleeping;

        public Rigidbody() { all.Add(this); }

        public Vector3 position { get => transform.position; set => transform.position = value; }

        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force) => AddForce(force, ForceMode.Force);

        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z), ForceMode.Force);

        public void AddForce(float x, float y, float z, ForceMode mode) => AddForce(new Vector3(x, y, z), mode);

        /// <summary>Changes the velocity as Unity does over one physics step (Force and Acceleration act for fixedDeltaTime).</summary>
        public void AddForce(Vector3 force, ForceMode mode)
        {
            if (isKinematic) return;
            sleeping = false;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: velocity += force / m * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / m; break;
                case ForceMode.VelocityChange: velocity += force; break;
            }
        }

        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(force), mode);

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Torque changes angular velocity directly, with no mass or inertia tensor; Unity
            // divides Force and Impulse torques by the inertia tensor.
            angularVelocity += mode == ForceMode.Impulse || mode == ForceMode.VelocityChange ? torque : torque * Time.fixedDeltaTime;
        }

        public void AddTorque(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddTorque(new Vector3(x, y, z), mode);

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            var dir = position - explosionPosition;
            float d = dir.magnitude;
            if (explosionRadius > 0f && d > explosionRadius) return;
            float falloff = explosionRadius > 0f ? 1f - d / explosionRadius : 1f;
            // The upwards modifier is added to the push direction here; Unity instead treats the
            // explosion as centred that many units below its position.
            AddForce((dir.normalized + Vector3.up * upwardsModifier).normalized * explosionForce * falloff, mode);
        }

        /// <summary>
        /// Sets the transform at once; Unity carries out MovePosition and MoveRotation during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 target) => position = target;

        public void MoveRotation(Quaternion rot) => rotation = rot;

        /// <summary>
        /// A body sleeps here only through Sleep; Unity also puts a body to sleep on its own once
        /// it comes to rest.
        /// </summary>
        public void Sleep() => sleeping = true;

        public void WakeUp() => sleeping = false;

        public bool IsSleeping() => sleeping;

        internal void Step(float dt)
        {
            if (isKinematic || sleeping || gameObject == null || !gameObject.activeInHierarchy) return;
            if (useGravity) velocity += Physics.gravity * dt;
            if (drag > 0f) velocity *= Mathf.Clamp01(1f - drag * dt);
            var move = velocity * dt;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) move.x = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) move.y = 0;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) move.z = 0;
            transform.position += move;
            // Any rotation freeze flag stops rotation on every axis here; Unity freezes each axis
            // separately.
            if (!freezeRotation && (constraints & RigidbodyConstraints.FreezeRotation) == 0 && angularVelocity.sqrMagnitude > 0f)
            {
                float angle = angularVelocity.magnitude * dt * Mathf.Rad2Deg;
                transform.rotation = Quaternion.AngleAxis(angle, angularVelocity.normalized) * transform.rotation;
            }
            if (angularDrag > 0f) angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
        }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool autoSimulation { get; set; } = true;
        public static bool queriesHitTriggers { get; set; } = true;

        /// <summary>Moves every rigidbody by one step; the frame loop calls it after FixedUpdate.</summary>
        public static void Simulate(float step)
        {
            Rigidbody.all.RemoveAll(r => r.destroyed);
            foreach (var r in Rigidbody.all.ToArray()) r.Step(step);
        }

        internal static void AutoSimulate()
        {
            // One step per call, scaled by timeScale; Unity runs as many fixedDeltaTime steps as
            // the elapsed scaled time needs.
            if (autoSimulation && Rigidbody.all.Count > 0) Simulate(Time.fixedDeltaTime * Time.timeScale);
        }

        static IEnumerable<RaycastHit> Hits(Ray ray, float maxDistance, int layerMask, QueryTriggerInteraction triggers)
        {
            bool hitTriggers = triggers == QueryTriggerInteraction.Collide || (triggers == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in Object.FindObjectsOfType<Collider>())
            {
                if (!c.Live || (layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && !hitTriggers)) continue;
                if (c.Intersect(ray, out float d, out Vector3 n) && d <= maxDistance)
                    yield return new RaycastHit { point = ray.GetPoint(d), normal = n, distance = d, collider = c };
            }
        }

        public static bool Raycast(Ray ray) => Raycast(ray, out _, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, float maxDistance) => Raycast(ray, out _, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, float maxDistance, int layerMask) => Raycast(ray, out _, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) => Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) => Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Raycast(ray, out hitInfo, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal);

        /// <summary>The nearest hit along the ray, among active, enabled colliders on the masked layers.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
        {
            hitInfo = default;
            bool any = false;
            foreach (var h in Hits(ray, maxDistance, layerMask, queryTriggerInteraction))
                if (!any || h.distance < hitInfo.distance)
                {
                    hitInfo = h;
                    any = true;
                }
            return any;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction) => Raycast(new Ray(origin, direction));

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => Raycast(new Ray(origin, direction), maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) => Raycast(new Ray(origin, direction), maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(new Ray(origin, direction), out hitInfo);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) => Raycast(new Ray(origin, direction), out hitInfo, maxDistance);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        /// <summary>Every hit along the ray, nearest first.</summary>
        public static RaycastHit[] RaycastAll(Ray ray) => RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) => RaycastAll(ray, maxDistance, DefaultRaycastLayers);

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance, int layerMask)
            => Hits(ray, maxDistance, layerMask, QueryTriggerInteraction.UseGlobal).OrderBy(h => h.distance).ToArray();

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => RaycastAll(new Ray(origin, direction), maxDistance, layerMask);

        /// <summary>
        /// Results come nearest first, and when the array is too short only the nearest ones are
        /// kept; Unity gives them in no set order.
        /// </summary>
        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            int n = Math.Min(hits.Length, results.Length);
            Array.Copy(hits, results, n);
            return n;
        }

        /// <summary>
        /// Tests each collider's axis-aligned bounds and keeps triggers whatever queriesHitTriggers
        /// says; Unity tests real shapes and leaves triggers out when that setting is false.
        /// </summary>
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
            => Object.FindObjectsOfType<Collider>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0
                && (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) => OverlapSphere(position, radius, layerMask).Length > 0;
    }

    public struct RaycastHit2D
    {
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Vector2 centroid => point;
        public Collider2D collider { get; internal set; }
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody2D rigidbody => collider != null ? collider.GetComponentInParent<Rigidbody2D>() : null;

        public static implicit operator bool(RaycastHit2D hit) => hit.collider != null;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        public bool usedByEffector;

        internal bool Live => isActiveAndEnabled && !gameObject.isAsset;

        internal virtual Vector2 Size => Vector2.zero;

        public Bounds bounds
        {
            get
            {
                var t = transform;
                var s = Size / 2f;
                var result = new Bounds(t.TransformPoint(offset), Vector3.zero);
                result.Encapsulate(t.TransformPoint(offset + new Vector2(-s.x, -s.y)));
                result.Encapsulate(t.TransformPoint(offset + new Vector2(s.x, -s.y)));
                result.Encapsulate(t.TransformPoint(offset + new Vector2(-s.x, s.y)));
                result.Encapsulate(t.TransformPoint(offset + new Vector2(s.x, s.y)));
                return result;
            }
        }

        /// <summary>Whether a world point lies inside, judged in the collider's own plane.</summary>
        public bool OverlapPoint(Vector2 point)
        {
            var local = transform.InverseTransformPoint(new Vector3(point.x, point.y, transform.position.z));
            var s = Size / 2f;
            return Mathf.Abs(local.x - offset.x) <= s.x && Mathf.Abs(local.y - offset.y) <= s.y;
        }

        /// <summary>A 3D ray crosses the collider's plane inside its rectangle.</summary>
        internal bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            var box = new Bounds(new Vector3(offset.x, offset.y, 0f), new Vector3(Size.x, Size.y, 0f));
            return PhysicsMath.RayBox(transform, box, ray, out distance, out _);
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        public float edgeRadius;
        public bool autoTiling;

        internal override Vector2 Size => size;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        /// <summary>
        /// The circle is treated as its square of side 2r for bounds, points and rays; Unity tests
        /// the circle itself.
        /// </summary>
        internal override Vector2 Size => Vector2.one * radius * 2f;
    }

    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float gravityScale = 1f;
        public bool isKinematic;
        public float mass = 1f;

        public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force)
        {
            if (isKinematic) return;
            velocity += mode == ForceMode2D.Impulse ? force / (mass > 0 ? mass : 1f) : force / (mass > 0 ? mass : 1f) * Time.fixedDeltaTime;
        }
    }

    public static class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        public const int AllLayers = ~0;

        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;

        static IEnumerable<Collider2D> Live(int layerMask)
            => Object.FindObjectsOfType<Collider2D>().Where(c => c.Live && (layerMask & (1 << c.gameObject.layer)) != 0 && (!c.isTrigger || queriesHitTriggers));

        /// <summary>The nearest 2D collider that a 3D ray (from a camera) crosses.</summary>
        public static RaycastHit2D GetRayIntersection(Ray ray) => GetRayIntersection(ray, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance) => GetRayIntersection(ray, distance, DefaultRaycastLayers);

        public static RaycastHit2D GetRayIntersection(Ray ray, float distance, int layerMask)
            => GetRayIntersectionAll(ray, distance, layerMask).FirstOrDefault();

        public static RaycastHit2D[] GetRayIntersectionAll(Ray ray, float distance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit2D>();
            foreach (var c in Live(layerMask))
                if (c.Intersect(ray, out float d) && d <= distance)
                {
                    var p = ray.GetPoint(d);
                    hits.Add(new RaycastHit2D { point = p, normal = -ray.direction, distance = d, collider = c });
                }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        /// <summary>Casts along the XY plane: hits a collider whose rectangle the segment enters (sampled).</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, Mathf.Infinity, DefaultRaycastLayers);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);

        /// <summary>
        /// Tests the world axis-aligned bounds of each collider, and the hit's normal is the
        /// reversed cast direction with fraction left at 0; Unity uses the real shape, the surface
        /// normal and the fraction of distance travelled.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var dir = direction.normalized;
            RaycastHit2D best = default;
            foreach (var c in Live(layerMask))
            {
                var b = c.bounds;
                var box = new Bounds(new Vector3(b.center.x, b.center.y, 0f), new Vector3(b.size.x, b.size.y, 1f));
                if (box.Contains(new Vector3(origin.x, origin.y, 0f)))
                {
                    if (best.collider == null || best.distance > 0f) best = new RaycastHit2D { point = origin, normal = -dir, distance = 0f, collider = c };
                    continue;
                }
                if (box.IntersectRay(new Ray(new Vector3(origin.x, origin.y, 0f), new Vector3(dir.x, dir.y, 0f)), out float d) && d <= distance
                    && (best.collider == null || d < best.distance))
                    best = new RaycastHit2D { point = origin + dir * d, normal = -dir, distance = d, collider = c };
            }
            return best;
        }

        public static Collider2D OverlapPoint(Vector2 point) => OverlapPoint(point, DefaultRaycastLayers);

        public static Collider2D OverlapPoint(Vector2 point, int layerMask) => Live(layerMask).FirstOrDefault(c => c.OverlapPoint(point));

        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Live(layerMask).Where(c => c.OverlapPoint(point)).ToArray();
    }

    static class PhysicsMath
    {
        /// <summary>
        /// A world ray against a box given in an object's local space (slab method in local space; the ray
        /// parameter is the world distance because the mapping is affine). Gives the entry distance and the
        /// world normal of the face hit; a ray starting inside hits at distance 0.
        /// </summary>
        internal static bool RayBox(Transform t, Bounds box, Ray ray, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            var w2l = t.worldToLocalMatrix;
            var o = w2l.MultiplyPoint3x4(ray.origin);
            var d = w2l.MultiplyVector(ray.direction);
            var min = box.min;
            var max = box.max;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            float sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float oi = o[i], di = d[i], lo = min[i], hi = max[i];
                if (Mathf.Abs(di) < 1e-9f)
                {
                    if (oi < lo - 1e-6f || oi > hi + 1e-6f) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                float s = -1f;
                if (t1 > t2)
                {
                    var tmp = t1; t1 = t2; t2 = tmp;
                    s = 1f;
                }
                if (t1 > tMin) { tMin = t1; axis = i; sign = s; }
                if (t2 < tMax) tMax = t2;
                if (tMin > tMax + 1e-6f) return false;
            }
            if (tMax < 0f) return false;
            distance = Mathf.Max(0f, tMin);
            var localNormal = Vector3.zero;
            if (axis >= 0 && tMin >= 0f) localNormal[axis] = sign;
            else localNormal = -d;
            normal = t.localToWorldMatrix.inverse.transpose.MultiplyVector(localNormal).normalized;
            return true;
        }
    }
}
