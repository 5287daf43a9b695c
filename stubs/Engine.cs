// Stand-in for the Unity engine: the members that the game's scripts call, and the host entry points
// (Engine, Input's fields, AddComponent, SendMessage) with which example/ builds the scene and runs
// frames. It renders nothing and detects no contacts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
  public static class Engine {
    internal static List<GameObject> objects = new List<GameObject>();
    static List<Routine> routines = new List<Routine>();
    static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
    internal static string pending, active;

    class Routine { public MonoBehaviour owner; public IEnumerator steps; public float until; }

    public static void Reset() {
      objects.Clear(); routines.Clear(); scenes.Clear();
      pending = null; Time.time = 0;
      Input.button = false; Input.keys.Clear(); Input.EndFrame();
    }

    // The scene's build step under its name; the first one registered has build index 0.
    public static void AddScene(string name, Action build) => scenes[name] = build;

    // Takes an object and its children out of the scene: a prefab, which only Instantiate brings in.
    public static void Prefab(GameObject g) => Remove(g);

    public static void Frame(float step) {
      Time.deltaTime = step * Time.timeScale;
      Time.time += Time.deltaTime;
      foreach (var b in Scripts())
        if (!b.started && b.gameObject.activeInHierarchy) { b.started = true; Send(b, "Start"); }
      // Here FixedUpdate runs exactly once per frame, with the frame's deltaTime. Unity runs it
      // zero or more times per frame at a fixed timestep.
      Each("FixedUpdate");
      foreach (var body in objects.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<Rigidbody>()).Where(r => r != null && !r.isKinematic).ToList()) {
        // Only gravity and linear velocity move a body here. Unity's physics also applies drag and
        // angular motion.
        body.velocity += Physics.gravity * Time.deltaTime;
        body.transform.position += body.velocity * Time.deltaTime;
      }
      Each("Update");
      foreach (var r in routines.ToList()) Step(r);
      Each("LateUpdate");
      Each("OnGUI");
      if (pending != null) Load();
      Input.EndFrame();
    }

    static void Load() {
      active = pending; pending = null;
      foreach (var g in objects.Where(g => g.transform.parent == null && !g.keep).ToList()) Remove(g);
      int first = objects.Count;
      scenes[active]();
      foreach (var g in objects.Skip(first).Where(g => g.transform.parent == null).ToList()) Enable(g);
      int index = scenes.Keys.ToList().IndexOf(active);
      foreach (var b in Scripts()) if (b.gameObject.inScene) Send(b, "OnLevelWasLoaded", index);
    }

    static List<MonoBehaviour> Scripts() =>
      objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<MonoBehaviour>()).ToList();

    static void Each(string message) {
      foreach (var b in Scripts()) if (b.started && b.gameObject.activeInHierarchy) Send(b, message);
    }

    internal static void Send(MonoBehaviour b, string message, params object[] args) =>
      b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
        ?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, args, null);

    // Awake (once) and OnEnable for an object that has just become active, and its active children.
    internal static void Enable(GameObject g) {
      if (!g.activeInHierarchy) return;
      foreach (var b in g.comps.OfType<MonoBehaviour>().ToList()) {
        if (!b.awake) { b.awake = true; Send(b, "Awake"); }
        // Here OnEnable is sent even to a disabled behaviour, while Unity sends it only to enabled
        // ones.
        Send(b, "OnEnable");
      }
      foreach (var child in g.transform.kids.ToList()) Enable(child.gameObject);
    }

    internal static void Remove(GameObject g) {
      foreach (var child in g.transform.kids.ToList()) Remove(child.gameObject);
      objects.Remove(g);
      g.inScene = false;
    }

    // A coroutine takes its first step in this frame's coroutine pass.
    internal static void Start(MonoBehaviour owner, IEnumerator steps) => routines.Add(new Routine { owner = owner, steps = steps });

    static void Step(Routine r) {
      // Here a coroutine ends only when its object leaves the scene. Unity also stops it when the
      // object is deactivated.
      if (!r.owner.gameObject.inScene) { routines.Remove(r); return; }
      if (Time.time < r.until) return;
      if (!r.steps.MoveNext()) routines.Remove(r);
      else r.until = r.steps.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
    }

    internal static GameObject Clone(GameObject original, Dictionary<object, object> map) {
      var copy = new GameObject(original.name) { tag = original.tag, active = original.active };
      map[original] = copy;
      map[original.transform] = copy.transform;
      copy.transform.localRotation = original.transform.localRotation;
      (copy.transform.localPosition, copy.transform.localScale) = (original.transform.localPosition, original.transform.localScale);
      foreach (var c in original.comps.Where(c => !(c is Transform))) {
        var n = (Component)Activator.CreateInstance(c.GetType());
        n.gameObject = copy;
        copy.comps.Add(n);
        map[c] = n;
      }
      foreach (var child in original.transform.kids) Clone(child.gameObject, map).transform.Attach(copy.transform);
      return copy;
    }

    internal static object Map(object value, Dictionary<object, object> map) {
      if (value is Array a) {
        var b = (Array)a.Clone();
        for (int i = 0; i < a.Length; i++) b.SetValue(Map(a.GetValue(i), map), i);
        return b;
      }
      return value != null && map.TryGetValue(value, out var m) ? m : value;
    }
  }

  public class Object {
    public virtual string name { get; set; }

    // Takes effect at once here; the engine defers it to the frame's end.
    public static void Destroy(Object o) {
      // A component passed in is ignored here, while Unity's Destroy removes that component.
      if (o is GameObject g) { Engine.Remove(g); g.transform.Attach(null); }
    }

    public static void DestroyImmediate(Object o) => Destroy(o);

    public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).keep = true;

    // Copies the whole tree: each script anew, its public fields copied, references into the
    // original's tree pointed at the copy's counterparts.
    public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
      var map = new Dictionary<object, object>();
      var copy = Engine.Clone(original, map);
      // Only public fields are copied here. Unity also copies private fields marked for
      // serialization, which keep their defaults in this copy.
      foreach (var pair in map.Where(p => p.Key is Component))
        foreach (var f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
          f.SetValue(pair.Value, Engine.Map(f.GetValue(pair.Key), map));
      copy.transform.position = position;
      copy.transform.rotation = rotation;
      Engine.Enable(copy);
      return copy;
    }
  }

  public class GameObject : Object {
    internal List<Component> comps = new List<Component>();
    internal bool active = true, inScene = true, keep;
    public string tag = "Untagged";
    public Transform transform { get; }

    public GameObject(string name) {
      this.name = name;
      transform = AddComponent<Transform>();
      Engine.objects.Add(this);
    }

    public bool activeSelf => active;
    internal bool activeInHierarchy => inScene && active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

    public void SetActive(bool value) {
      bool was = activeInHierarchy;
      active = value;
      // Turning an object off sends no OnDisable here, unlike Unity.
      if (!was) Engine.Enable(this);
    }

    public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();

    public T AddComponent<T>() where T : Component, new() {
      // Unity runs Awake and OnEnable as soon as a component is added to an active object. Here
      // they wait for Engine.Enable.
      var c = new T { gameObject = this };
      comps.Add(c);
      return c;
    }

    /// <summary>
    /// Only the plain name is matched here. Unity also reads a name containing slashes as a path
    /// through the hierarchy.
    /// </summary>
    public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    /// <summary>
    /// A tag that is not defined gives null here, unlike Unity, which throws.
    /// </summary>
    public static GameObject FindWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);

    /// <summary>
    /// A message with no receiver is skipped silently here. Unity's SendMessage logs an error by
    /// default.
    /// </summary>
    public void SendMessage(string method, object value) {
      foreach (var b in comps.OfType<MonoBehaviour>().ToList()) Engine.Send(b, method, value);
    }
  }

  public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform => gameObject.transform;
    public string tag => gameObject.tag;
    public override string name { get => gameObject.name; set => gameObject.name = value; }
    public T GetComponent<T>() => gameObject.GetComponent<T>();
  }

  public class Behaviour : Component { public bool enabled = true; }

  public class MonoBehaviour : Behaviour {
    internal bool awake, started;
    public void StartCoroutine(IEnumerator routine) => Engine.Start(this, routine);
    public static void print(object message) => Console.WriteLine(message);
  }

  public class Transform : Component {
    Transform up;
    internal List<Transform> kids = new List<Transform>();
    Quaternion local = Quaternion.identity;
    public Vector3 localPosition, localScale = new Vector3(1, 1, 1);

    public Quaternion localRotation { get => local; set => local = value.normalized; }

    public Vector3 position {
      // The parent's scale is ignored in both directions here, while Unity's world position
      // includes the parents' scale.
      get => up == null ? localPosition : up.position + up.rotation * localPosition;
      set => localPosition = up == null ? value : up.rotation.inverse * (value - up.position);
    }

    public Quaternion rotation {
      get => up == null ? local : up.rotation * local;
      set => localRotation = up == null ? value : up.rotation.inverse * value;
    }

    // Setting the parent keeps the world position and rotation.
    public Transform parent {
      get => up;
      set { var (p, r) = (position, rotation); Attach(value); position = p; rotation = r; }
    }

    internal void Attach(Transform t) { up?.kids.Remove(this); up = t; t?.kids.Add(this); }
  }

  public class Rigidbody : Component {
    public Vector3 velocity;
    public bool isKinematic;
    public void MoveRotation(Quaternion rotation) => transform.rotation = rotation;
  }

  public class Collider : Behaviour { }
  public class BoxCollider : Collider { }
  public class MeshRenderer : Behaviour { }
  public class Collision { }
  public class Texture { }
  public enum KeyCode { R }

  public class WaitForSeconds {
    internal float seconds;
    public WaitForSeconds(float seconds) => this.seconds = seconds;
  }

  public struct Vector3 {
    public float x, y, z;
    public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    public static Vector3 up => new Vector3(0, 1, 0);
    public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
    public Vector3 normalized => magnitude > 0 ? this * (1 / magnitude) : this;
    public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
    public static Vector3 operator -(Vector3 a, Vector3 b) => a + b * -1;
    public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
    public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b - a) * Mathf.Clamp01(t);
  }

  public struct Vector2 {
    public float x, y;
    public Vector2(float x, float y) { this.x = x; this.y = y; }
    public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
  }

  public struct Quaternion {
    public float x, y, z, w;
    public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
    public static Quaternion identity => new Quaternion(0, 0, 0, 1);
    internal Quaternion inverse => new Quaternion(-x, -y, -z, w);

    internal Quaternion normalized {
      get { float m = MathF.Sqrt(x * x + y * y + z * z + w * w); return new Quaternion(x / m, y / m, z / m, w / m); }
    }

    // Degrees, turned about Z, then X, then Y.
    public static Quaternion Euler(float x, float y, float z) => Turn(0, 1, 0, y) * Turn(1, 0, 0, x) * Turn(0, 0, 1, z);
    public static Quaternion Euler(Vector3 v) => Euler(v.x, v.y, v.z);

    static Quaternion Turn(float ax, float ay, float az, float degrees) {
      float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
      return new Quaternion(ax * s, ay * s, az * s, MathF.Cos(half));
    }

    public static Quaternion Lerp(Quaternion a, Quaternion b, float t) {
      t = Mathf.Clamp01(t);
      return new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t).normalized;
    }

    public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
      a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
      a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
      a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
      a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

    public static Vector3 operator *(Quaternion q, Vector3 v) {
      var r = q * new Quaternion(v.x, v.y, v.z, 0) * q.inverse;
      return new Vector3(r.x, r.y, r.z);
    }
  }

  public struct Color {
    public float r, g, b, a;
    public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
  }

  public struct Rect {
    public float x, y, width, height;
    public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
    internal bool Contains(float px, float py) => px >= x && px < x + width && py >= y && py < y + height;
  }

  public static class Mathf {
    public static float MoveTowards(float current, float target, float maxDelta) =>
      MathF.Abs(target - current) <= maxDelta ? target : current + MathF.Sign(target - current) * maxDelta;
    public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
    public static float Round(float f) => MathF.Round(f);
    public static float Sin(float f) => MathF.Sin(f);
    internal static float Clamp01(float t) => Math.Clamp(t, 0, 1);
  }

  public static class Random {
    static System.Random source = new System.Random();
    public static void InitState(int seed) => source = new System.Random(seed);
    public static float value => (float)source.NextDouble();

    // A uniform random rotation.
    public static Quaternion rotation {
      get {
        float u = value, a = 2 * MathF.PI * value, b = 2 * MathF.PI * value;
        float s = MathF.Sqrt(1 - u), t = MathF.Sqrt(u);
        return new Quaternion(s * MathF.Sin(a), s * MathF.Cos(a), t * MathF.Sin(b), t * MathF.Cos(b));
      }
    }
  }

  public static class Time {
    public static float deltaTime { get; internal set; }
    public static float time { get; internal set; }
    public static float timeScale = 1;
  }

  public static class Screen {
    /// <summary>
    /// This is a fixed portrait size, while Unity reports the real screen.
    /// </summary>
    public static int width => 1080;
    public static int height => 1920;
  }

  public static class Debug {
    public static void Log(object message) => Console.WriteLine(message);
  }

  public static class Physics {
    /// <summary>
    /// Gravity is zero until the game sets it, while Unity's default is (0, -9.81, 0).
    /// </summary>
    public static Vector3 gravity;
  }

  // The host sets the button, pointer (origin bottom left) and keys before each frame.
  public static class Input {
    public static bool button;
    public static Vector3 mousePosition;
    public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
    static bool wasDown;
    static HashSet<KeyCode> wereDown = new HashSet<KeyCode>();

    /// <summary>
    /// The button index is ignored here, so every index reads the one button, while Unity tracks
    /// each mouse button separately.
    /// </summary>
    public static bool GetMouseButton(int b) => button;
    public static bool GetMouseButtonDown(int b) => button && !wasDown;
    public static bool GetMouseButtonUp(int b) => !button && wasDown;
    public static bool GetKeyDown(KeyCode key) => keys.Contains(key) && !wereDown.Contains(key);
    internal static void EndFrame() { wasDown = button; wereDown = new HashSet<KeyCode>(keys); }
  }

  public static class GUI {
    // GUI rects count y from the top.
    public static bool Button(Rect r, string text) =>
      Input.GetMouseButtonDown(0) && r.Contains(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
  }

  // Kept in a small text file of key=value lines.
  public static class PlayerPrefs {
    public static string path = "PlayerPrefs.txt";

    static Dictionary<string, int> Read() => File.Exists(path)
      ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
      : new Dictionary<string, int>();

    public static int GetInt(string key) => Read().TryGetValue(key, out var v) ? v : 0;

    public static void SetInt(string key, int value) {
      var all = Read();
      all[key] = value;
      File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
    }
  }
}

namespace UnityEngine.UI {
  public class Text : Behaviour {
    public string text;
    public Color color;
    public int fontSize;
  }
}

namespace UnityEngine.SceneManagement {
  public struct Scene { public string name; }

  public static class SceneManager {
    // The load happens at the end of the frame that asked for it.
    public static void LoadScene(string name) => Engine.pending = name;
    public static Scene GetActiveScene() => new Scene { name = Engine.active };
  }
}
