// Stand-in for the Unity engine: the application, the screen, input, saved preferences and scenes; the host sets the devices' state and registers a builder for each scene.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;
        public static string openedURL;
        public static bool quitRequested;

        public static void OpenURL(string url)
        {
            // The address is only recorded and logged here, while Unity opens it.
            openedURL = url;
            Debug.Log("Open " + url);
        }

        /// <summary>
        /// Only a flag is set here, while Unity closes the player.
        /// </summary>
        public static void Quit() => quitRequested = true;

        public static void CancelQuit() => quitRequested = false;
    }

    public static class Screen
    {
        public static int width = 1280;
        public static int height = 720;
        public static Color[] pixels = new Color[0];
    }

    public static class Input
    {
        public static bool anyKeyDown;
        public static bool mouseButton;
        public static int touchCount;

        /// <summary>
        /// Only button 0 is modelled here, while Unity also reports the other buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && mouseButton;
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    public enum TextureFormat { RGB24 }

    public class Texture2D : Object
    {
        Color[] pixels = new Color[0];
        readonly int width, height;

        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { this.width = width; this.height = height; }

        // Like Unity, a rectangle that does not fit the texture is refused and nothing is read.
        public void ReadPixels(Rect source, int destX, int destY)
        {
            if (destX + source.width > width || destY + source.height > height)
                Console.Error.WriteLine("Trying to read pixel out of bounds");
            else
                pixels = (Color[])Screen.pixels.Clone();
        }

        public void Apply() { }

        public Color[] GetPixels(int miplevel) => pixels;
    }

    // Kept in PlayerPrefs.txt in the working folder, read back on the next run.
    public static class PlayerPrefs
    {
        const string file = "PlayerPrefs.txt";
        static Dictionary<string, string> prefs;

        static Dictionary<string, string> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, string>();
                    if (File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                            prefs[line.Split('\t')[0]] = line.Substring(line.IndexOf('\t') + 1);
                }
                return prefs;
            }
        }

        /// <summary>
        /// A stored value that is not a number throws here, while Unity returns the default for a
        /// key saved as another type.
        /// </summary>
        public static int GetInt(string key, int defaultValue = 0) => Prefs.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0f) => Prefs.TryGetValue(key, out string value) ? float.Parse(value, CultureInfo.InvariantCulture) : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Prefs.TryGetValue(key, out string value) ? value : defaultValue;

        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
        public static void SetFloat(string key, float value) => Prefs[key] = value.ToString(CultureInfo.InvariantCulture);
        public static void SetString(string key, string value) => Prefs[key] = value;

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, string> pref in Prefs)
                lines.Add(pref.Key + "\t" + pref.Value);
            File.WriteAllLines(file, lines);
        }
    }
}

namespace UnityEngine.Rendering
{
    public static class OnDemandRendering
    {
        public static int renderFrameInterval = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static string activeScene = "";
        static string requestedScene;

        public static Scene GetActiveScene() => new Scene { name = activeScene };

        public static void LoadScene(string sceneName) => requestedScene = sceneName;

        internal static void LoadRequested()
        {
            if (requestedScene == null)
                return;
            foreach (GameObject go in objects.ToArray())
                Object.Destroy(go);
            activeScene = requestedScene;
            requestedScene = null;
            builders[activeScene]();
        }
    }
}
