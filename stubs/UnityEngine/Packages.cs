// Stand-in for three Unity packages: TextMesh Pro (TMPro), DOTween (DG.Tweening) and the Input
// System (UnityEngine.InputSystem). No part of the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TMPro
{
    public class TMP_Text : Component
    {
        public string text;
    }
    public class TextMeshProUGUI : TMP_Text { }
    public class TMP_Dropdown : Component
    {
        public int value;
    }
}

namespace DG.Tweening
{
    /// <summary>Runs over scaled time, frame by frame, ends on the target value, and stops when its target is destroyed.</summary>
    public class Tween
    {
        internal UnityEngine.Object target;
        float duration, elapsed;
        Action<float> apply;
        Action complete;

        internal static Tween Start(UnityEngine.Object target, float duration, Action<float> apply)
        {
            var t = new Tween { target = target, duration = duration, apply = apply };
            Engine.tweens.Add(t);
            return t;
        }
        public Tween OnComplete(Action action)
        {
            complete = action;
            return this;
        }
        internal void Advance(float dt)
        {
            elapsed += dt;
            // Progress here is linear in time; DOTween eases tweens with OutQuad unless another
            // ease is set.
            float t = Math.Min(1, elapsed / duration);
            apply(t);
            if (t < 1) return;
            Engine.tweens.Remove(this);
            complete?.Invoke();
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>
        /// The elasticity argument is ignored in this stub, while in DOTween it sets how far the
        /// punch swings back past the start.
        /// </summary>
        public static Tween DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            Vector3 last = Vector3.zero;
            return Tween.Start(target, duration, t =>
            {
                Vector3 now = punch * ((1 - t) * MathF.Sin(t * MathF.PI * vibrato));
                target.position += now - last;
                last = now;
            });
        }
        public static Tween DOScaleX(this Transform target, float endValue, float duration)
        {
            float from = target.localScale.x;
            return Tween.Start(target, duration, t => target.localScale = new Vector3(Mathf.Lerp(from, endValue, t), target.localScale.y, target.localScale.z));
        }
        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            Color from = target.color;
            return Tween.Start(target, duration, t => target.color = new Color(Mathf.Lerp(from.r, endValue.r, t),
                Mathf.Lerp(from.g, endValue.g, t), Mathf.Lerp(from.b, endValue.b, t), Mathf.Lerp(from.a, endValue.a, t)));
        }
    }
}

namespace UnityEngine.InputSystem
{
    public class InputActionMap
    {
        readonly List<InputAction> actions = new List<InputAction>();
        public string name;
        public InputActionMap(string name) => this.name = name;
        public InputAction AddAction(string name, string binding = null)
        {
            var action = new InputAction(name, binding);
            actions.Add(action);
            return action;
        }
        public void Enable() => actions.ForEach(a => a.Enable());
        public void Disable() => actions.ForEach(a => a.Disable());
    }

    /// <summary>Driven by the keys the host presses while it is enabled: performed when its value becomes non-zero, canceled when it returns to zero.</summary>
    public class InputAction
    {
        internal static readonly List<InputAction> enabled = new List<InputAction>();
        readonly List<(KeyCode key, Vector2 direction)> bindings = new List<(KeyCode, Vector2)>();
        Vector2 value;
        public string name;
        public event Action<CallbackContext> performed, canceled;

        public InputAction(string name = null, string binding = null)
        {
            this.name = name;
            if (binding != null) bindings.Add((Key(binding), new Vector2(1, 0)));
        }
        static KeyCode Key(string path) => Enum.Parse<KeyCode>(path.Substring(path.IndexOf('/') + 1), true);

        public CompositeSyntax AddCompositeBinding(string composite) => new CompositeSyntax { action = this };
        public struct CompositeSyntax
        {
            internal InputAction action;
            public CompositeSyntax With(string name, string binding)
            {
                // The composite name is ignored and every part except "Left" adds +x, whereas an
                // Input System 2DVector composite maps Up and Down to y.
                action.bindings.Add((Key(binding), new Vector2(name == "Left" ? -1 : 1, 0)));
                return this;
            }
        }

        public void Enable()
        {
            if (enabled.Contains(this)) return;
            enabled.Add(this);
            Refresh();
        }
        public void Disable()
        {
            if (!enabled.Remove(this) || value.Equals(Vector2.zero)) return;
            value = Vector2.zero;
            canceled?.Invoke(new CallbackContext { value = value });
        }
        internal static void KeysChanged() => enabled.ToList().ForEach(a => a.Refresh());

        void Refresh()
        {
            var v = Vector2.zero;
            foreach (var d in bindings.Where(b => Engine.held.Contains(b.key)).Select(b => b.direction).Distinct()) v += d;
            if (v.Equals(value)) return;
            value = v;
            var context = new CallbackContext { value = v, performed = !v.Equals(Vector2.zero) };
            (context.performed ? performed : canceled)?.Invoke(context);
        }

        public struct CallbackContext
        {
            internal Vector2 value;
            public bool performed { get; internal set; }
            /// <summary>
            /// Only Vector2 can be read here, since the stored Vector2 is cast; the Input System
            /// reads a plain button action as a float.
            /// </summary>
            public T ReadValue<T>() => (T)(object)value;
        }
    }
}
