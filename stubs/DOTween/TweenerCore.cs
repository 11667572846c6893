// Stand-in for DG.Tweening.Core.TweenerCore<T1, T2, TPlugOptions> (DOTween): a tweener that animates a
// value of type T1 read and written through a getter and setter, from a start value (read when the
// tween starts, or given by From) to an end value of type T2. A plugin per value type does the
// interpolation. The setter is not called once the target object has been destroyed.
using System;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening.Core
{
    /// <summary>
    /// Startup takes the start value and lets the plugin prepare, then each ApplyTimeline turns the
    /// eased time into a fraction that the plugin makes into a value for the setter; either step
    /// returns false when the target is gone or the getter or setter throws, but a nested tween
    /// inside a sequence returns true from ApplyFraction so its sequence goes on.
    /// </summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct, IPlugOptions
    {
        internal T2 startValue;
        internal T2 endValue;
        internal TPlugOptions plugOptions;
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal TweenPlugin<T1, T2, TPlugOptions> plugin;
        // The start value was given by From, so it is not read when the tween starts.
        internal bool hasFixedStart;

        internal TweenerCore()
        {
        }

        internal override bool Startup()
        {
            if (IsTargetDestroyed())
            {
                return false;
            }
            try
            {
                if (!hasFixedStart)
                {
                    startValue = plugin.ToStartValue(this, getter());
                }
                plugin.OnStartup(this);
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween's target or getter failed, the tween was killed > " + e.Message);
                return false;
            }
        }

        internal override bool ApplyTimeline(float time, bool forward, bool callbacks)
        {
            return ApplyFraction(EaseManager.Evaluate(easeType, time, duration));
        }

        internal bool ApplyFraction(float fraction)
        {
            if (IsTargetDestroyed())
            {
                // A nested tween whose target is gone is skipped; its sequence plays on.
                return sequenceParent != null;
            }
            try
            {
                setter(plugin.Evaluate(this, fraction));
                return true;
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: a tween's target or setter failed, the tween was killed > " + e.Message);
                return sequenceParent != null;
            }
        }
    }

    // Interpolation for one (value type, end type, options) triple.
    internal abstract class TweenPlugin<T1, T2, TPlugOptions> where TPlugOptions : struct, IPlugOptions
    {
        internal abstract T2 ToStartValue(TweenerCore<T1, T2, TPlugOptions> t, T1 value);

        // The value at the eased fraction (0 = start, 1 = end; may go beyond for Back/Elastic).
        internal abstract T1 Evaluate(TweenerCore<T1, T2, TPlugOptions> t, float fraction);

        internal virtual void OnStartup(TweenerCore<T1, T2, TPlugOptions> t)
        {
        }

        protected static float Lerp(float a, float b, float fraction)
        {
            return a + (b - a) * fraction;
        }

        protected static float Snap(float value, bool snapping)
        {
            return snapping ? (float)Math.Round(value) : value;
        }
    }

    internal sealed class FloatPlugin : TweenPlugin<float, float, FloatOptions>
    {
        internal static readonly FloatPlugin Instance = new FloatPlugin();

        internal override float ToStartValue(TweenerCore<float, float, FloatOptions> t, float value)
        {
            return value;
        }

        internal override float Evaluate(TweenerCore<float, float, FloatOptions> t, float fraction)
        {
            // FloatOptions.snapping is ignored in this stub, so the value is never rounded, unlike
            // DOTween, which rounds it when snapping is set.
            return Lerp(t.startValue, t.endValue, fraction);
        }
    }

    internal sealed class IntPlugin : TweenPlugin<int, int, NoOptions>
    {
        internal static readonly IntPlugin Instance = new IntPlugin();

        internal override int ToStartValue(TweenerCore<int, int, NoOptions> t, int value)
        {
            return value;
        }

        internal override int Evaluate(TweenerCore<int, int, NoOptions> t, float fraction)
        {
            return (int)Math.Round(t.startValue + (double)(t.endValue - t.startValue) * fraction);
        }
    }

    internal sealed class Vector2Plugin : TweenPlugin<Vector2, Vector2, VectorOptions>
    {
        internal static readonly Vector2Plugin Instance = new Vector2Plugin();

        internal override Vector2 ToStartValue(TweenerCore<Vector2, Vector2, VectorOptions> t, Vector2 value)
        {
            return value;
        }

        internal override Vector2 Evaluate(TweenerCore<Vector2, Vector2, VectorOptions> t, float fraction)
        {
            bool snap = t.plugOptions.snapping;
            float x = Snap(Lerp(t.startValue.x, t.endValue.x, fraction), snap);
            float y = Snap(Lerp(t.startValue.y, t.endValue.y, fraction), snap);
            // Only the Y constraint is handled in this stub: AxisConstraint.X falls to the default
            // and both axes are written, unlike DOTween, which keeps the current y for an X
            // constraint.
            switch (t.plugOptions.axisConstraint)
            {
                case AxisConstraint.Y:
                {
                    Vector2 current = t.getter();
                    return new Vector2(current.x, y);
                }
                default:
                    return new Vector2(x, y);
            }
        }
    }

    internal sealed class Vector3Plugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        internal static readonly Vector3Plugin Instance = new Vector3Plugin();

        internal override Vector3 ToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float fraction)
        {
            bool snap = t.plugOptions.snapping;
            float x = Snap(Lerp(t.startValue.x, t.endValue.x, fraction), snap);
            float y = Snap(Lerp(t.startValue.y, t.endValue.y, fraction), snap);
            float z = Snap(Lerp(t.startValue.z, t.endValue.z, fraction), snap);
            // axisConstraint is ignored in this stub, so all three axes are always written, unlike
            // DOTween, which keeps the current values of the axes the constraint leaves out.
            return new Vector3(x, y, z);
        }
    }

    internal sealed class ColorPlugin : TweenPlugin<Color, Color, ColorOptions>
    {
        internal static readonly ColorPlugin Instance = new ColorPlugin();

        internal override Color ToStartValue(TweenerCore<Color, Color, ColorOptions> t, Color value)
        {
            return value;
        }

        internal override Color Evaluate(TweenerCore<Color, Color, ColorOptions> t, float fraction)
        {
            float a = Lerp(t.startValue.a, t.endValue.a, fraction);
            if (t.plugOptions.alphaOnly)
            {
                Color current = t.getter();
                return new Color(current.r, current.g, current.b, a);
            }
            return new Color(
                Lerp(t.startValue.r, t.endValue.r, fraction),
                Lerp(t.startValue.g, t.endValue.g, fraction),
                Lerp(t.startValue.b, t.endValue.b, fraction),
                a);
        }
    }

    // Rotation by Euler angles: start and end are angles, the target gets Quaternion.Euler of the blend.
    internal sealed class QuaternionPlugin : TweenPlugin<Quaternion, Vector3, QuaternionOptions>
    {
        internal static readonly QuaternionPlugin Instance = new QuaternionPlugin();

        internal override Vector3 ToStartValue(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, Quaternion value)
        {
            return value.eulerAngles;
        }

        internal override void OnStartup(TweenerCore<Quaternion, Vector3, QuaternionOptions> t)
        {
            // WorldAxisAdd and LocalAxisAdd get no handling of their own in this stub: the end
            // value is read as absolute Euler angles, unlike DOTween, which adds it to the start
            // rotation.
            if (t.plugOptions.rotateMode != RotateMode.Fast)
            {
                return;
            }
            // Shortest way: each end angle is moved by whole turns to within 180 degrees of the start.
            t.endValue = new Vector3(
                Nearest(t.startValue.x, t.endValue.x),
                Nearest(t.startValue.y, t.endValue.y),
                Nearest(t.startValue.z, t.endValue.z));
        }

        internal override Quaternion Evaluate(TweenerCore<Quaternion, Vector3, QuaternionOptions> t, float fraction)
        {
            return Quaternion.Euler(new Vector3(
                Lerp(t.startValue.x, t.endValue.x, fraction),
                Lerp(t.startValue.y, t.endValue.y, fraction),
                Lerp(t.startValue.z, t.endValue.z, fraction)));
        }

        private static float Nearest(float start, float end)
        {
            float diff = (end - start) % 360f;
            if (diff > 180f)
            {
                diff -= 360f;
            }
            else if (diff < -180f)
            {
                diff += 360f;
            }
            return start + diff;
        }
    }

    // DOPunch*: an oscillation around the start value in the punch direction, shrinking to nothing at
    // the end. `vibrato` sets how many times it swings; `elasticity` (0..1) how far the swings go past the
    // start on the opposite side.
    internal sealed class PunchPlugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        private readonly Vector3 punch;
        private readonly int vibrato;
        private readonly float elasticity;

        internal PunchPlugin(Vector3 punch, int vibrato, float elasticity)
        {
            this.punch = punch;
            this.vibrato = Math.Max(vibrato, 1);
            this.elasticity = Math.Min(Math.Max(elasticity, 0f), 1f);
        }

        internal override Vector3 ToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        /// <summary>
        /// The swings come from a damped sine worked out at each update in this stub, unlike
        /// DOTween, which tweens through a list of punch points built when the tween is made.
        /// </summary>
        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float fraction)
        {
            if (fraction <= 0f || fraction >= 1f)
            {
                return t.startValue;
            }
            // vibrato + 1 half swings, the first one towards the punch.
            float swing = (float)Math.Sin(Math.PI * (vibrato + 1) * fraction) * (1f - fraction);
            if (swing < 0f)
            {
                swing *= elasticity;
            }
            return new Vector3(
                t.startValue.x + punch.x * swing,
                t.startValue.y + punch.y * swing,
                t.startValue.z + punch.z * swing);
        }
    }

    // DOShake*: random offsets within `strength` (per axis), about `vibrato` per second, each roughly
    // opposite the previous one (`randomness` degrees of freedom), fading out if asked, ending back at
    // the start value. The offsets are drawn with UnityEngine.Random when the tween starts.
    internal sealed class ShakePlugin : TweenPlugin<Vector3, Vector3, VectorOptions>
    {
        private readonly Vector3 strength;
        private readonly int vibrato;
        private readonly float randomness;
        private readonly bool fadeOut;
        private Vector3[] offsets;

        internal ShakePlugin(Vector3 strength, int vibrato, float randomness, bool fadeOut)
        {
            this.strength = strength;
            this.vibrato = Math.Max(vibrato, 1);
            this.randomness = Math.Min(Math.Max(randomness, 0f), 180f);
            this.fadeOut = fadeOut;
        }

        internal override Vector3 ToStartValue(TweenerCore<Vector3, Vector3, VectorOptions> t, Vector3 value)
        {
            return value;
        }

        internal override void OnStartup(TweenerCore<Vector3, Vector3, VectorOptions> t)
        {
            int count = Math.Max(2, (int)Math.Round(vibrato * t.duration));
            // offsets[0] and offsets[count] are the start value itself.
            offsets = new Vector3[count + 1];
            float px = 0f, py = 0f, pz = 0f;
            for (int i = 1; i < count; i++)
            {
                float rx = UnityEngine.Random.Range(-1f, 1f);
                float ry = UnityEngine.Random.Range(-1f, 1f);
                float rz = UnityEngine.Random.Range(-1f, 1f);
                float freedom = randomness / 180f;
                float dx = -px + rx * freedom * 2f;
                float dy = -py + ry * freedom * 2f;
                float dz = -pz + rz * freedom * 2f;
                if (i == 1)
                {
                    dx = rx;
                    dy = ry;
                    dz = rz;
                }
                float length = (float)Math.Sqrt(dx * dx + dy * dy + dz * dz);
                if (length < 0.0001f)
                {
                    dx = 1f;
                    dy = 0f;
                    dz = 0f;
                    length = 1f;
                }
                px = dx / length;
                py = dy / length;
                pz = dz / length;
                float scale = fadeOut ? 1f - (float)i / count : 1f;
                offsets[i] = new Vector3(px * strength.x * scale, py * strength.y * scale, pz * strength.z * scale);
            }
        }

        internal override Vector3 Evaluate(TweenerCore<Vector3, Vector3, VectorOptions> t, float fraction)
        {
            if (offsets == null || fraction <= 0f || fraction >= 1f)
            {
                return t.startValue;
            }
            int count = offsets.Length - 1;
            float position = fraction * count;
            int index = Math.Min((int)position, count - 1);
            float blend = position - index;
            Vector3 a = offsets[index];
            Vector3 b = offsets[index + 1];
            bool snap = t.plugOptions.snapping;
            return new Vector3(
                Snap(t.startValue.x + Lerp(a.x, b.x, blend), snap),
                Snap(t.startValue.y + Lerp(a.y, b.y, blend), snap),
                Snap(t.startValue.z + Lerp(a.z, b.z, blend), snap));
        }
    }
}
