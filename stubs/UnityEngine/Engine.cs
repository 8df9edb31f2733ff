// Stand-in for the Unity engine: the frame loop, physics step, scenes, keys and settings that a
// host drives. No part of the game.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.InputSystem;

namespace UnityEngine
{
    /// <summary>The host's side: scene builders by index, frames, keys and the sound device.</summary>
    public static class Engine
    {
        public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<string> played = new List<string>();
        public static bool quit;
        internal const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<DG.Tweening.Tween> tweens = new List<DG.Tweening.Tween>();
        internal static readonly HashSet<GameObject> destroying = new HashSet<GameObject>();
        internal static readonly HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), pressed = new HashSet<KeyCode>();
        internal static double time, fixedTime;
        internal static int frame;
        internal static int? nextScene;

        internal class Timer
        {
            public MonoBehaviour owner;
            public MethodInfo method;
            public double next;
            public float rate;
        }

        internal static List<GameObject> Live => objects.Where(g => g.activeInHierarchy).ToList();

        /// <summary>Takes the object out of the scene, so that it is only cloned.</summary>
        public static GameObject Prefab(GameObject g)
        {
            objects.Remove(g);
            return g;
        }

        public static void Reset()
        {
            Unload();
            InputAction.enabled.Clear();
            held.Clear();
            pressed.Clear();
            played.Clear();
            PlayerPrefs.values.Clear();
            PlayerPrefs.file = null;
            quit = false;
            nextScene = null;
            Time.timeScale = 1;
        }

        public static void Press(KeyCode key)
        {
            if (held.Add(key)) pressed.Add(key);
            InputAction.KeysChanged();
        }

        public static void Release(KeyCode key)
        {
            held.Remove(key);
            InputAction.KeysChanged();
        }

        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !quit; i++) Frame();
        }

        static void Frame()
        {
            if (nextScene is int scene)
            {
                nextScene = null;
                Unload();
                scenes[scene]();
                foreach (var g in Live) Activate(g, true);
            }
            frame++;
            down.Clear();
            down.UnionWith(pressed);
            pressed.Clear();
            // Each frame advances game time by exactly timeScale/60 seconds, whatever real time
            // passes, unlike Unity, where frame time varies.
            time += Time.timeScale / 60.0;
            Each("Start");
            while (fixedTime + Time.fixedDeltaTime <= time + 1e-9)
            {
                fixedTime += Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics();
            }
            Each("Update");
            foreach (var c in coroutines.ToList())
                if (c.frame < frame && time >= c.resume - 1e-9 && !Catch(() => c.Step())) coroutines.Remove(c);
            foreach (var t in timers.ToList())
                for (; time >= t.next - 1e-9 && timers.Contains(t); t.next += t.rate) Catch(() => t.method.Invoke(t.owner, null) == null);
            foreach (var t in tweens.ToList()) t.Advance(Time.timeScale / 60f);
            foreach (var g in destroying.ToList()) Kill(g);
            destroying.Clear();
            coroutines.RemoveAll(c => c.owner.dead);
            timers.RemoveAll(t => t.owner.dead);
            tweens.RemoveAll(t => t.target.dead);
            touching.RemoveWhere(p => p.Item1.dead || p.Item2.dead);
        }

        static bool Catch(Func<bool> f)
        {
            try { return f(); }
            catch (Exception e) { Debug.LogError((e as TargetInvocationException)?.InnerException ?? e); return false; }
        }

        static void Each(string message)
        {
            foreach (var b in Live.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                if (b.awake && b.gameObject.activeInHierarchy && b.started == (message != "Start"))
                {
                    b.started = true;
                    Call(b, message);
                }
        }

        internal static void Call(MonoBehaviour b, string message, params object[] args)
        {
            var m = b.GetType().GetMethod(message, Flags);
            if (m != null) Catch(() => m.Invoke(b, m.GetParameters().Length == 0 ? null : args) == null);
        }

        internal static void Activate(GameObject g, bool on)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
            {
                if (on && !b.awake)
                {
                    b.awake = true;
                    Call(b, "Awake");
                }
                if (b.awake) Call(b, on ? "OnEnable" : "OnDisable");
            }
        }

        internal static GameObject Clone(GameObject prefab, Vector3 position)
        {
            var g = new GameObject(prefab.name + "(Clone)") { tag = prefab.tag, activeSelf = prefab.activeSelf };
            g.components = prefab.components.Select(c => c.Clone(g)).ToList();
            g.transform = g.GetComponent<Transform>();
            g.transform.position = position;
            if (g.activeSelf) Activate(g, true);
            return g;
        }

        static void Kill(GameObject g)
        {
            if (g.dead) return;
            if (g.activeInHierarchy) Activate(g, false);
            g.dead = true;
            foreach (var c in g.components) c.dead = true;
            objects.Remove(g);
        }

        static void Unload()
        {
            foreach (var g in objects.ToList()) Kill(g);
            objects.Clear();
            coroutines.Clear();
            timers.Clear();
            tweens.Clear();
            touching.Clear();
            destroying.Clear();
        }

        static void Send(GameObject g, string message, object arg)
        {
            foreach (var b in g.components.OfType<MonoBehaviour>().ToList())
                if (b.awake) Call(b, message, arg);
        }

        static void Physics()
        {
            float dt = Time.fixedDeltaTime;
            var colliders = Live.SelectMany(g => g.components.OfType<Collider2D>()).ToList();
            foreach (var rb in Live.Select(g => g.GetComponent<Rigidbody2D>()).Where(r => r != null && !r.isKinematic).ToList())
            {
                rb.velocity.y -= 9.81f * rb.gravityScale * dt;
                rb.transform.position += (Vector3)(rb.velocity * dt);
                var me = rb.GetComponent<Collider2D>();
                if (me == null) continue;
                foreach (var other in colliders)
                {
                    if (other.gameObject == me.gameObject) continue;
                    Vector3 a = me.bounds.center, b = other.bounds.center, sa = me.bounds.size, sb = other.bounds.size;
                    float ox = (sa.x + sb.x) / 2 - Mathf.Abs(a.x - b.x), oy = (sa.y + sb.y) / 2 - Mathf.Abs(a.y - b.y);
                    if (ox <= 0 || oy <= 0)
                    {
                        touching.Remove((me, other));
                        touching.Remove((other, me));
                    }
                    else if (me.isTrigger || other.isTrigger)
                    {
                        if (touching.Contains((other, me)) || !touching.Add((me, other))) continue;
                        Send(me.gameObject, "OnTriggerEnter2D", other);
                        Send(other.gameObject, "OnTriggerEnter2D", me);
                    }
                    else
                    {
                        var p = rb.transform.position;
                        if (ox < oy)
                        {
                            float side = Mathf.Sign(a.x - b.x);
                            rb.transform.position = new Vector3(p.x + side * ox, p.y, p.z);
                            // Velocity flips on contact, a perfect bounce. In Unity, a body with
                            // the default 2D physics material (bounciness 0) does not bounce.
                            if (rb.velocity.x * side < 0) rb.velocity.x = -rb.velocity.x;
                        }
                        else
                        {
                            float side = Mathf.Sign(a.y - b.y);
                            rb.transform.position = new Vector3(p.x, p.y + side * oy, p.z);
                            if (rb.velocity.y * side < 0) rb.velocity.y = -rb.velocity.y;
                        }
                        // This is sent every time an overlap is resolved, not only on first
                        // contact as in Unity.
                        Send(me.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = other.gameObject });
                        Send(other.gameObject, "OnCollisionEnter2D", new Collision2D { gameObject = me.gameObject });
                    }
                }
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1, fixedDeltaTime = 0.02f;
    }

    public static class Application
    {
        public static int targetFrameRate;
        /// <summary>
        /// This only sets a flag that stops Engine.Step from running further frames, after which
        /// the host loop ends.
        /// </summary>
        public static void Quit() => Engine.quit = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
        public static void LogError(object message) => Console.WriteLine("[error] " + message);
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        internal static string file;

        /// <summary>For the host: keep the values in this file, loading what it holds.</summary>
        public static void UseFile(string path)
        {
            file = path;
            if (File.Exists(path))
                foreach (var line in File.ReadAllLines(path)) values[line.Split('=')[0]] = line.Split('=')[1];
        }
        public static int GetInt(string key) => values.TryGetValue(key, out var v) ? int.Parse(v) : 0;
        public static float GetFloat(string key) => values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : 0;
        public static void SetInt(string key, int value) => Set(key, value.ToString());
        public static void SetFloat(string key, float value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

        static void Set(string key, string value)
        {
            if (values.TryGetValue(key, out var old) && old == value) return;
            values[key] = value;
            // Each changed value rewrites the whole file at once, while Unity writes prefs on quit
            // or on PlayerPrefs.Save.
            if (file == null) return;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
        }
    }

    /// <summary>
    /// Only these keys exist, and their numbers differ from Unity's KeyCode values.
    /// </summary>
    public enum KeyCode { None, Space, Escape, LeftArrow, RightArrow, A, D }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Engine.nextScene = sceneBuildIndex;
    }
}
