// Stands in for DOTween's core: getter/setter delegates and the manager that ticks every tween once per engine frame.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core.Enums;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    internal static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            EngineLoop.FrameUpdate += Update;
            EngineLoop.Resetting += tweens.Clear;
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
        }

        internal static int Kill(object target, bool complete)
        {
            var killed = tweens.FindAll(t => ReferenceEquals(t.target, target) && t.state != TweenState.Finished);
            foreach (var t in killed)
            {
                t.Kill(complete);
            }
            return killed.Count;
        }

        static void Update()
        {
            foreach (var t in tweens.ToArray())
            {
                if (t.state == TweenState.Finished)
                {
                    continue;
                }
                // As DOTween's safe mode: a failing callback is logged and the other tweens go on.
                try
                {
                    t.Update(t.isIndependentUpdate ? Time.unscaledDeltaTime : Time.deltaTime);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
            tweens.RemoveAll(t => t.state == TweenState.Finished);
        }
    }
}
