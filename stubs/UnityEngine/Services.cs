// Stand-in for the Unity engine's services (UnityEngine), not Unity itself: time, input and screen
// (whose state the host sets), application and scene loading, logging, quality, system memory, and
// the parts that render or play sound, which here only hold their state.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;

        internal static void Reset()
        {
            time = deltaTime = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public enum TouchPhase
    {
        Stationary
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>Input whose state the host sets: keys held, touches on the screen, the device's tilt.</summary>
    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();

        public static Touch[] touches { get; set; } = new Touch[0];
        public static Vector3 acceleration { get; set; }

        public static bool GetKey(KeyCode key)
        {
            return held.Contains(key);
        }

        /// <summary>The host: a key goes down or up.</summary>
        public static void SetKey(KeyCode key, bool down)
        {
            if (down)
                held.Add(key);
            else
                held.Remove(key);
        }

        internal static void Reset()
        {
            held.Clear();
            touches = new Touch[0];
            acceleration = Vector3.zero;
        }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Application
    {
        public static string loadedLevelName { get; internal set; } = "";

        /// <summary>Loads the scene at the end of this frame, through the builder the host registered for it.</summary>
        public static void LoadLevel(string name)
        {
            Engine.RequestLoad(name);
        }

        public static void Quit()
        {
            Engine.QuitRequested = true;
        }

        public static void OpenURL(string url)
        {
            Engine.OpenedUrls.Add(url);
            Console.WriteLine("[open " + url + "]");
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.Error.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }

        public static void DrawLine(Vector3 start, Vector3 end)
        {
        }

        public static void DrawRay(Vector3 start, Vector3 dir, Color color)
        {
        }
    }

    public static class QualitySettings
    {
        static int level;

        public static void SetQualityLevel(int index)
        {
            level = index;
        }

        public static int GetQualityLevel()
        {
            return level;
        }
    }

    public static class SystemInfo
    {
        /// <summary>This machine's memory in megabytes.</summary>
        public static int systemMemorySize
        {
            get
            {
                try
                {
                    foreach (string line in File.ReadLines("/proc/meminfo"))
                        if (line.StartsWith("MemTotal:"))
                            return (int)(long.Parse(line.Split(' ', StringSplitOptions.RemoveEmptyEntries)[1]) / 1024);
                }
                catch (IOException)
                {
                }
                return (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
            }
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float spatialBlend;
        bool playing;

        public bool isPlaying
        {
            get { return playing; }
        }

        public void Play()
        {
            playing = true;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Material : Object
    {
        readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material()
        {
        }

        public Material(Material source)
        {
            name = source.name;
            colors = new Dictionary<string, Color>(source.colors);
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string propertyName, Color value)
        {
            colors[propertyName] = value;
        }

        public Color GetColor(string propertyName)
        {
            Color c;
            return colors.TryGetValue(propertyName, out c) ? c : Color.white;
        }
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;

        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class GUISkin : Object
    {
    }

    public static class GUI
    {
        public static int depth;
        public static GUISkin skin;

        public static void DrawTexture(Rect position, Texture image)
        {
        }
    }

    public static class Cursor
    {
        public static bool visible = true;
    }

    /// <summary>A touch button drawn on the screen: pixelInset is its rectangle in screen pixels.</summary>
    public class GUITexture : Behaviour
    {
        public Rect pixelInset;

        public bool HitTest(Vector3 screenPosition)
        {
            return enabled && gameObject.activeInHierarchy && pixelInset.Contains(screenPosition);
        }
    }

    public class CanvasGroup : Component
    {
        public bool interactable = true;
        public bool blocksRaycasts = true;
    }

    public enum AvatarIKGoal
    {
        LeftFoot, RightFoot, LeftHand, RightHand
    }

    public struct AnimatorStateInfo
    {
        internal string stateName;

        public bool IsName(string name)
        {
            return stateName == name;
        }
    }

    /// <summary>Keeps its parameters; its current state is the state that the host's controller map
    /// gives for the first bool parameter that is true (BoolStates), else DefaultState. IK is not solved.</summary>
    public class Animator : Behaviour
    {
        public Dictionary<string, string> BoolStates = new Dictionary<string, string>();
        public string DefaultState = "Idle";
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public bool GetBool(string name)
        {
            bool value;
            return bools.TryGetValue(name, out value) && value;
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            foreach (KeyValuePair<string, string> entry in BoolStates)
                if (GetBool(entry.Key))
                    return new AnimatorStateInfo { stateName = entry.Value };
            return new AnimatorStateInfo { stateName = DefaultState };
        }

        public void SetIKPositionWeight(AvatarIKGoal goal, float value)
        {
        }

        public void SetIKRotationWeight(AvatarIKGoal goal, float value)
        {
        }

        public void SetIKPosition(AvatarIKGoal goal, Vector3 goalPosition)
        {
        }

        public void SetIKRotation(AvatarIKGoal goal, Quaternion goalRotation)
        {
        }
    }
}
