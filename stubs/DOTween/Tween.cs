// Stand-in for the DOTween tween library: tweens, sequences, their settings, the manager (DOTween) and DOVirtual.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A tween or a sequence. It plays on its own timeline: position 0 is its start (after the delay),
    /// Duration one loop; a nested one is driven by its sequence instead of the manager.
    /// </summary>
    public abstract class Tween
    {
        internal object Target;
        internal float Delay;
        internal float Duration;
        internal int Loops = 1;
        internal LoopType LoopType;
        internal Ease Ease = Ease.OutQuad;
        internal TweenCallback Completed;
        internal bool IgnoreTimeScale;
        internal bool Active = true;
        internal bool Started;
        internal Sequence Parent;
        internal float SeqStart;
        internal float Elapsed;
        float _position = -1;

        // All loops; infinite loops count as one inside a sequence.
        internal float FullDuration
        {
            get { return Loops < 0 ? (Parent != null ? Duration : float.PositiveInfinity) : Duration * Loops; }
        }

        internal bool TargetDestroyed
        {
            get
            {
                var o = Target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        /// <summary>Renders the tween at the given position; reads its start values the first time.</summary>
        internal void Goto(float position)
        {
            if (TargetDestroyed)
            {
                return;
            }
            if (!Started)
            {
                Started = true;
                Startup();
            }
            float full = FullDuration;
            bool end = position >= full;
            int loops = Math.Max(Loops, 1);
            int loop;
            float t;
            if (end || Duration <= 0)
            {
                loop = loops - 1;
                t = 1;
            }
            else
            {
                loop = (int)(position / Duration);
                t = position / Duration - loop;
                if (Loops > 0 && loop >= Loops)
                {
                    loop = Loops - 1;
                    t = 1;
                }
            }
            if (LoopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1 - t;
            }
            float previous = _position;
            _position = position;
            Render(loop, t);
            if (end && previous < full)
            {
                DOTween.Call(Completed);
            }
        }

        internal void DoKill(bool complete)
        {
            if (!Active)
            {
                return;
            }
            if (complete && !float.IsInfinity(FullDuration))
            {
                Goto(FullDuration);
            }
            Active = false;
        }

        internal abstract void Startup();

        internal abstract void Render(int loop, float t);
    }

    /// <summary>A tween of one value; startup reads the start value and gives the setter of a fraction (0 start, 1 end).</summary>
    public class Tweener : Tween
    {
        readonly Func<Action<float>> _startup;
        Action<float> _apply;

        internal Tweener(object target, float duration, Func<Action<float>> startup)
        {
            Target = target;
            Duration = duration;
            _startup = startup;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            _apply = _startup();
        }

        internal override void Render(int loop, float t)
        {
            _apply(EaseCurves.Evaluate(Ease, t));
        }
    }

    /// <summary>A timeline of tweens (Append after the last, Join alongside the last appended). Its ease is always linear.</summary>
    public class Sequence : Tween
    {
        readonly List<Tween> _children = new List<Tween>();
        float _lastInsert;
        float _local;
        int _loop;

        internal Sequence()
        {
            Ease = Ease.Linear;
            DOTween.Add(this);
        }

        internal Sequence Insert(Tween tween, float at)
        {
            if (tween == null || tween.Parent != null || tween == this)
            {
                return this;
            }
            tween.Parent = this;
            at += tween.Delay;
            tween.Delay = 0;
            tween.SeqStart = at;
            _lastInsert = at;
            Duration = Math.Max(Duration, at + tween.FullDuration);
            _children.Add(tween);
            return this;
        }

        internal Sequence AddLast(Tween tween, bool join)
        {
            return Insert(tween, join ? _lastInsert : Duration);
        }

        internal override void Startup()
        {
        }

        internal override void Render(int loop, float t)
        {
            if (loop != _loop)
            {
                if (LoopType == LoopType.Yoyo)
                {
                    MoveTo(_loop % 2 == 0 ? Duration : 0);
                }
                else
                {
                    MoveTo(Duration);
                    MoveTo(0);
                }
                _loop = loop;
            }
            MoveTo(t * Duration);
        }

        // Moves the inner timeline: forward, the children the move passes through in order;
        // backward (a rewind or a yoyo), the started ones in reverse order.
        void MoveTo(float to)
        {
            float from = _local;
            _local = to;
            bool forward = to >= from;
            float low = Math.Min(from, to);
            float high = Math.Max(from, to);
            for (int k = 0; k < _children.Count; k++)
            {
                var child = _children[forward ? k : _children.Count - 1 - k];
                float full = child.FullDuration;
                if (child.SeqStart > high || child.SeqStart + full < low || (!forward && !child.Started))
                {
                    continue;
                }
                child.Goto(Math.Clamp(to - child.SeqStart, 0, full));
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            if (t != null)
            {
                t.Ease = ease;
            }
            return t;
        }

        // The overshoot only shapes Back and Elastic curves in DOTween; none the game names uses it here.
        public static T SetEase<T>(this T t, Ease ease, float overshoot) where T : Tween
        {
            return t.SetEase(ease);
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            if (t != null && !t.Started)
            {
                t.Loops = loops;
                t.LoopType = loopType;
            }
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (t != null && !t.Started)
            {
                t.Delay = delay;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            if (t != null)
            {
                t.Completed = action;
            }
            return t;
        }

        public static Sequence Append(this Sequence s, Tween t)
        {
            return s == null ? null : s.AddLast(t, false);
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            return s == null ? null : s.AddLast(t, true);
        }
    }

    public static class TweenExtensions
    {
        /// <summary>Stops the tween (with complete: jumps to its end and calls OnComplete first). Null or nested tweens are ignored.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null && t.Parent == null)
            {
                t.DoKill(complete);
            }
        }

        /// <summary>Whether the tween is there and neither killed nor complete.</summary>
        public static bool IsActive(this Tween t)
        {
            return t != null && t.Active;
        }
    }

    /// <summary>The manager: plays the top-level tweens on the engine's frames.</summary>
    public static class DOTween
    {
        static readonly List<Tween> _tweens = new List<Tween>();
        static bool _hooked;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        internal static void Add(Tween tween)
        {
            if (!_hooked)
            {
                _hooked = true;
                Engine.Resetting += () => _tweens.Clear();
            }
            if (Engine.TweenUpdate == null)
            {
                Engine.TweenUpdate = Update;
            }
            _tweens.Add(tween);
        }

        static void Update(float scaledDelta, float unscaledDelta)
        {
            foreach (var tween in _tweens.ToArray())
            {
                if (!tween.Active || tween.Parent != null)
                {
                    continue;
                }
                if (tween.TargetDestroyed)
                {
                    tween.Active = false;
                    continue;
                }
                tween.Elapsed += tween.IgnoreTimeScale ? unscaledDelta : scaledDelta;
                if (tween.Elapsed < tween.Delay)
                {
                    continue;
                }
                float position = tween.Elapsed - tween.Delay;
                tween.Goto(position);
                if (position >= tween.FullDuration)
                {
                    tween.Active = false;
                }
            }
            _tweens.RemoveAll(t => !t.Active || t.Parent != null);
        }

        /// <summary>Kills the top-level tweens made on target; returns how many.</summary>
        internal static int Kill(object target, bool complete)
        {
            int count = 0;
            foreach (var tween in _tweens.ToArray())
            {
                if (tween.Active && tween.Parent == null && ReferenceEquals(tween.Target, target))
                {
                    tween.DoKill(complete);
                    count++;
                }
            }
            return count;
        }

        // As DOTween's safe mode does, an error inside a callback is logged and the tweens go on;
        // the engine keeps it with the other errors of the frame.
        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Engine.Exceptions.Add(e);
                Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
            }
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float delay, TweenCallback callback, bool ignoreTimeScale = true)
        {
            var sequence = new Sequence();
            sequence.Duration = delay;
            sequence.IgnoreTimeScale = ignoreTimeScale;
            sequence.Completed = callback;
            return sequence;
        }
    }
}
