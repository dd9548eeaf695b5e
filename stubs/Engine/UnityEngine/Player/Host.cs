// Stand-in for the Unity player: runs frames, loads registered scenes, queues work from other threads and reads typed commands from stdin.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        public const float FixedFrameTime = 1f / 60f;

        private static readonly ConcurrentQueue<Action> _work = new ConcurrentQueue<Action>();
        private static readonly ConcurrentQueue<string> _typed = new ConcurrentQueue<string>();
        private static volatile bool _quit;
        private static bool _inFrame;
        private static bool _running;
        private static float _waitUntil;
        private static Thread _reader;
        private static int _generation;

        /// <summary>Raised once a frame, after every Update and before LateUpdate.</summary>
        public static event Action Ticked;

        /// <summary>Raised at the start of Reset, before objects go; stays subscribed (library-level systems drop their state).</summary>
        internal static event Action Resetting;

        /// <summary>Whether Application.Quit was called since the last Reset.</summary>
        public static bool QuitRequested => _quit;

        /// <summary>Errors and exceptions logged since the last Reset.</summary>
        public static int ErrorCount => Debug.ErrorCount;

        /// <summary>Where Resources.Load reads files; the folder `Resources` beside the program unless set.</summary>
        public static string ResourcesDirectory { get; set; } = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");

        public static void RegisterScene(string name, Action build) => SceneLoader.Register(name, build);

        /// <summary>Makes a GameObject a prefab: an asset outside every scene that Resources.Load(path) returns.</summary>
        public static void RegisterPrefab(string resourcesPath, GameObject prefab) => Resources.RegisterPrefab(resourcesPath, prefab);

        /// <summary>A new empty prefab object: its components never wake; children parented under it do not wake either.</summary>
        public static GameObject NewPrefab(string name)
        {
            GameObject go = new GameObject(name);
            go._isAsset = true;
            return go;
        }

        /// <summary>Thread-safe: the work runs on the frame thread in the next frame, after Start and before Update (where Unity's plug-ins dispatch their callbacks); work queued before a Reset is dropped.</summary>
        public static void Enqueue(Action work) => Enqueue(work, _generation);

        /// <summary>The count of Resets so far: work queued for an earlier one is dropped.</summary>
        internal static int Generation => _generation;

        internal static void Enqueue(Action work, int generation)
        {
            _work.Enqueue(() =>
            {
                if (generation == _generation)
                {
                    work();
                }
            });
        }

        /// <summary>Loads the scene, then runs frames at about 60 a second until Application.Quit, one typed command a frame.</summary>
        public static void Run(string firstScene)
        {
            _running = true;
            StartReader();
            LoadScene(firstScene);
            Stopwatch clock = Stopwatch.StartNew();
            double last = 0;
            try
            {
                while (!_quit)
                {
                    double now = clock.Elapsed.TotalSeconds;
                    Frame((float)(now - last));
                    last = now;
                    if (!_quit && Time.unscaledTime >= _waitUntil && _typed.TryDequeue(out string line))
                    {
                        Execute(line);
                    }
                    double spare = FixedFrameTime - (clock.Elapsed.TotalSeconds - now);
                    if (spare > 0)
                    {
                        Thread.Sleep(TimeSpan.FromSeconds(spare));
                    }
                }
            }
            finally
            {
                _running = false;
                DestroyAll();
            }
        }

        /// <summary>Loads a scene now (outside a frame): the old scene goes, the builder runs, references are filled, objects wake.</summary>
        public static void LoadScene(string name) => SceneLoader.LoadNow(name);

        /// <summary>One frame of 1/60 s.</summary>
        public static void Frame() => Frame(FixedFrameTime);

        /// <summary>One frame that advances the clocks by deltaTime seconds.</summary>
        public static void Frame(float deltaTime)
        {
            if (_inFrame)
            {
                throw new InvalidOperationException("Host.Frame called from inside a frame.");
            }
            _inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                SceneLoader.LoadPending();
                Lifecycle.QueueTimedDestroys();
                Lifecycle.RunStarts();
                while (_work.TryDequeue(out Action work))
                {
                    try
                    {
                        work();
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
                Lifecycle.RunUpdates("Update");
                Scheduler.RunInvokes();
                Scheduler.ResumeAfterUpdate();
                RaiseTicked();
                Lifecycle.RunUpdates("LateUpdate");
                GUI.Draw();
                Scheduler.ResumeAtEndOfFrame();
                Lifecycle.ProcessDestroyQueue();
                SceneLoader.LoadPending();
            }
            finally
            {
                _inFrame = false;
            }
        }

        internal static bool InFrame => _inFrame;

        private static void RaiseTicked()
        {
            Action ticked = Ticked;
            if (ticked == null)
            {
                return;
            }
            foreach (Action handler in ticked.GetInvocationList())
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

        /// <summary>Runs frames of 1/60 s without sleeping until the game clock has moved on by the given seconds.</summary>
        public static void RunFor(float seconds)
        {
            float end = Time.unscaledTime + seconds;
            while (Time.unscaledTime < end - 1e-4f && !_quit)
            {
                Frame(FixedFrameTime);
            }
        }

        /// <summary>Runs frames of 1/60 s until the condition holds or the game clock has moved on by timeoutSeconds; returns the condition.</summary>
        public static bool RunUntil(Func<bool> condition, float timeoutSeconds)
        {
            float end = Time.unscaledTime + timeoutSeconds;
            while (!condition())
            {
                if (Time.unscaledTime >= end || _quit)
                {
                    return condition();
                }
                Frame(FixedFrameTime);
            }
            return true;
        }

        /// <summary>Runs frames until the condition holds, sleeping between them so other threads (HTTP, WebSocket) progress; wall-clock timeout.</summary>
        public static bool RunUntilReal(Func<bool> condition, float timeoutSeconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds >= timeoutSeconds || _quit)
                {
                    return condition();
                }
                Frame(FixedFrameTime);
                Thread.Sleep(5);
            }
            return true;
        }

        /// <summary>Runs one typed command (show/type/send/wait/quit), prints its output and returns it.</summary>
        public static string Execute(string commandLine)
        {
            string output;
            try
            {
                output = Commands.Run(commandLine);
            }
            catch (Exception e)
            {
                output = "error: " + e.Message;
            }
            if (!string.IsNullOrEmpty(output))
            {
                Console.Out.WriteLine(output);
                Console.Out.Flush();
            }
            return output;
        }

        internal static void Wait(float seconds)
        {
            if (_running)
            {
                _waitUntil = Time.unscaledTime + seconds;
            }
            else
            {
                RunFor(seconds);
            }
        }

        internal static void RequestQuit()
        {
            if (_quit)
            {
                return;
            }
            Lifecycle.Broadcast("OnApplicationQuit");
            Application.isPlaying = false;
            _quit = true;
        }

        private static void DestroyAll()
        {
            for (int pass = 0; pass < 3; pass++)
            {
                foreach (GameObject go in SceneObjects.AllIncludingAssets())
                {
                    if (go.transform._parent == null && Object.IsAlive(go))
                    {
                        Lifecycle.DestroyNow(go);
                    }
                }
            }
        }

        /// <summary>Destroys every object and forgets scenes, prefabs, queued work, timers and time: a fresh player for the next test. Ticked keeps its subscribers.</summary>
        public static void Reset()
        {
            try
            {
                Resetting?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            DestroyAll();
            foreach (GameObject go in SceneObjects.AllIncludingAssets())
            {
                go._destroyed = true;
                foreach (Component c in go._components)
                {
                    c._destroyed = true;
                }
            }
            SceneObjects.Clear();
            Lifecycle.Clear();
            Scheduler.Clear();
            SceneLoader.Clear();
            Resources.Clear();
            SceneManager.Reset();
            PlayerPrefs.Reload();
            Application.Reset();
            Time.Reset();
            _generation++;
            while (_work.TryDequeue(out _))
            {
            }
            Debug.ErrorCount = 0;
            _quit = false;
            _waitUntil = 0f;
        }

        private static void StartReader()
        {
            if (_reader != null)
            {
                return;
            }
            _reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null)
                {
                    if (line.Trim().Length > 0)
                    {
                        _typed.Enqueue(line.Trim());
                    }
                }
            })
            {
                IsBackground = true,
                Name = "stdin",
            };
            _reader.Start();
        }
    }
}
