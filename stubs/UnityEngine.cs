// A plain stand-in for the Unity engine: only the members that src/, the example and the tests call.
// Nothing is simulated, rendered or played; the host (example/) builds the scene, sets the input,
// wheel rpm and velocity, delivers collisions and steps frames through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using N = System.Numerics;

namespace UnityEngine
{
    // The host's side of the stand-in: the scene's objects, the messages and the frame loop.
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new();
        static readonly List<(IEnumerator routine, float at)> routines = new();

        // Empties the scene and the engine's state, as before a level loads.
        public static void Clear()
        {
            objects.Clear();
            routines.Clear();
            Time.time = 0;
            Time.timeScale = 1;
            Application.levelAsked = -1;
            Application.levelAddedAsked = null;
            Application.quitAsked = false;
            Input.touches = new Touch[0];
            Input.acceleration = default;
            Input.axes.Clear();
            Input.keysUp.Clear();
            GUI.drawn.Clear();
        }

        // Runs every Awake once the host has set the inspector fields.
        public static void Load()
        {
            foreach (var b in Behaviours()) Call(b, "Awake");
        }

        // One frame of dt seconds: Start where not yet run, Update, coroutines, LateUpdate, OnGUI.
        public static void Frame(float dt)
        {
            // Time.time, deltaTime and timeScale are plain fields here that the host and the tests
            // set directly, whereas Unity's Time.time and deltaTime are read-only.
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var b in Live().Where(b => !b.started))
            {
                b.started = true;
                Call(b, "Start");
            }
            foreach (var b in Live()) Call(b, "Update");
            // A routine that yields null, or anything but WaitForSeconds, is due at the current
            // time. So one started during Update resumes later in that same frame, whereas Unity
            // resumes it in the next frame.
            foreach (var r in routines.ToList().Where(r => Time.time >= r.at))
            {
                routines.Remove(r);
                Run(r.routine);
            }
            foreach (var b in Live()) Call(b, "LateUpdate");
            GUI.drawn.Clear();
            // OnGUI runs exactly once per frame here, whereas Unity calls it once for each GUI
            // event, so several times in some frames.
            foreach (var b in Live()) Call(b, "OnGUI");
        }

        static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList());

        static IEnumerable<MonoBehaviour> Live() => Behaviours().Where(b => b.enabled && b.gameObject.activeSelf);

        internal static void Run(IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((routine, Time.time + (routine.Current is WaitForSeconds w ? w.seconds : 0)));
        }

        // Calls a message method found by name, private ones too, as Unity does.
        internal static void Call(object target, string message, params object[] args)
        {
            var m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : args, null);
        }
    }

    public class Object
    {
        public string name;

        /// <summary>
        /// Only null converts to false here, whereas a Unity Object also converts to false once it
        /// has been destroyed.
        /// </summary>
        public static implicit operator bool(Object exists) => exists != null;
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        internal readonly List<Component> components = new();

        public GameObject(string name)
        {
            this.name = name;
            AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform => GetComponent<Transform>();
        public Rigidbody rigidbody => GetComponent<Rigidbody>();
        public AudioSource audio => GetComponent<AudioSource>();

        public void SetActive(bool value) => activeSelf = value;

        public static GameObject Find(string name) => Engine.objects.FirstOrDefault(o => o.activeSelf && o.name == name);

        public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // Calls the method on every component of this object, even a disabled one, as Unity does.
        public void SendMessage(string methodName, object value)
        {
            // A message that no component handles is skipped silently here, whereas Unity's
            // default SendMessage logs an error when it finds no receiver.
            foreach (var c in components.ToList()) Engine.Call(c, methodName, value);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public Rigidbody rigidbody => gameObject.rigidbody;
        public AudioSource audio => gameObject.audio;
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public void StartCoroutine(IEnumerator routine) => Engine.Run(routine);

        // As in Unity, a name stops only coroutines started by name, and none here are.
        public void StopCoroutine(string methodName) { }
    }

    public class WaitForSeconds
    {
        public readonly float seconds;

        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    // No parents: local and world values are the same.
    public class Transform : Component
    {
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 localPosition { get => position; set => position = value; }
        public Quaternion localRotation { get => rotation; set => rotation = value; }
        public Vector3 eulerAngles => rotation.eulerAngles;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

        public Vector3 TransformPoint(Vector3 position) => this.position + rotation * position;

        // Turns forward toward the target, with no roll.
        public void LookAt(Transform target)
        {
            var d = target.position - position;
            rotation = Quaternion.Euler(-MathF.Asin(d.y / d.magnitude) * Mathf.Rad2Deg, MathF.Atan2(d.x, d.z) * Mathf.Rad2Deg, 0);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 centerOfMass, velocity;
        public float drag;
        public RigidbodyConstraints constraints;
    }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    // The host sets rpm; nothing is simulated, so there is no ground hit to report.
    public class WheelCollider : Component
    {
        public float motorTorque, brakeTorque, steerAngle, rpm, radius = 0.5f, suspensionDistance = 0.3f;
        public Vector3 center;

        public bool GetGroundHit(out WheelHit hit)
        {
            hit = default;
            return false;
        }
    }

    public struct WheelHit
    {
        public float sidewaysSlip;
    }

    public struct RaycastHit
    {
        public Vector3 point;
    }

    // The only collider is flat ground at y = 0.
    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
        {
            float t = direction.y < 0 ? origin.y / -direction.y : -1;
            hitInfo = new RaycastHit { point = origin + direction * t };
            return t >= 0 && t * direction.magnitude <= maxDistance;
        }
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    // Silent: it only keeps whether it plays.
    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;

        public void Stop() => isPlaying = false;
    }

    public class Texture : Object { }

    public class Texture2D : Texture { }

    public static class Resources
    {
        // A Texture2D, named after its file, for each image under Resources/<path> beside the program, in name order.
        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            // The type argument is ignored and every PNG file becomes a Texture2D, whereas Unity
            // returns only assets of the asked type from the built Resources.
            var folder = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            if (!Directory.Exists(folder)) return new Object[0];
            return Directory.GetFiles(folder, "*.png").Order(StringComparer.Ordinal)
                .Select(f => new Texture2D { name = Path.GetFileNameWithoutExtension(f) }).ToArray();
        }
    }

    public static class Time
    {
        public static float time, deltaTime, timeScale = 1;
    }

    public static class Screen
    {
        public static int width = 1024, height = 768;
    }

    // Set by the host for each frame.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 acceleration;
        public static bool multiTouchEnabled;
        public static readonly Dictionary<string, float> axes = new();
        public static readonly HashSet<KeyCode> keysUp = new();

        /// <summary>
        /// An axis that was never set reads 0 here, whereas Unity throws an ArgumentException for
        /// an axis that is not set up in the input manager.
        /// </summary>
        public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);

        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { Escape = 27 }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    // No scene file loads: the levels asked for and a quit are kept for the host.
    public static class Application
    {
        public static int loadedLevel, levelAsked = -1;
        public static string levelAddedAsked;
        public static bool quitAsked;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void LoadLevel(int index) => levelAsked = index;

        public static void LoadLevelAdditive(string name) => levelAddedAsked = name;

        public static void Quit() => quitAsked = true;
    }

    // Kept in memory.
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> prefs = new();

        public static int GetInt(string key, int defaultValue = 0) => prefs.GetValueOrDefault(key) is int i ? i : defaultValue;

        public static float GetFloat(string key, float defaultValue = 0) => prefs.GetValueOrDefault(key) is float f ? f : defaultValue;

        public static void SetInt(string key, int value) => prefs[key] = value;

        public static void SetFloat(string key, float value) => prefs[key] = value;

        public static void DeleteKey(string key) => prefs.Remove(key);

        public static void DeleteAll() => prefs.Clear();

        public static void Save() { }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Nothing is drawn: what a frame draws is kept in drawn for the host.
    public static class GUI
    {
        public static N.Matrix4x4 matrix = N.Matrix4x4.Identity;
        public static readonly List<(string what, Rect rect, float turn)> drawn = new();

        public static void DrawTexture(Rect position, Texture image) => Draw(image?.name, position);

        public static void Label(Rect position, string text) => Draw(text, position);

        // True in the frame a touch begins inside it.
        public static bool Button(Rect position, string text) => Draw(text, position) && Touched(position, t => t.phase == TouchPhase.Began);

        // True while a touch is inside it.
        public static bool RepeatButton(Rect position, string text) =>
            Draw(text, position) && Touched(position, t => t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled);

        static bool Draw(string what, Rect rect)
        {
            drawn.Add((what, rect, MathF.Atan2(matrix.M12, matrix.M11) * Mathf.Rad2Deg));
            return true;
        }

        // GUI rects have y down, touches y up.
        static bool Touched(Rect rect, Func<Touch, bool> phase) =>
            Input.touches.Any(t => phase(t) && rect.Contains(new Vector2(t.position.x, Screen.height - t.position.y)));
    }

    public static class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) =>
            GUI.matrix *= N.Matrix4x4.CreateTranslation(-pivotPoint.x, -pivotPoint.y, 0) * N.Matrix4x4.CreateRotationZ(angle * Mathf.Deg2Rad)
                * N.Matrix4x4.CreateTranslation(pivotPoint.x, pivotPoint.y, 0);
    }

    public struct Rect
    {
        public float x, y, width, height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }

        public Vector2 center => new Vector2(x + width / 2, y + height / 2);

        public bool Contains(Vector2 point) => point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;

        public override string ToString() => $"(x:{x:F0}, y:{y:F0}, width:{width:F0}, height:{height:F0})";
    }

    public static class Mathf
    {
        public const float Deg2Rad = MathF.PI / 180, Rad2Deg = 180 / MathF.PI;

        public static float Abs(float f) => Math.Abs(f);

        public static float Ceil(float f) => MathF.Ceiling(f);

        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

        // Lerps the short way round.
        public static float LerpAngle(float a, float b, float t) => a + (((b - a) % 360 + 540) % 360 - 180) * Math.Clamp(t, 0, 1);

        public static bool Approximately(float a, float b) =>
            Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }

        public static Vector2 zero => new Vector2(0, 0);
        public static Vector2 up => new Vector2(0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y);

        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);

        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);

        // The unsigned angle in degrees, 0 to 180.
        public static float Angle(Vector2 from, Vector2 to)
        {
            float lengths = from.magnitude * to.magnitude;
            return lengths == 0 ? 0 : MathF.Acos(Math.Clamp((from.x * to.x + from.y * to.y) / lengths, -1, 1)) * Mathf.Rad2Deg;
        }

        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);

        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);

        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;

        public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
    }

    public struct Quaternion
    {
        public float x, y, z, w;

        Quaternion(N.Quaternion q) => (x, y, z, w) = (q.X, q.Y, q.Z, q.W);

        N.Quaternion Numerics => new N.Quaternion(x, y, z, w);

        public static Quaternion identity => new Quaternion(N.Quaternion.Identity);

        // Unity's order: z first, then x, then y.
        public static Quaternion Euler(float x, float y, float z) =>
            new Quaternion(N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));

        // The same angles back, each 0 to 360.
        public Vector3 eulerAngles => new Vector3(
            Degrees(MathF.Asin(Math.Clamp(2 * (w * x - y * z), -1, 1))),
            Degrees(MathF.Atan2(2 * (x * z + w * y), 1 - 2 * (x * x + y * y))),
            Degrees(MathF.Atan2(2 * (x * y + w * z), 1 - 2 * (x * x + z * z))));

        static float Degrees(float radians) => (radians * Mathf.Rad2Deg % 360 + 360) % 360;

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.Numerics * b.Numerics);

        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            var r = N.Vector3.Transform(new N.Vector3(v.x, v.y, v.z), q.Numerics);
            return new Vector3(r.X, r.Y, r.Z);
        }
    }
}
