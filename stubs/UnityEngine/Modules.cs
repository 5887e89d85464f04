// Stand-in for the Unity engine: events, the navigation agent, the audio mixer, scenes and UI (see README.md).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    /// <summary>
    /// An exception from a listener is printed and the others still run.
    /// </summary>
    public class UnityEvent
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) => listeners.Add(call);

        public void Invoke()
        {
            foreach (var call in listeners.ToArray())
            {
                try
                {
                    call();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}

namespace UnityEngine.AI
{
    /// <summary>
    /// While enabled, walks its transform straight toward the destination at speed, on the level.
    /// </summary>
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f;
        bool hasPath;
        Vector3 target;

        public Vector3 destination
        {
            get => target;
            set => SetDestination(value);
        }

        public bool SetDestination(Vector3 target)
        {
            this.target = target;
            hasPath = true;
            return true;
        }

        internal void Walk()
        {
            Vector3 way = target - transform.position;
            way.y = 0;
            float step = speed * Time.deltaTime;
            if (hasPath)
                transform.position += way.magnitude <= step ? way : way.normalized * step;
        }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly List<AudioMixerSnapshot> snapshots;

        /// <summary>
        /// Stubs-only: a mixer with snapshots of these names.
        /// </summary>
        public AudioMixer(params string[] snapshotNames)
        {
            snapshots = snapshotNames.Select(name => new AudioMixerSnapshot { name = name }).ToList();
        }

        public AudioMixerSnapshot FindSnapshot(string name) => snapshots.FirstOrDefault(s => s.name == name);
    }

    /// <summary>
    /// Prints the transition, as the mixer's stand-in.
    /// </summary>
    public class AudioMixerSnapshot : Object
    {
        public void TransitionTo(float timeToReach) => Console.WriteLine("[mixer] " + name);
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
        static readonly Dictionary<int, (string name, Action build)> buildList = new Dictionary<int, (string, Action)>();
        static Scene active;
        internal static int? toLoad;

        /// <summary>
        /// Stubs-only: a scene of the build list, built by creating its objects.
        /// </summary>
        public static void AddToBuildList(int index, string name, Action build) => buildList[index] = (name, build);

        public static Scene GetActiveScene() => active;

        /// <summary>
        /// At the end of the frame, the scene's objects are destroyed and the new one is built.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex) => toLoad = sceneBuildIndex;
        public static void LoadScene(string sceneName) => toLoad = buildList.First(scene => scene.Value.name == sceneName).Key;

        internal static void Build()
        {
            var scene = buildList[toLoad.Value];
            toLoad = null;
            active = new Scene { name = scene.name };
            Loop.building = true;
            try
            {
                scene.build();
            }
            finally
            {
                Loop.building = false;
            }
            Loop.WakeAll();
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public Color color;
    }

    /// <summary>
    /// Prints each change of its text, as the screen's stand-in.
    /// </summary>
    public class Text : Behaviour
    {
        string shown = string.Empty;

        public string text
        {
            get => shown;
            set
            {
                if (value != shown)
                    Console.WriteLine($"[text] {name}: {value}");
                shown = value;
            }
        }
    }
}
