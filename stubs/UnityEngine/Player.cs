// Stand-in for the Unity engine's player services: time, input fed by the host, the log,
// application data, saved preferences, JSON, settings and scene loading. It leaves out devices,
// real screens and asynchronous or additive loading.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime;
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static Touch[] current = new Touch[0];
        public static bool multiTouchEnabled = true;

        public static int touchCount => current.Length;
        public static Touch[] touches => (Touch[])current.Clone();

        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static bool GetButton(string buttonName) => held.Contains(buttonName);
        public static bool GetButtonUp(string buttonName) => up.Contains(buttonName);
        /// <summary>
        /// An axis the host never set reads 0 in this stub, whereas Unity throws an
        /// ArgumentException for an axis that is missing from its input settings.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float value) ? value : 0;

        /// <summary>Host: the button is down from the next frame on.</summary>
        public static void PressButton(string buttonName)
        {
            held.Add(buttonName);
            down.Add(buttonName);
        }

        public static void ReleaseButton(string buttonName)
        {
            held.Remove(buttonName);
            up.Add(buttonName);
        }

        public static void SetAxis(string axisName, float value)
        {
            axes[axisName] = value;
        }

        /// <summary>Host: a finger touches the screen (Began for one frame, then Stationary).</summary>
        public static void BeginTouch()
        {
            current = new[] { new Touch { phase = TouchPhase.Began } };
        }

        /// <summary>Host: the finger lifts (Ended for one frame, then no touch).</summary>
        public static void EndTouch()
        {
            current = current.Length == 0 ? current : new[] { new Touch { phase = TouchPhase.Ended } };
        }

        internal static void NextFrame()
        {
            down.Clear();
            up.Clear();
            if (current.Length > 0)
            {
                current = current[0].phase == TouchPhase.Ended ? new Touch[0] : new[] { new Touch { phase = TouchPhase.Stationary } };
            }
        }

        internal static void Reset()
        {
            held.Clear();
            axes.Clear();
            current = new Touch[0];
            NextFrame();
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        /// <summary>
        /// Draws nothing in this stub, while Unity draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0)
        {
        }
    }

    public static class Application
    {
        static string dataPath;
        public static bool isEditor;
        public static int targetFrameRate;
        /// <summary>
        /// This is always true in this stub, while Unity gives false in the Editor outside Play
        /// mode.
        /// </summary>
        public static bool isPlaying => true;

        /// <summary>A fixed per-user folder, made on first use; a host may point it elsewhere.</summary>
        public static string persistentDataPath
        {
            get
            {
                dataPath ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EndlessSlide");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            // Unity's persistentDataPath is read-only, so this setter exists only in this stub.
            set => dataPath = value;
        }
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        static Store store;
        static string storePath;

        static Store Current
        {
            get
            {
                string path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != storePath)
                {
                    storePath = path;
                    store = File.Exists(path) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(path)) : new Store();
                }
                return store;
            }
        }

        internal static void Forget()
        {
            storePath = null;
        }

        public static int GetInt(string key) => Current.Ints.TryGetValue(key, out int value) ? value : 0;
        public static float GetFloat(string key, float defaultValue = 0) => Current.Floats.TryGetValue(key, out float value) ? value : defaultValue;

        public static void SetInt(string key, int value)
        {
            Current.Ints[key] = value;
            // Each set writes the file at once in this stub, while Unity keeps changes in memory
            // until PlayerPrefs.Save or the application quits.
            File.WriteAllText(storePath, JsonSerializer.Serialize(store));
        }

        public static void SetFloat(string key, float value)
        {
            Current.Floats[key] = value;
            File.WriteAllText(storePath, JsonSerializer.Serialize(store));
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>
        /// System.Text.Json also writes public properties, while Unity's JsonUtility writes only
        /// serializable fields.
        /// </summary>
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);

        public static T FromJson<T>(string json)
        {
            try
            {
                return JsonSerializer.Deserialize<T>(json, options);
            }
            catch (JsonException e)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
        }
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index) => level = index;
        public static int GetQualityLevel() => level;
    }

    public enum ScreenOrientation
    {
        Portrait, LandscapeLeft
    }

    public static class Screen
    {
        public static ScreenOrientation orientation;
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;

        public RequireComponent(Type requiredComponent)
        {
            m_Type0 = requiredComponent;
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        /// <summary>
        /// min and max are dropped in this stub, while Unity keeps them in the attribute's min and
        /// max fields.
        /// </summary>
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single
    }

    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        /// <summary>The load happens at the end of the frame; an unknown name is logged.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.RequestLoad(sceneName);
        }

        public static Scene GetActiveScene() => new Scene { name = Engine.activeScene };
    }
}
