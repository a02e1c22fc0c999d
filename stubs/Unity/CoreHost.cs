// Stand-in for Unity (UnityEngine): the engine host — frame loop, scenes, input, frame-thread TaskScheduler, Time, Input, Screen.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Plays Unity's part (stand-in only). A frame: Start (once) and Update of the active
    /// behaviours, coroutines, animator events, pending Destroy calls, a pending scene load. Each
    /// frame runs as a task on a one-thread scheduler that is drained afterwards, so ContinueWith
    /// continuations run on the frame thread between frames.
    /// </summary>
    public static class Host
    {
        const float FrameTime = 1f / 60f;

        /// <summary>Set by Application.Quit; Run and RunFrames stop when it is set.</summary>
        public static bool QuitRequested;

        /// <summary>What Application.systemLanguage reports.</summary>
        public static SystemLanguage SystemLanguage = SystemLanguage.English;

        static List<string> _openedUrls;
        static List<GameObject> _objects;
        static Dictionary<string, Action> _scenes;
        static FrameScheduler _scheduler;
        static List<Object> _pendingDestroy;
        static HashSet<KeyCode> _keysPending, _keysNow;
        static string _pendingScene;
        static int _prefabDepth;
        static bool _tapPending;

        internal static bool Building, tapNow;
        internal static int frame;
        internal static double gameTime, unscaledTime;
        internal static float deltaTime = FrameTime, timeScale = 1f;
        internal static Vector3 mousePosition;

        /// <summary>URLs given to Application.OpenURL.</summary>
        public static List<string> OpenedUrls => _openedUrls ??= new List<string>();

        public static string SceneName { get; private set; }

        /// <summary>Scene objects, inactive ones included.</summary>
        public static IEnumerable<GameObject> Objects => AllObjects.FindAll(g => g.IsLive);

        /// <summary>The frame thread's scheduler (TaskScheduler.Current inside frames).</summary>
        public static TaskScheduler Scheduler => Frames;

        // Every GameObject made outside a prefab scope, until destroyed.
        internal static List<GameObject> AllObjects => _objects ??= new List<GameObject>();
        internal static List<Object> PendingDestroy => _pendingDestroy ??= new List<Object>();
        internal static HashSet<KeyCode> KeysNow => _keysNow ??= new HashSet<KeyCode>();
        internal static bool InPrefabScope => _prefabDepth > 0;
        static HashSet<KeyCode> KeysPending => _keysPending ??= new HashSet<KeyCode>();
        static Dictionary<string, Action> Scenes => _scenes ??= new Dictionary<string, Action>();
        static FrameScheduler Frames => _scheduler ??= new FrameScheduler();

        /// <summary>Destroys every object, clears coroutines, queued tasks, input, time and requests.</summary>
        public static void Reset()
        {
            foreach (GameObject go in AllObjects)
            {
                go.destroyed = true;
                foreach (Component c in go.components)
                    c.destroyed = true;
            }
            _objects = null;
            _pendingDestroy = null;
            _scheduler = null;
            _keysPending = null;
            _keysNow = null;
            _openedUrls = null;
            _pendingScene = null;
            SceneName = null;
            CoroutineRunner.Clear();
            _tapPending = tapNow = QuitRequested = Building = false;
            mousePosition = new Vector3(0f, 0f, 0f);
            frame = _prefabDepth = 0;
            gameTime = unscaledTime = 0;
            timeScale = 1f;
            deltaTime = FrameTime;
        }

        /// <summary>build() makes the scene's objects; their Awake runs after it returns.</summary>
        public static void RegisterScene(string name, Action build) => Scenes[name] = build;

        /// <summary>Loads a scene now (the first scene).</summary>
        public static void LoadScene(string name)
        {
            if (!Scenes.ContainsKey(name))
                throw new ArgumentException("Scene '" + name + "' is not registered.");
            OnFrameThread(() => DoLoadScene(name));
        }

        internal static void RequestScene(string name) => _pendingScene = name;

        public static void Step() => OnFrameThread(Frame);

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n && !QuitRequested; i++)
                Step();
        }

        /// <summary>Frames until that much game time has passed (real frame time if timeScale is 0).</summary>
        public static void Run(float seconds)
        {
            double g0 = gameTime, u0 = unscaledTime;
            while (!QuitRequested && gameTime - g0 < seconds - 1e-6 && (timeScale > 0f || unscaledTime - u0 < seconds - 1e-6))
                Step();
        }

        /// <summary>A touch at a screen position: GetMouseButtonDown(0) is true during the next frame.</summary>
        public static void Tap(Vector3 screenPos)
        {
            mousePosition = screenPos;
            _tapPending = true;
        }

        /// <summary>GetKey(key) (and GetKeyDown) is true during the next frame.</summary>
        public static void PressKey(KeyCode key) => KeysPending.Add(key);

        /// <summary>GameObjects created inside are prefab assets: not in the scene, never awake.</summary>
        public static IDisposable PrefabScope()
        {
            _prefabDepth++;
            return new Scope();
        }

        sealed class Scope : IDisposable
        {
            bool _done;

            public void Dispose()
            {
                if (!_done)
                    _prefabDepth--;
                _done = true;
            }
        }

        static void OnFrameThread(Action action)
        {
            FrameScheduler s = Frames;
            Task t = Task.Factory.StartNew(action, CancellationToken.None, TaskCreationOptions.None, s);
            s.Drain(t);
            if (t.IsFaulted)
                ExceptionDispatchInfo.Capture(t.Exception.InnerException).Throw();
        }

        static void Frame()
        {
            frame++;
            deltaTime = FrameTime * timeScale;
            gameTime += deltaTime;
            unscaledTime += FrameTime;
            tapNow = _tapPending;
            _tapPending = false;
            KeysNow.Clear();
            KeysNow.UnionWith(KeysPending);
            KeysPending.Clear();

            List<Component> live = new List<Component>();
            foreach (GameObject go in AllObjects.ToArray())
            {
                if (go.IsLive && go.activeInHierarchy)
                    live.AddRange(go.components);
            }
            foreach (Component c in live)
            {
                if (CanRun(c) && !c.started)
                {
                    c.started = true;
                    if (Life.Call(c, "Start") is IEnumerator routine && c is MonoBehaviour mb)
                        mb.StartCoroutine(routine);
                }
            }
            foreach (Component c in live)
            {
                if (CanRun(c) && c.started)
                    Life.Call(c, "Update");
            }
            CoroutineRunner.Tick();
            foreach (Component c in live)
            {
                if (c is Animator a && CanRun(a))
                    a.Tick(deltaTime);
            }
            while (PendingDestroy.Count > 0)
            {
                Object[] list = PendingDestroy.ToArray();
                PendingDestroy.Clear();
                foreach (Object o in list)
                    Life.DestroyNow(o);
            }
            if (_pendingScene != null)
            {
                string name = _pendingScene;
                _pendingScene = null;
                DoLoadScene(name);
            }
            tapNow = false;
            KeysNow.Clear();
        }

        static bool CanRun(Component c)
        {
            return !c.destroyed && c.awoken && c._go.IsLive && c._go.activeInHierarchy && !(c is Behaviour b && !b.enabled);
        }

        static void DoLoadScene(string name)
        {
            Action build;
            if (!Scenes.TryGetValue(name, out build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject go in AllObjects.ToArray())
            {
                if (!go.destroyed && go.transform._parent is null && !go.dontDestroy)
                    Life.DestroyNow(go);
            }
            SceneName = name;
            Building = true;
            try
            {
                build();
            }
            finally
            {
                Building = false;
            }
            foreach (GameObject go in AllObjects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                    Life.Awaken(c);
            }
        }
    }

    /// <summary>Runs queued tasks one at a time on the thread that drains it (the frame thread).</summary>
    internal sealed class FrameScheduler : TaskScheduler
    {
        readonly ConcurrentQueue<Task> _queue = new ConcurrentQueue<Task>();
        [ThreadStatic] static bool _draining;

        protected override void QueueTask(Task task) => _queue.Enqueue(task);

        protected override bool TryExecuteTaskInline(Task task, bool wasQueued) => _draining && TryExecuteTask(task);

        protected override IEnumerable<Task> GetScheduledTasks() => _queue.ToArray();

        public override int MaximumConcurrencyLevel => 1;

        /// <summary>Runs tasks until the queue is empty; a continuation that throws is logged.</summary>
        internal void Drain(Task top)
        {
            bool was = _draining;
            _draining = true;
            try
            {
                Task t;
                while (_queue.TryDequeue(out t))
                {
                    TryExecuteTask(t);
                    if (t != top && t.IsFaulted)
                        Life.LogException(t.Exception.InnerException);
                }
            }
            finally
            {
                _draining = was;
            }
        }
    }

    public static class Time
    {
        /// <summary>1/60 s times timeScale (game time never waits on the wall clock).</summary>
        public static float deltaTime => Host.deltaTime;

        public static float time => (float)Host.gameTime;

        public static float timeScale
        {
            get { return Host.timeScale; }
            set { Host.timeScale = value; }
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition => Host.mousePosition;

        public static bool GetMouseButtonDown(int button) => button == 0 && Host.tapNow;


        public static bool GetKey(KeyCode key) => Host.KeysNow.Contains(key);

        public static bool GetKeyDown(KeyCode key) => Host.KeysNow.Contains(key);
    }

    public static class Screen
    {
        public static int width => 1080;

        public static int height => 1920;
    }
}
