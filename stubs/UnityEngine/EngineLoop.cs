// Stand-in for the UnityEngine engine API: the player loop, simulated time, coroutines and Invoke.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Drives the scripts in place of the engine. Time only moves when a caller steps it.
    /// </summary>
    public static class EngineLoop
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static int frame;
        internal static double now;

        public static event Action FrameUpdate;
        public static event Action Resetting;

        /// <summary>Every live GameObject in the scene, in creation order.</summary>
        public static IReadOnlyList<GameObject> AllObjects
        {
            get { return objects.Where(o => o.inScene && !o.destroyed).ToList(); }
        }

        /// <summary>
        /// One frame: Start for new scripts, Update, coroutines, Invoke, then FrameUpdate.
        /// </summary>
        public static void Step()
        {
            FlushDestroy();
            frame++;
            now = frame * (double)Time.deltaTime;
            MonoBehaviour[] live = behaviours.ToArray();
            foreach (MonoBehaviour mb in live)
            {
                if (!mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                {
                    mb.started = true;
                    if (mb.Call("Start") is IEnumerator routine)
                        mb.StartCoroutine(routine);
                }
            }
            foreach (MonoBehaviour mb in live)
            {
                if (mb.started && !mb.destroyed && mb.gameObject.activeInHierarchy)
                    mb.Call("Update");
            }
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (coroutines.Contains(co) && co.Due)
                    co.Resume();
            }
            foreach (Invocation call in invokes.ToArray())
            {
                if (call.Due)
                {
                    invokes.Remove(call);
                    call.Run();
                }
            }
            if (FrameUpdate != null)
            {
                foreach (Action handler in FrameUpdate.GetInvocationList())
                {
                    try
                    {
                        handler();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
            FlushDestroy();
        }

        /// <summary>Runs frames until that much simulated time has passed.</summary>
        public static void Run(float seconds)
        {
            double end = now + seconds;
            while (now < end - 1e-6)
                Step();
        }

        /// <summary>
        /// For tests: destroys every object, puts time back to 0, reloads PlayerPrefs from their file
        /// and raises Resetting.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.transform.parent == null)
                    go.DestroyNow();
            }
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            invokes.Clear();
            pendingDestroy.Clear();
            Resources.cache.Clear();
            frame = 0;
            now = 0;
            PlayerPrefs.Reload();
            Resetting?.Invoke();
        }

        private static void FlushDestroy()
        {
            while (pendingDestroy.Count > 0)
            {
                Object obj = pendingDestroy[0];
                pendingDestroy.RemoveAt(0);
                obj.DestroyNow();
            }
            objects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        internal sealed class Invocation
        {
            private readonly MonoBehaviour owner;
            private readonly string method;
            private readonly int startFrame;
            private readonly double at;

            public Invocation(MonoBehaviour owner, string method, float delay)
            {
                this.owner = owner;
                this.method = method;
                startFrame = frame;
                at = now + delay;
            }

            public bool Due
            {
                get { return frame > startFrame && now >= at - 1e-6; }
            }

            public void Run()
            {
                if (owner == null)
                    return;
                if (MonoBehaviour.FindMethod(owner.GetType(), method) == null)
                    Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
                else
                    owner.Call(method);
            }
        }
    }

    public static class Time
    {
        public static float deltaTime
        {
            // Every frame lasts exactly one thirtieth of a second here. Unity's deltaTime is
            // measured from real frame time and changes from frame to frame.
            get { return 1f / 30; }
        }

        /// <summary>Time is never scaled here, so this is deltaTime.</summary>
        public static float unscaledDeltaTime
        {
            get { return deltaTime; }
        }

        public static float time
        {
            get { return (float)EngineLoop.now; }
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    /// <summary>
    /// Runs to its first yield when started, then on later frames: after a null or a number on the
    /// next frame, after a WaitForSeconds once that much time has passed.
    /// </summary>
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private int resumeFrame;
        private double resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal bool Due
        {
            get { return EngineLoop.frame >= resumeFrame && EngineLoop.now >= resumeAt - 1e-6; }
        }

        internal void Resume()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                more = false;
            }
            if (!more)
            {
                EngineLoop.coroutines.Remove(this);
                return;
            }
            resumeFrame = EngineLoop.frame + 1;
            // Any yielded value other than WaitForSeconds waits only one frame in this stub,
            // including a nested IEnumerator or Coroutine. Unity instead waits for a yielded
            // Coroutine or IEnumerator to finish, and it treats WaitForEndOfFrame and
            // WaitForFixedUpdate as their own wait points.
            resumeAt = EngineLoop.now + (routine.Current is WaitForSeconds wait ? wait.seconds : 0);
        }
    }
}
