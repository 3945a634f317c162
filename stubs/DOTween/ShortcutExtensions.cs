// Stands in for DOTween's shortcut extension methods on engine objects (DOFade, DOMove, DOScale, DOKill, ...).
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static int DOKill(this Component target, bool complete = false)
        {
            return TweenManager.Kill(target, complete);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.color.a;
                return p =>
                {
                    var c = target.color;
                    c.a = Lerp(from, endValue, p);
                    target.color = c;
                };
            });
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                float from = target.alpha;
                return p => target.alpha = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            var options = new VectorOptions { snapping = snapping };
            return new Tweener(target, duration, () =>
            {
                var from = target.position;
                return p => target.position = Snap(Lerp(from, endValue, p), options);
            });
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.position;
                return p => target.position = new Vector3(target.position.x, target.position.y, Lerp(from.z, endValue, p));
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localPosition;
                return p => target.localPosition = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localPosition;
                return p => target.localPosition = new Vector3(target.localPosition.x, Lerp(from.y, endValue, p), target.localPosition.z);
            });
        }

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localScale;
                return p => target.localScale = Lerp(from, endValue, p);
            });
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Turns each axis the short way round, as DOTween's default rotate mode does.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.eulerAngles;
                var to = new Vector3(from.x + Turn(from.x, endValue.x), from.y + Turn(from.y, endValue.y), from.z + Turn(from.z, endValue.z));
                return p => target.eulerAngles = Lerp(from, to, p);
            });
        }

        // Shakes the scale about its start, vibrato times a second, dying down to the start by the end.
        public static Tweener DOShakeScale(this Transform target, float duration, float strength, int vibrato, float randomness)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.localScale;
                return p =>
                {
                    // The randomness argument is never read, and all three axes get the same sine
                    // offset, whereas DOTween shakes each step in a randomly turned direction.
                    float offset = strength * (1 - p) * MathF.Sin(p * duration * vibrato * 2 * MathF.PI);
                    target.localScale = new Vector3(from.x + offset, from.y + offset, from.z + offset);
                };
            }).SetEase(Ease.Linear);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.anchoredPosition;
                return p => target.anchoredPosition = new Vector2(Lerp(from.x, endValue.x, p), Lerp(from.y, endValue.y, p));
            });
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.anchoredPosition;
                return p => target.anchoredPosition = new Vector2(Lerp(from.x, endValue, p), target.anchoredPosition.y);
            });
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return new Tweener(target, duration, () =>
            {
                var from = target.sizeDelta;
                return p => target.sizeDelta = new Vector2(Lerp(from.x, endValue.x, p), Lerp(from.y, endValue.y, p));
            });
        }

        static float Lerp(float from, float to, float p)
        {
            return from + (to - from) * p;
        }

        static Vector3 Lerp(Vector3 from, Vector3 to, float p)
        {
            return new Vector3(Lerp(from.x, to.x, p), Lerp(from.y, to.y, p), Lerp(from.z, to.z, p));
        }

        static float Turn(float from, float to)
        {
            return ((to - from) % 360 + 540) % 360 - 180;
        }

        static Vector3 Snap(Vector3 v, VectorOptions options)
        {
            return options.snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v;
        }
    }
}
