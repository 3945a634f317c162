using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Named timers on game time; a name names one timer, and adding it again replaces it.
/// </summary>
public static class TimerManager
{
    private class Timer
    {
        public float left;
        public float interval;
        public UserDelegate.OnCallBack callback;
        public object[] args;
    }

    /// <summary>
    /// Ticks the timers every frame; they end with it.
    /// </summary>
    private class Ticker : MonoBehaviour
    {
        void Update()
        {
            Tick(Time.deltaTime);
        }

        void OnDestroy()
        {
            timers.Clear();
        }
    }

    private static Dictionary<string, Timer> timers = new Dictionary<string, Timer>();
    private static Ticker ticker;

    public static void AddDelayTimer(string name, float delay, UserDelegate.OnCallBack callback, params object[] args)
    {
        Add(name, delay, 0, callback, args);
    }

    public static void AddTimer(string name, float delay, UserDelegate.OnCallBack callback)
    {
        Add(name, delay, 0, callback, new object[0]);
    }

    public static void AddTimerRepeat(string name, float interval, UserDelegate.OnCallBack callback)
    {
        Add(name, interval, interval, callback, new object[0]);
    }

    public static void Destroy(string name)
    {
        timers.Remove(name);
    }

    private static void Add(string name, float delay, float interval, UserDelegate.OnCallBack callback, object[] args)
    {
        if (ticker == null)
            ticker = new GameObject("TimerManager").AddComponent<Ticker>();
        timers[name] = new Timer { left = delay, interval = interval, callback = callback, args = args };
    }

    private static void Tick(float deltaTime)
    {
        // A callback may add or destroy timers; only the timers there before it run this frame.
        foreach (KeyValuePair<string, Timer> pair in new List<KeyValuePair<string, Timer>>(timers))
        {
            Timer timer;
            if (!timers.TryGetValue(pair.Key, out timer) || timer != pair.Value)
                continue;
            timer.left -= deltaTime;
            if (timer.left > 0)
                continue;
            if (timer.interval > 0)
                timer.left += timer.interval;
            else
                timers.Remove(pair.Key);
            timer.callback(timer.args);
        }
    }
}
