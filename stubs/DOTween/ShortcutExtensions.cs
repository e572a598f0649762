// Stand-in for the DOTween tween library: the shortcut extensions (DOMove, DOScale, DORotate, DOFade, DOKill...).
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Each shortcut makes a tween whose target is the object it is called on. The start value is read
    /// when the tween starts running; an axis shortcut changes only its axis.
    /// </summary>
    public static class ShortcutExtensions
    {
        static readonly System.Random _random = new System.Random();

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Vector3 start = target.position;
                return p => target.position = Lerp(start, endValue, p);
            });
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.position.x;
                return p => { var v = target.position; v.x = Lerp(start, endValue, p); target.position = v; };
            });
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.position.y;
                return p => { var v = target.position; v.y = Lerp(start, endValue, p); target.position = v; };
            });
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.localPosition.x;
                return p => { var v = target.localPosition; v.x = Lerp(start, endValue, p); target.localPosition = v; };
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.localPosition.y;
                return p => { var v = target.localPosition; v.y = Lerp(start, endValue, p); target.localPosition = v; };
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Vector3 start = target.localScale;
                return p => target.localScale = Lerp(start, endValue, p);
            });
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            // randomness is ignored by this shortcut and by DOShakeScale; in DOTween it sets how
            // random the direction of each shake is.
            return Shake(target, duration, strength, vibrato, fadeOut, () => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v));
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(target, duration, strength, vibrato, fadeOut, () => target.localScale, v => target.localScale = v);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.anchoredPosition.x;
                return p => { var v = target.anchoredPosition; v.x = Lerp(start, endValue, p); target.anchoredPosition = v; };
            });
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.anchoredPosition.y;
                return p => { var v = target.anchoredPosition; v.y = Lerp(start, endValue, p); target.anchoredPosition = v; };
            });
        }

        /// <summary>Tweens the alpha of an Image or a Text; its other channels are left as they are.</summary>
        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () =>
            {
                float start = target.color.a;
                return p => { var c = target.color; c.a = Lerp(start, endValue, p); target.color = c; };
            });
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return To(target, duration, () =>
            {
                Color s = target.color;
                Color e = endValue;
                return p => target.color = new Color(Lerp(s.r, e.r, p), Lerp(s.g, e.g, p), Lerp(s.b, e.b, p), Lerp(s.a, e.a, p));
            });
        }

        /// <summary>Kills the running tweens made on this object (not those inside sequences); returns how many.</summary>
        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        static Tweener To(object target, float duration, Func<Action<float>> startup)
        {
            return new Tweener(target, duration, startup);
        }

        // Fast takes the shortest way to the end angles; FastBeyond360 turns by the whole difference.
        // Either way the Euler angles move linearly.
        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            return To(target, duration, () =>
            {
                Vector3 start = local ? target.localEulerAngles : target.eulerAngles;
                Vector3 end = mode == RotateMode.FastBeyond360 ? endValue
                    : new Vector3(start.x + Turn(endValue.x - start.x), start.y + Turn(endValue.y - start.y), start.z + Turn(endValue.z - start.z));
                return p =>
                {
                    Quaternion rotation = Quaternion.Euler(Lerp(start, end, p));
                    if (local)
                    {
                        target.localRotation = rotation;
                    }
                    else
                    {
                        target.rotation = rotation;
                    }
                };
            });
        }

        // Random offsets of the given strength (fading out if asked), vibrato a second, ending on the start value.
        static Tweener Shake(Transform target, float duration, float strength, int vibrato, bool fadeOut, Func<Vector3> get, Action<Vector3> set)
        {
            return To(target, duration, () =>
            {
                Vector3 start = get();
                int count = Math.Max(2, (int)(vibrato * duration));
                var points = new Vector3[count + 1];
                points[0] = start;
                points[count] = start;
                for (int i = 1; i < count; i++)
                {
                    float k = fadeOut ? strength * (1 - (float)i / count) : strength;
                    points[i] = new Vector3(start.x + Jitter() * k, start.y + Jitter() * k, start.z + Jitter() * k);
                }
                return p =>
                {
                    float f = Math.Clamp(p, 0, 1) * count;
                    int i = Math.Min((int)f, count - 1);
                    set(Lerp(points[i], points[i + 1], f - i));
                };
            }).SetEase(Ease.Linear);
        }

        static float Turn(float angle)
        {
            angle %= 360;
            return angle > 180 ? angle - 360 : angle < -180 ? angle + 360 : angle;
        }

        static float Jitter()
        {
            return (float)(_random.NextDouble() * 2 - 1);
        }

        static float Lerp(float a, float b, float p)
        {
            return a + (b - a) * p;
        }

        static Vector3 Lerp(Vector3 a, Vector3 b, float p)
        {
            return new Vector3(Lerp(a.x, b.x, p), Lerp(a.y, b.y, p), Lerp(a.z, b.z, p));
        }
    }
}
