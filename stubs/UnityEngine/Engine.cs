// Stand-in for the Unity engine: time, input, the application, logging, preferences, attributes,
// animation, lights, renderers and audio (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime => Loop.FrameTime;
        public static float time => (float)Loop.time;
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode { U }

    public static class Input
    {
        static HashSet<object> pressed = new HashSet<object>(), down = new HashSet<object>();

        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetMouseButtonDown(int button) => down.Contains(button);

        /// <summary>
        /// Stubs-only: the key goes down in the next frame.
        /// </summary>
        public static void PressKey(KeyCode key) => pressed.Add(key);

        /// <summary>
        /// Stubs-only: the mouse button goes down in the next frame.
        /// </summary>
        public static void PressMouseButton(int button) => pressed.Add(button);

        internal static void NextFrame()
        {
            down = pressed;
            pressed = new HashSet<object>();
        }
    }

    public static class Application
    {
        /// <summary>
        /// Stubs-only: Quit was called, and the player's loop ends.
        /// </summary>
        public static bool hasQuit { get; private set; }

        /// <summary>
        /// Stubs-only: runs one frame of the player's loop.
        /// </summary>
        public static void RunFrame() => Loop.Frame();

        public static void Quit() => hasQuit = true;
        public static void OpenURL(string url) => Console.WriteLine("[url] " + url);
    }

    public enum CursorLockMode { None, Locked }

    public static class Cursor
    {
        public static CursorLockMode lockState;
        public static bool visible = true;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogException(Exception e) => Console.WriteLine($"{e.GetType().Name}: {e.Message} (in {e.TargetSite?.DeclaringType?.Name}.{e.TargetSite?.Name})");
        public static void DrawLine(Vector3 start, Vector3 end) { }
    }

    /// <summary>
    /// Saved to a file in the working folder, which the next run reads.
    /// </summary>
    public static class PlayerPrefs
    {
        const string FileName = "PlayerPrefs.txt";
        static Dictionary<string, int> values;

        static Dictionary<string, int> Values => values ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(line => line.Split('=')).ToDictionary(pair => pair[0], pair => int.Parse(pair[1]))
            : new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue) => Values.TryGetValue(key, out int value) ? value : defaultValue;
        public static void SetInt(string key, int value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(FileName, Values.Select(pair => pair.Key + "=" + pair.Value));
    }

    public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    public class SpaceAttribute : Attribute { }
    public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute { public RequireComponent(Type type) { } }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly Dictionary<string, (float time, string method)[]> events = new Dictionary<string, (float, string)[]>();

        /// <summary>
        /// A trigger stays set until ResetTrigger; one bound to events sends them to the object.
        /// </summary>
        public void SetTrigger(string name)
        {
            bools[name] = true;
            if (events.TryGetValue(name, out var clipEvents))
                Loop.StartCoroutine(this, RunEvents(clipEvents));
        }

        public void ResetTrigger(string name) => bools[name] = false;
        public void SetFloat(string name, float value) => floats[name] = value;
        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0;
        public void SetBool(string name, bool value) => bools[name] = value;
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;

        /// <summary>
        /// Stubs-only: the clip that the trigger plays calls these methods of the object at these times,
        /// in seconds from its start, as the clip's animation events do.
        /// </summary>
        public void BindEvents(string trigger, params (float time, string method)[] clipEvents) => events[trigger] = clipEvents;

        IEnumerator RunEvents((float time, string method)[] clipEvents)
        {
            float elapsed = 0;
            foreach (var clipEvent in clipEvents.OrderBy(e => e.time))
            {
                yield return new WaitForSeconds(clipEvent.time - elapsed);
                elapsed = clipEvent.time;
                Loop.SendAll(gameObject, clipEvent.method);
            }
        }
    }

    public class Light : Behaviour
    {
        public float intensity = 1;
    }

    public class Material : Object
    {
        public Material(string name) { this.name = name; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;
    }

    public class MeshRenderer : Renderer { }

    /// <summary>
    /// Silent: only its name and length.
    /// </summary>
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = (float)lengthSamples / frequency };
    }

    public static class AudioListener
    {
        public static float volume = 1;
    }

    /// <summary>
    /// Prints each clip that starts, with its object, as the speaker's stand-in.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        double end;

        public bool isPlaying => Loop.time < end;
        public void Play() => Begin(clip);
        public void PlayOneShot(AudioClip oneShot) => Begin(oneShot);

        void Begin(AudioClip started)
        {
            Console.WriteLine($"[sound] {name}: {started.name}");
            end = Math.Max(end, Loop.time + started.length);
        }
    }
}
