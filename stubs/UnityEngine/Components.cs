// Stand-in for the Unity engine: components with no engine behaviour beyond their fields (there is
// no renderer and no audio output), the camera, assets, PlayerPrefs kept in a text file, and
// Resources read from the Resources folder beside the program. Only the members the game calls.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
        public int sortingOrder;
    }
    public class TrailRenderer : Component { }

    public class AudioClip : Object { }
    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }
    public class Texture : Object
    {
        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
    }
    /// <summary>Stand-in for the device camera: there is none, so its picture is blank.</summary>
    public class WebCamTexture : Texture
    {
        public bool isPlaying { get; private set; }
        public override int width { get { return 640; } }
        public override int height { get { return 480; } }
        public void Play() { isPlaying = true; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1, volume = 1;
        public bool playOnAwake = true;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
        public void PlayOneShot(AudioClip clip) { }
    }

    public class Animator : Behaviour
    {
        /// <summary>The last state Play was given.</summary>
        public string playedState;
        public void Play(string stateName) { playedState = stateName; }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        /// <summary>The camera tagged MainCamera.</summary>
        public static Camera main
        {
            get { return Engine.components.OfType<Camera>().FirstOrDefault(c => c.gameObject.activeInHierarchy && c.gameObject.CompareTag("MainCamera")); }
        }
        /// <summary>For an orthographic camera: the screen centre is the camera's position.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize / (Screen.height * 0.5f);
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width * 0.5f) * unit, c.y + (p.y - Screen.height * 0.5f) * unit, c.z + p.z);
        }
    }

    /// <summary>Kept in the text file named by PLAYERPREFS_FILE (default PlayerPrefs.txt), written on every Set.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string path;
        internal static void Reload() { values = null; }
        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE");
                if (string.IsNullOrEmpty(path)) path = "PlayerPrefs.txt";
                values = new Dictionary<string, string>();
                if (File.Exists(path))
                    foreach (string line in File.ReadAllLines(path))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = line.Substring(tab + 1);
                    }
                return values;
            }
        }
        static void Set(string key, string value)
        {
            Values[key] = value;
            File.WriteAllLines(path, values.Select(p => p.Key + "\t" + p.Value));
        }
        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }
        public static void SetInt(string key, int value) { Set(key, value.ToString()); }
        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }
        public static void SetString(string key, string value) { Set(key, value); }
    }

    /// <summary>Text assets come from Resources/&lt;path&gt;.json beside the program; any other asset is a blank placeholder.</summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (File.Exists(file)) return new TextAsset { name = path, text = File.ReadAllText(file) };
            return new AudioClip { name = path };
        }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}

namespace UnityEngine.UI
{
    public class RawImage : MonoBehaviour { public Texture texture; }
    public class AspectRatioFitter : MonoBehaviour { public float aspectRatio = 1; }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToList()) a(); }
    }
}
