// Stand-in for Unity's Application: data path, platform, scene loading by name, URL opening (printed) and Quit (ends the player).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        private static string _persistentDataPath;

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    // Unlike Unity's per-product folder, this path comes from PERSISTENT_DATA_PATH
                    // or the temp folder and is created on first read.
                    string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                    if (string.IsNullOrEmpty(path))
                    {
                        path = Path.Combine(Path.GetTempPath(), "joker-client");
                    }
                    Directory.CreateDirectory(path);
                    _persistentDataPath = path;
                }
                return _persistentDataPath;
            }
        }

        public static RuntimePlatform platform => OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        public static bool isPlaying { get; internal set; } = true;

        public static int targetFrameRate { get; set; } = -1;

        /// <summary>
        /// Fixed here, whereas Unity returns the project's set version.
        /// </summary>
        public static string version => "1.0";

        public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;

        public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

        public static void OpenURL(string url)
        {
            Console.Out.WriteLine("OpenURL: " + url);
            Console.Out.Flush();
        }

        public static void Quit() => Host.RequestQuit();

        internal static void Reset()
        {
            _persistentDataPath = null;
            isPlaying = true;
        }
    }
}
