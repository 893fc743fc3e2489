// Stand-in for the Unity engine's player loop: frames at a fixed step, coroutines and their waits,
// scene loading through the builder that the host registers, and Application and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Engine
    {
        public const float Step = 1f / 30f;

        // Builds scene n as Unity's scene file would; set by the host.
        public static Action<int> SceneBuilder;

        internal static bool loading;
        internal static int frame;
        // Scaled time, kept in double so that waits end on the frame they are due.
        internal static double clock;
        static readonly List<Coroutine> routines = new List<Coroutine>();
        static int pendingLevel = -1;
        static AsyncOperation pendingOperation;

        // One frame: a pending scene load, Start, Update, coroutines, then the end of the frame.
        public static void Frame()
        {
            frame++;
            Time.deltaTime = Step * Time.timeScale;
            clock += Time.deltaTime;
            if (pendingLevel >= 0)
            {
                Load(pendingLevel);
                pendingOperation.isDone = true;
            }
            foreach (MonoBehaviour b in Running().Where(b => !b.started))
            {
                b.started = true;
                if (b.Call("Start") is IEnumerator routine)
                    b.StartCoroutine(routine);
            }
            foreach (MonoBehaviour b in Running())
                b.Call("Update");
            Resume(false);
            Resume(true);
            Input.keyDown = KeyCode.None;
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / Step); i++)
                Frame();
        }

        // Ends everything, kept objects too, and starts time again, so a test begins clean.
        public static void Reset()
        {
            GameObject.DestroyAll(GameObject.live.ToList());
            routines.Clear();
            pendingLevel = -1;
            clock = 0;
            Time.timeScale = 1;
            PlayerPrefs.DeleteAll();
        }

        static IEnumerable<MonoBehaviour> Running()
        {
            return GameObject.live.ToList().SelectMany(g => g.components.OfType<MonoBehaviour>().ToList())
                .Where(b => b.enabled && b.awoken && b.gameObject.activeInHierarchy);
        }

        internal static AsyncOperation Schedule(int level)
        {
            pendingLevel = level;
            return pendingOperation = new AsyncOperation();
        }

        // Destroys every root object not kept by DontDestroyOnLoad and builds scene n.
        internal static void Load(int level)
        {
            pendingLevel = -1;
            GameObject.DestroyAll(GameObject.live.Where(g => g.transform.parent == null && !g.keep).ToList());
            List<GameObject> kept = GameObject.live.ToList();
            loading = true;
            SceneBuilder(level);
            loading = false;
            foreach (GameObject g in GameObject.live.Except(kept).Where(g => g.transform.parent == null).ToList())
                g.Wake();
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
        {
            if (routine == null || !owner.gameObject.activeInHierarchy)
                return null;
            Coroutine coroutine = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        internal static void Stop(Predicate<Coroutine> which)
        {
            foreach (Coroutine r in routines.Where(r => which(r)))
                r.done = true;
            routines.RemoveAll(r => r.done);
        }

        internal static void StopInactiveCoroutines()
        {
            Stop(r => !r.owner.gameObject.activeInHierarchy);
        }

        static void Resume(bool endOfFrame)
        {
            foreach (Coroutine r in routines.ToList())
                if (!r.done && r.Ready(endOfFrame))
                    r.Step();
        }
    }

    public class YieldInstruction
    {
    }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction
    {
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal bool done;
        object wait;
        double until;
        int stepFrame;

        internal void Step()
        {
            if (!routine.MoveNext())
            {
                Engine.Stop(r => r == this);
                return;
            }
            wait = routine.Current;
            stepFrame = Engine.frame;
            if (wait is WaitForSeconds seconds)
                until = Engine.clock + seconds.seconds - 1e-6;
        }

        // Null waits for the next frame; a coroutine, a request or a load until it is done, and the
        // others no less than a frame.
        internal bool Ready(bool endOfFrame)
        {
            if (wait is WaitForEndOfFrame)
                return endOfFrame;
            if (wait is Coroutine coroutine)
                return coroutine.done;
            if (endOfFrame || stepFrame == Engine.frame)
                return false;
            if (wait is WaitForSeconds)
                return Engine.clock >= until;
            if (wait is WWW request)
                return request.isDone;
            return !(wait is AsyncOperation operation) || operation.isDone;
        }
    }

    public static class Time
    {
        public static float time { get { return (float)Engine.clock; } }
        public static float deltaTime { get; internal set; }
        public static float timeScale = 1f;
    }

    public static class Application
    {
        public static string streamingAssetsPath
        {
            get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); }
        }

        public static void LoadLevel(int index)
        {
            Engine.Load(index);
        }

        // The scene changes on the next frame.
        public static AsyncOperation LoadLevelAsync(int index)
        {
            return Engine.Schedule(index);
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("OpenURL " + url);
        }
    }
}
