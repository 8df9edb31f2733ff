// Stand-in for the Unity engine (UnityEngine): maths, bodies, colliders, camera, sound and UI
// values. No part of the game.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 zero => default;
        public static Vector2 up => new Vector2(0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 1e-5f ? this * (1 / magnitude) : zero;
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public override string ToString() => $"({x:0.00}, {y:0.00})";
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 zero => default;
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
    }

    public struct Quaternion
    {
        public static Quaternion identity => default;
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public override string ToString() => $"RGBA({r:0.00}, {g:0.00}, {b:0.00}, {a:0.00})";
    }

    public static class Mathf
    {
        public static float Clamp(float value, float min, float max) => Math.Clamp(value, min, max);
        public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp(t, 0, 1);
        public static int FloorToInt(float f) => (int)Math.Floor(f);
        public static float Abs(float f) => Math.Abs(f);
        public static float Sign(float f) => f >= 0 ? 1 : -1;
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();
        /// <summary>
        /// NextDouble stays below 1, so the maximum is never returned, whereas Unity's float Range
        /// includes it.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) => minInclusive + (float)random.NextDouble() * (maxInclusive - minInclusive);
        public static int Range(int minInclusive, int maxExclusive) => random.Next(minInclusive, maxExclusive);
        public static Color ColorHSV(float hueMin, float hueMax, float saturationMin, float saturationMax, float valueMin, float valueMax)
        {
            float h = Range(hueMin, hueMax) * 6, s = Range(saturationMin, saturationMax), v = Range(valueMin, valueMax);
            Func<float, float> channel = n => v - v * s * Mathf.Clamp(Math.Min((n + h) % 6, 4 - (n + h) % 6), 0, 1);
            return new Color(channel(5), channel(3), channel(1));
        }
    }

    public struct Bounds
    {
        public Vector3 center, size;
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public float gravityScale = 1;
        public Vector2 velocity;
        public Vector2 position { get => transform.position; set => transform.position = value; }
        /// <summary>
        /// This moves the body at once, while Unity's MovePosition moves it during the next physics
        /// step.
        /// </summary>
        public void MovePosition(Vector2 position) => this.position = position;
    }

    /// <summary>A box collider: its bounds follow the transform's position and scale.</summary>
    public class Collider2D : Component
    {
        public Vector2 size = new Vector2(1, 1);
        public bool isTrigger;
        public Bounds bounds => new Bounds { center = transform.position, size = new Vector3(size.x * transform.localScale.x, size.y * transform.localScale.y, 0) };
    }

    public class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class Camera : Component
    {
        public float orthographicSize = 5, aspect = 16f / 9;
        /// <summary>
        /// This returns the first camera on any active object, whatever its tag, whereas Unity's
        /// Camera.main requires the MainCamera tag.
        /// </summary>
        public static Camera main => Object.FindObjectOfType<Camera>();
        /// <summary>
        /// This passes z through unchanged and ignores rotation, whereas Unity treats z as the
        /// distance in front of the camera.
        /// </summary>
        public Vector3 ViewportToWorldPoint(Vector3 position) => new Vector3(
            transform.position.x + (2 * position.x - 1) * orthographicSize * aspect,
            transform.position.y + (2 * position.y - 1) * orthographicSize, position.z);
    }

    public class AudioClip : Object { }

    /// <summary>Plays on the sound device: each clip prints one line and is listed in Engine.played.</summary>
    public class AudioSource : Component
    {
        public AudioClip clip;
        public void Play() => PlayClipAtPoint(clip, transform.position);
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            Engine.played.Add(clip.name);
            Console.WriteLine("[sound] " + clip.name);
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> exposed = new Dictionary<string, float>();
        public AudioMixer(params string[] exposedParameters)
        {
            foreach (var p in exposedParameters) exposed[p] = 0;
        }
        public bool SetFloat(string name, float value)
        {
            if (!exposed.ContainsKey(name)) return false;
            exposed[name] = value;
            return true;
        }
        public bool GetFloat(string name, out float value) => exposed.TryGetValue(name, out value);
    }
}

namespace UnityEngine.UI
{
    public class Slider : Component
    {
        float current;
        public Action<float> onValueChanged;
        public float value
        {
            get => current;
            set
            {
                // The value is not clamped, unlike Unity's slider, which keeps it between its
                // minimum and maximum (0 to 1 by default).
                if (current == value) return;
                current = value;
                onValueChanged?.Invoke(value);
            }
        }
    }

    public class Button : Component
    {
        public Action onClick;
    }
}
