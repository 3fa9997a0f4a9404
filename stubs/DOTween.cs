// Stand-in for DOTween (DG.Tweening): a small tween engine driven by the engine stand-in's frames
// through a hidden updater object, written from what src/ calls.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        internal Object m_Target;
        internal float m_Duration, m_Elapsed;
        internal Action m_Startup;
        internal Action<float> m_Apply;
        internal TweenCallback m_OnComplete;
        internal bool m_Started, m_Done;

        /// <summary>Moves to elapsed time t; true once the end is reached.</summary>
        internal virtual bool Goto(float t)
        {
            if (!m_Started)
            {
                m_Started = true;
                m_Startup?.Invoke();
            }
            m_Elapsed = Math.Min(t, m_Duration);
            // Progress is passed on as a plain linear fraction, so every tween here moves at
            // constant speed, unlike DOTween, which eases new tweens with OutQuad by default.
            m_Apply?.Invoke(m_Duration <= 0 ? 1 : m_Elapsed / m_Duration);
            return m_Elapsed >= m_Duration;
        }

        internal virtual bool TargetGone => !(m_Target is null) && !m_Target;

        internal void Complete()
        {
            if (m_Done) return;
            Goto(m_Duration);
            m_Done = true;
            m_OnComplete?.Invoke();
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float start, Tween tween)> m_Steps = new List<(float, Tween)>();

        public Sequence AppendInterval(float interval)
        {
            m_Duration += interval;
            return this;
        }

        public Sequence Append(Tween t)
        {
            DOTween.s_Tweens.Remove(t);
            m_Steps.Add((m_Duration, t));
            m_Duration += t.m_Duration;
            return this;
        }

        internal override bool Goto(float t)
        {
            m_Elapsed = Math.Min(t, m_Duration);
            foreach (var (start, tween) in m_Steps)
            {
                if (m_Elapsed < start || tween.m_Done || tween.TargetGone) continue;
                if (tween.Goto(m_Elapsed - start)) tween.Complete();
            }
            return m_Elapsed >= m_Duration;
        }

        internal override bool TargetGone => m_Steps.Count > 0 && m_Steps.All(s => s.tween.TargetGone);
        internal bool Targets(Object target) => m_Steps.Any(s => s.tween.m_Target == target);
    }

    public static class DOTween
    {
        internal static readonly List<Tween> s_Tweens = new List<Tween>();
        static GameObject s_Updater;

        internal static T Add<T>(T tween) where T : Tween
        {
            if (!s_Updater)
            {
                s_Updater = new GameObject("[DOTween]");
                Object.DontDestroyOnLoad(s_Updater);
                s_Updater.AddComponent<DOTweenUpdater>();
            }
            s_Tweens.Add(tween);
            return tween;
        }

        public static Sequence Sequence() => Add(new Sequence());

        /// <summary>Kills every tween.</summary>
        public static void Clear(bool destroy = false) => s_Tweens.Clear();

        internal static void Update(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (!s_Tweens.Contains(t)) continue;
                if (t.TargetGone)
                {
                    s_Tweens.Remove(t);
                    continue;
                }
                if (t.Goto(t.m_Elapsed + dt))
                {
                    s_Tweens.Remove(t);
                    t.Complete();
                }
            }
        }

        internal static void Complete(Object target)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Target != target && !(t is Sequence s && s.Targets(target))) continue;
                s_Tweens.Remove(t);
                t.Complete();
            }
        }
    }

    /// <summary>The hidden object whose frames drive every tween.</summary>
    internal sealed class DOTweenUpdater : MonoBehaviour
    {
        void Update() => DOTween.Update(Time.deltaTime);
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>Runs once when the tween ends.</summary>
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.m_OnComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        /// <summary>startup reads the start value when the tween begins and gives the step to apply.</summary>
        static Tween To(Object target, float duration, Func<Action<float>> startup)
        {
            var tween = new Tween { m_Target = target, m_Duration = duration };
            tween.m_Startup = () => tween.m_Apply = startup();
            return DOTween.Add(tween);
        }

        static Tween ToVector(Transform target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration) =>
            To(target, duration, () =>
            {
                Vector3 start = get();
                return p => set(Vector3.LerpUnclamped(start, end, p));
            });

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration) =>
            ToVector(target, () => target.localScale, v => target.localScale = v, endValue, duration);

        public static Tween DOScale(this Transform target, float endValue, float duration) =>
            target.DOScale(new Vector3(endValue, endValue, endValue), duration);

        public static Tween DOMove(this Transform target, Vector3 endValue, float duration) =>
            ToVector(target, () => target.position, v => target.position = v, endValue, duration);

        /// <summary>
        /// Each Euler angle is lerped on its own, so a turn from 350 to 10 degrees sweeps back
        /// through 180, unlike DOTween, whose default RotateMode.Fast takes the shortest way round.
        /// </summary>
        public static Tween DORotate(this Transform target, Vector3 endValue, float duration) =>
            ToVector(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);

        public static Tween DOFade(this Graphic target, float endValue, float duration) =>
            To(target, duration, () =>
            {
                float start = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    c.a = start + (endValue - start) * p;
                    target.color = c;
                };
            });

        /// <summary>Jumps every tween on this target to its end and runs its callbacks.</summary>
        public static int DOComplete(this Transform target, bool withCallbacks = true)
        {
            // withCallbacks is ignored and completion callbacks always run, unlike DOTween, which
            // skips them when it is false.
            DOTween.Complete(target);
            // Always gives 0 in this stub, unlike DOTween, which returns how many tweens it
            // completed.
            return 0;
        }
    }
}
