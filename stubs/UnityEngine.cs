// A plain stand-in for the Unity engine: what the scripts in src/ call, and frames, physics and input.
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine;

public record struct Vector3(float x, float y, float z)
{
    internal N.Vector3 n => new(x, y, z);
    public static implicit operator Vector3(N.Vector3 v) => new(v.X, v.Y, v.Z);
    public static Vector3 up => new(0, 1, 0);
    public float magnitude => n.Length();
    public Vector3 normalized => N.Vector3.Normalize(n);
    public static Vector3 operator +(Vector3 a, Vector3 b) => a.n + b.n;
    public static Vector3 operator -(Vector3 a, Vector3 b) => a.n - b.n;
    public static Vector3 operator -(Vector3 a) => -a.n;
    public static Vector3 operator *(Vector3 a, float f) => a.n * f;

    // A critically damped spring, solved exactly over one step.
    public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 velocity, float smoothTime)
    {
        float w = 2 / smoothTime, e = MathF.Exp(-w * Time.deltaTime);
        Vector3 d = current - target, k = (velocity + d * w) * Time.deltaTime;
        velocity = (velocity - k * w) * e;
        return target + (d + k) * e;
    }
}

public record struct Quaternion(N.Quaternion q)
{
    public static Quaternion identity => new(N.Quaternion.Identity);
    public static Quaternion operator *(Quaternion a, Quaternion b) => new(a.q * b.q);
    public static Vector3 operator *(Quaternion a, Vector3 v) => N.Vector3.Transform(v.n, a.q);
    public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new(N.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));

    public static Quaternion FromToRotation(Vector3 from, Vector3 to)
    {
        N.Vector3 f = from.normalized.n, t = to.normalized.n;
        return new(N.Quaternion.Normalize(new(N.Vector3.Cross(f, t), 1 + N.Vector3.Dot(f, t))));
    }
}

public record struct Ray(Vector3 origin, Vector3 direction);
public struct RaycastHit { }
public record struct LayerMask(int value);
public enum KeyCode { A, D, F }
public enum ForceMode { Force, Impulse }
public enum RigidbodyConstraints { FreezeRotation }
public enum CursorLockMode { Locked }
/// <summary>
/// The type argument is ignored here, while Unity adds the required component when the script is
/// added.
/// </summary>
public class RequireComponent(Type _) : Attribute;
public static class Cursor { public static CursorLockMode lockState; }
/// <summary>
/// deltaTime stays fixed here and Frame runs one FixedUpdate per frame. In Unity, deltaTime varies
/// and FixedUpdate may run zero or several times a frame.
/// </summary>
public static class Time { public static float time, deltaTime = .02f, fixedDeltaTime = .02f; }

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Log(message);
}

public static class Input
{
    public static HashSet<string> held = [], last = [];
    public static bool GetButtonDown(string button) => held.Contains(button) && !last.Contains(button);
    public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
    public static bool GetKey(KeyCode key) => held.Contains(key.ToString());
}

public class Object
{
    float dies = float.MaxValue;
    static bool Gone(Object o) => o is null || o.dies <= Time.time;
    public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    /// <summary>
    /// Here the object counts as null as soon as Time.time reaches the set time. Unity defers a
    /// zero-delay destroy until after the current update loop.
    /// </summary>
    public static void Destroy(Object obj, float t = 0) => obj.dies = Time.time + t;

    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
    {
        var g = new GameObject { tag = original.tag, layer = original.layer };
        foreach (var c in original.components.Skip(1)) g.Add((Component)c.MemberwiseClone());
        (g.transform.position, g.transform.rotation) = (position, rotation);
        return g;
    }
}

public class GameObject : Object
{
    public string tag;
    public int layer;
    public List<Component> components = [];
    public Transform transform;

    public GameObject()
    {
        transform = AddComponent<Transform>();
        Engine.objects.Add(this);
    }

    public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
    internal Component Add(Component c)
    {
        c.gameObject = this;
        components.Add(c);
        Engine.Send(c, "Awake");
        return c;
    }

    public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
    public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.Find(g => g.tag == tag);
}

public class Component : Object
{
    public GameObject gameObject;
    public Transform transform => gameObject.transform;
    public T GetComponent<T>() => gameObject.GetComponent<T>();
    public bool CompareTag(string tag) => gameObject.tag == tag;
}

public class MonoBehaviour : Component { internal bool started; }
public class Camera : Component { public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>(); }
public class Collider : Component { public bool isTrigger; }
public class SphereCollider : Collider { public float radius = .5f; }

public class Animator : Component
{
    public Dictionary<string, int> parameters = [];
    public void SetBool(string name, bool value) => parameters[name] = value ? 1 : 0;
    /// <summary>
    /// A trigger here is a running count of calls, while Unity's trigger is a flag that a
    /// transition resets.
    /// </summary>
    public void SetTrigger(string name) => parameters[name] = parameters.GetValueOrDefault(name) + 1;
}

public class Transform : Component
{
    public Transform parent;
    public Vector3 localPosition;
    public Quaternion localRotation = Quaternion.identity;
    // A child follows its parent; only a root is moved or turned here.
    public Vector3 position { get => parent == null ? localPosition : parent.position + parent.rotation * localPosition; set => localPosition = value; }
    public Quaternion rotation { get => parent == null ? localRotation : parent.rotation * localRotation; set => localRotation = value; }
    public Vector3 up => rotation * Vector3.up;
    public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    public void Rotate(Vector3 axis, float angle) =>
        rotation *= new Quaternion(N.Quaternion.CreateFromAxisAngle(axis.normalized.n, angle * MathF.PI / 180));
}

public class Rigidbody : Component
{
    public float mass = 1;
    /// <summary>
    /// useGravity and the constraints are never read here, while Unity applies world gravity
    /// whenever useGravity is set.
    /// </summary>
    public bool useGravity = true, freezeRotation;
    public RigidbodyConstraints constraints;
    public Vector3 velocity;
    internal HashSet<Collider> touching = [];
    public Vector3 position => transform.position;
    public void MovePosition(Vector3 position) => transform.position = position;
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) =>
        velocity += force * ((mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime) / mass);
}

public static class Physics
{
    public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance, LayerMask layerMask)
    {
        // hit is always left empty here, while Unity fills it, and only sphere colliders can be
        // hit.
        hit = default;
        return Engine.objects.Exists(g => (layerMask.value >> g.layer & 1) == 1 && g.GetComponent<SphereCollider>() is { } s
            && (ray.origin - g.transform.position).n is var o && N.Vector3.Dot(o, ray.direction.normalized.n) is var b
            && o.LengthSquared() - s.radius * s.radius is var c && c > 0 && -b - MathF.Sqrt(b * b - c) is var t && t >= 0 && t <= maxDistance);
    }
}

public static class Engine
{
    public static List<GameObject> objects = [];

    internal static void Send(Component c, string message, params object[] args) =>
        c.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(c, args);

    static MonoBehaviour[] Behaviours() => objects.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();

    public static void Reset()
    {
        (objects, Time.time, Input.held, Input.last) = ([], 0, [], []);
    }

    public static void Frame()
    {
        Time.time += Time.deltaTime;
        foreach (var b in Behaviours()) if (!b.started) { b.started = true; Send(b, "Start"); }
        foreach (var b in Behaviours()) Send(b, "FixedUpdate");
        foreach (var g in objects.ToArray()) if (g.GetComponent<Rigidbody>() is { } rb) Step(g, rb);
        foreach (var b in Behaviours()) Send(b, "Update");
        objects.RemoveAll(g => g == null);
        Input.last = [.. Input.held];
    }

    // A solid sphere stops a body on its surface; a trigger sphere calls OnTriggerEnter once a contact.
    static void Step(GameObject g, Rigidbody rb)
    {
        g.transform.position += rb.velocity * Time.fixedDeltaTime;
        if (g.GetComponent<SphereCollider>() is not { } s) return;
        foreach (var c in objects.SelectMany(o => o.components).OfType<SphereCollider>().Where(c => c != s).ToArray())
        {
            Vector3 d = g.transform.position - c.transform.position;
            float r = s.radius + c.radius;
            if (d.magnitude >= r) rb.touching.Remove(c);
            else if (!c.isTrigger) (g.transform.position, rb.velocity) = (c.transform.position + d.normalized * r, default);
            else if (rb.touching.Add(c)) foreach (var b in g.components) Send(b, "OnTriggerEnter", c);
        }
    }
}
