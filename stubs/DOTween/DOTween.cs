// Stand-in for DOTween (DG.Tweening): tweens advanced by the host's frame loop. Start values are
// taken when a tween starts (after its delay); a tween whose target is destroyed stops without
// completing, as DOTween's safe mode does. Eases are approximate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Only these eight of DOTween's eases exist here, and Eased gives any value it does not list
    /// the linear curve.
    /// </summary>
    public enum Ease
    {
        Linear,
        InSine,
        OutSine,
        InQuad,
        OutQuad,
        OutQuart,
        InBack,
        OutBack
    }

    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public static class DOTween
    {
        static readonly List<Tween> s_Active = new List<Tween>();

        /// <summary>
        /// Returns a plain Tweener, where DOTween's To returns a TweenerCore typed by value and
        /// options, so code that stores the result as a TweenerCore does not compile against this
        /// stub.
        /// </summary>
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(new Tweener(null, duration, () => { float from = getter(); return p => setter(from + (endValue - from) * p); }));

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration) =>
            Add(new Tweener(null, duration, () => { int from = getter(); return p => setter((int)Math.Round(from + (endValue - from) * p)); }));

        public static Sequence Sequence() => Add(new Sequence());

        internal static T Add<T>(T tween) where T : Tween
        {
            s_Active.Add(tween);
            return tween;
        }

        internal static void Remove(Tween tween) => s_Active.Remove(tween);

        internal static void Update(float dt)
        {
            foreach (var t in s_Active.ToArray())
            {
                if (t.m_Killed)
                    continue;
                if (t.m_Target is UnityEngine.Object o && !o)
                    t.Kill();
                else
                {
                    // A callback's exception is logged and the other tweens go on, as DOTween's safe mode does.
                    try
                    {
                        t.Advance(dt);
                    }
                    catch (Exception e)
                    {
                        Host.LogException(e);
                        t.Kill();
                    }
                }
            }
        }

        internal static int KillTarget(object target, bool complete)
        {
            int n = 0;
            foreach (var t in s_Active.ToArray())
                if (ReferenceEquals(t.m_Target, target) && !t.m_Killed)
                {
                    t.Kill(complete);
                    n++;
                }
            return n;
        }

        internal static void Clear() => s_Active.Clear();
    }

    public abstract class Tween
    {
        internal object m_Target;
        internal float m_Duration;
        internal float m_Delay;
        internal int m_Loops = 1;
        internal LoopType m_LoopType;
        internal Ease m_Ease = Ease.OutQuad;
        internal TweenCallback m_OnComplete;
        internal bool m_Killed, m_Completed, m_Started;
        float m_Elapsed;
        int m_LastLoop;

        internal float FullDuration => m_Loops < 0 ? float.PositiveInfinity : m_Delay + m_Duration * m_Loops;

        internal void Advance(float dt)
        {
            m_Elapsed += dt;
            Goto(m_Elapsed);
            if (m_Completed)
                DOTween.Remove(this);
        }

        /// <summary>Puts the tween at a time from its start (delay included); completes it at its end.</summary>
        internal void Goto(float elapsed)
        {
            if (m_Completed || elapsed < m_Delay)
                return;
            if (!m_Started)
            {
                m_Started = true;
                Begin();
            }
            float t = elapsed - m_Delay;
            if (m_Loops >= 0 && t >= m_Duration * m_Loops)
            {
                Apply(m_LoopType == LoopType.Yoyo && m_Loops % 2 == 0 ? 0 : 1);
                m_Completed = true;
                m_OnComplete?.Invoke();
                return;
            }
            int loop = m_Duration > 0 ? (int)(t / m_Duration) : 0;
            if (loop != m_LastLoop)
            {
                m_LastLoop = loop;
                NewLoop();
            }
            float p = m_Duration > 0 ? (t - loop * m_Duration) / m_Duration : 1;
            if (m_LoopType == LoopType.Yoyo && loop % 2 == 1)
                p = 1 - p;
            Apply(Eased(p));
        }

        internal void Kill(bool complete = false)
        {
            if (complete && !m_Completed)
                Goto(m_Loops < 0 ? m_Delay + m_Duration : FullDuration);
            m_Killed = true;
            DOTween.Remove(this);
        }

        internal abstract void Begin();
        internal abstract void Apply(float p);
        internal virtual void NewLoop() { }

        float Eased(float p)
        {
            const float s = 1.70158f;
            switch (m_Ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(p * Math.PI / 2);
                case Ease.OutSine: return (float)Math.Sin(p * Math.PI / 2);
                case Ease.InQuad: return p * p;
                case Ease.OutQuad: return 1 - (1 - p) * (1 - p);
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - p, 4);
                case Ease.InBack: return p * p * ((s + 1) * p - s);
                case Ease.OutBack: p -= 1; return p * p * ((s + 1) * p + s) + 1;
                default: return p;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> m_Begin;
        Action<float> m_Apply;

        /// <summary>begin reads the start value and returns the setter for a progress 0..1.</summary>
        internal Tweener(object target, float duration, Func<Action<float>> begin)
        {
            m_Target = target;
            m_Duration = duration;
            m_Begin = begin;
        }

        internal override void Begin() => m_Apply = m_Begin();
        internal override void Apply(float p) => m_Apply(p);
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> m_Items = new List<(float, Tween)>();

        internal Sequence()
        {
            m_Ease = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            DOTween.Remove(t);
            m_Items.Add((m_Duration, t));
            m_Duration += t.FullDuration;
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            m_Duration += interval;
            return this;
        }

        internal override void Begin() { }

        internal override void Apply(float p)
        {
            float position = p * m_Duration;
            foreach (var (start, tween) in m_Items)
                if (position >= start && !(tween.m_Target is UnityEngine.Object o && !o))
                    tween.Goto(position - start);
        }

        /// <summary>A new loop restarts the children from their start.</summary>
        internal override void NewLoop()
        {
            for (int i = m_Items.Count - 1; i >= 0; i--)
            {
                m_Items[i].tween.m_Completed = false;
                if (m_Items[i].tween.m_Started)
                    m_Items[i].tween.Apply(0);
            }
        }
    }

    /// <summary>Waits until the tween completes or is killed.</summary>
    public sealed class TweenYield : CustomYieldInstruction
    {
        readonly Tween m_Tween;
        internal TweenYield(Tween tween) { m_Tween = tween; }
        public override bool keepWaiting => !m_Tween.m_Completed && !m_Tween.m_Killed;
    }
}
