// Stand-in for the parts of the Unity engine that face the host: input, saved preferences, the
// application and its log, the camera, animators, text and sprites (values only: nothing is
// drawn), scenes and the analytics service (its events are written to the log).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        English = 10,
        Spanish = 34,
        Unknown = 42
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine(exception);
        }
    }

    public static class Application
    {
        private static string dataPath;

        /// <summary>
        /// A per-user folder, made when missing; the host may point it elsewhere (stand-in only).
        /// </summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null)
                    dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "RavenGame");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }

        public static SystemLanguage systemLanguage
        {
            get
            {
                // Only Spanish and English cultures are recognised, and every other UI language
                // gives Unknown, whereas Unity reports many more languages.
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "es": return SystemLanguage.Spanish;
                    case "en": return SystemLanguage.English;
                    default: return SystemLanguage.Unknown;
                }
            }
        }

        /// <summary>
        /// A browser is the host's: the address is written to the log.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public static class Input
    {
        private static HashSet<int> buttonsDown = new HashSet<int>();

        public static bool GetMouseButton(int button)
        {
            return buttonsDown.Contains(button);
        }

        /// <summary>
        /// Presses or releases a mouse button (stand-in only).
        /// </summary>
        public static void SetMouseButton(int button, bool down)
        {
            if (down)
                buttonsDown.Add(button);
            else
                buttonsDown.Remove(button);
        }

        internal static void Reset()
        {
            buttonsDown.Clear();
        }
    }

    /// <summary>
    /// Kept in a file in Application.persistentDataPath, so that they last between runs.
    /// </summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(loadedFrom)
                        ? File.ReadAllLines(loadedFrom).Select(l => l.Split('\t')).ToDictionary(p => p[0], p => p[1])
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        private static void Set(string key, string value)
        {
            Values[key] = value;
            // Each Set rewrites the whole file at once, whereas Unity writes its preferences on
            // PlayerPrefs.Save or when the application quits.
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + p.Value));
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString(CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static void DeleteAll()
        {
            Values.Clear();
            File.Delete(FilePath);
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first active camera tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera")); }
        }
    }

    public struct AnimatorStateInfo
    {
        public float length { get; internal set; }
    }

    /// <summary>
    /// Keeps its parameters; no clips play, so every state lasts one second.
    /// </summary>
    public class Animator : Behaviour
    {
        private Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            // Any parameter name is accepted and kept, and an unknown name reads false without a
            // warning. Unity knows only the controller's parameters and warns about others.
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            return bools.TryGetValue(name, out bool value) && value;
        }

        /// <summary>
        /// Kept, so that GetBool shows that it fired.
        /// </summary>
        public void SetTrigger(string name)
        {
            bools[name] = true;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { length = 1f };
        }
    }

    public class Sprite : Object
    {
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction<T0>(T0 arg0);

    public class UnityEvent<T0>
    {
        private List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction<T0> call)
        {
            listeners.Remove(call);
        }

        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> listener in listeners.ToArray())
                listener(arg0);
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Image : Behaviour
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Button : Behaviour
    {
    }

    public class Dropdown : Behaviour
    {
        public class OptionData
        {
            public string text;
        }

        public class DropdownEvent : Events.UnityEvent<int>
        {
        }

        private int selected;
        public List<OptionData> options = new List<OptionData>();
        public DropdownEvent onValueChanged = new DropdownEvent();

        /// <summary>
        /// A change fires onValueChanged.
        /// </summary>
        public int value
        {
            get { return selected; }
            set
            {
                // The value is stored as given, without the clamp to the option range that Unity's
                // Dropdown applies.
                if (selected == value)
                    return;
                selected = value;
                onValueChanged.Invoke(value);
            }
        }

        public void ClearOptions()
        {
            options.Clear();
        }

        public void AddOptions(List<string> texts)
        {
            options.AddRange(texts.Select(t => new OptionData { text = t }));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single = 0
    }

    public static class SceneManager
    {
        private static string activeScene = "";
        private static string pendingScene;
        private static AsyncOperation pendingOperation;

        /// <summary>
        /// Fires when a scene has loaded; there the host builds its objects.
        /// </summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene()
        {
            return new Scene { name = activeScene };
        }

        public static void LoadScene(string sceneName)
        {
            // Any name is accepted, and the load happens at the end of the current Engine.Step,
            // whereas Unity logs an error for a scene that is not in the build.
            pendingScene = sceneName;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pendingScene = sceneName;
            pendingOperation = new AsyncOperation();
            return pendingOperation;
        }

        internal static void Reset()
        {
            sceneLoaded = null;
            activeScene = "";
            pendingScene = null;
            pendingOperation = null;
        }

        /// <summary>
        /// At the end of the frame: every object not kept by DontDestroyOnLoad goes.
        /// </summary>
        internal static void LoadPendingScene()
        {
            if (pendingScene == null)
                return;
            string sceneName = pendingScene;
            pendingScene = null;
            foreach (GameObject go in World.objects.ToArray())
                if (go && go.transform.parent == null && !go.persistent)
                    Object.Destroy(go);
            activeScene = sceneName;
            if (pendingOperation != null)
                pendingOperation.isDone = true;
            pendingOperation = null;
            sceneLoaded?.Invoke(GetActiveScene(), LoadSceneMode.Single);
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok = 0
    }

    /// <summary>
    /// The analytics service is the host's: each event and its data are written to the log.
    /// </summary>
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("Analytics " + customEventName + ": " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
            return AnalyticsResult.Ok;
        }
    }
}
