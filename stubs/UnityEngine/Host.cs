// Stand-in for the Unity engine: the player loop, the plain 2D physics and the scene list. The
// public members of Host are the host's own, the part that the Unity player does outside the
// scripts: starting afresh with the build's scenes, stepping frames, pressing and releasing keys.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> destroyQueue = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();
        static (string name, Action build)[] scenes;
        internal static int sceneToLoad = -1;
        internal static Scene activeScene;
        internal static int frame;
        internal static double time;

        /// <summary>
        /// Starts afresh, as a new launch: the build's scenes in order, each a name and the code that
        /// creates its objects; scene 0 is loaded and PlayerPrefs are read again from disk.
        /// </summary>
        public static void Start(params (string name, Action build)[] buildScenes)
        {
            scenes = buildScenes;
            objects.ToList().ForEach(g => g.Kill());
            destroyQueue.Clear();
            coroutines.Clear();
            touching.Clear();
            Input.held.Clear();
            Input.down.Clear();
            time = 0;
            Time.timeScale = 1;
            PlayerPrefs.Unload();
            Load(0);
        }

        public static void Press(string key)
        {
            Input.held.Add(key);
            Input.down.Add(key);
        }

        public static void Release(string key) => Input.held.Remove(key);

        /// <summary>
        /// Runs frames: Start, FixedUpdate and the physics (not while time is stopped), Update, the
        /// coroutines, then the destroys and the scene load. One frame is one fixed step.
        /// </summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++)
            {
                frame++;
                Time.deltaTime = Time.fixedDeltaTime * Time.timeScale;
                time += Time.deltaTime;
                foreach (MonoBehaviour behaviour in Behaviours().Where(b => !b.started))
                {
                    behaviour.started = true;
                    behaviour.Send("Start");
                }
                if (Time.timeScale > 0)
                {
                    Behaviours().ForEach(b => b.Send("FixedUpdate"));
                    Physics();
                }
                Behaviours().ForEach(b => b.Send("Update"));
                coroutines.ToList().ForEach(c => c.Step());
                coroutines.RemoveAll(c => c.done);
                destroyQueue.ForEach(g => g.Kill());
                destroyQueue.Clear();
                if (sceneToLoad >= 0)
                {
                    Load(sceneToLoad);
                }
                Input.down.Clear();
            }
        }

        internal static int IndexOf(string sceneName) => Array.FindIndex(scenes, s => s.name == sceneName);

        internal static void Guard(Action call)
        {
            try
            {
                call();
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        static List<MonoBehaviour> Behaviours() =>
            objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();

        static void Load(int buildIndex)
        {
            sceneToLoad = -1;
            objects.Where(g => !g.Kept).ToList().ForEach(g => g.Kill());
            activeScene = new Scene(buildIndex, scenes[buildIndex].name);
            scenes[buildIndex].build();
        }

        /// <summary>
        /// Boxes that start to overlap, where one of the two has a Rigidbody2D, get OnTriggerEnter2D
        /// when either is a trigger, else OnCollisionEnter2D, on both objects; no response.
        /// </summary>
        static void Physics()
        {
            List<BoxCollider2D> boxes = objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider2D>()).ToList();
            touching.RemoveWhere(p => !boxes.Contains(p.Item1) || !boxes.Contains(p.Item2) || !Overlap(p.Item1, p.Item2));
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    BoxCollider2D a = boxes[i], b = boxes[j];
                    if (Overlap(a, b) && (a.GetComponent<Rigidbody2D>() || b.GetComponent<Rigidbody2D>()) && touching.Add((a, b)))
                    {
                        Contact(a, b);
                        Contact(b, a);
                    }
                }
            }
        }

        static bool Overlap(BoxCollider2D a, BoxCollider2D b)
        {
            Vector3 pa = a.transform.position, pb = b.transform.position;
            return Math.Abs(pa.x - pb.x) < (a.size.x + b.size.x) / 2 && Math.Abs(pa.y - pb.y) < (a.size.y + b.size.y) / 2;
        }

        static void Contact(BoxCollider2D self, BoxCollider2D other)
        {
            object argument = self.isTrigger || other.isTrigger ? other : new Collision2D(other.gameObject);
            string message = argument is Collision2D ? "OnCollisionEnter2D" : "OnTriggerEnter2D";
            self.gameObject.components.OfType<MonoBehaviour>().ToList().ForEach(b => b.Send(message, argument));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal Scene(int buildIndex, string name)
        {
            this.buildIndex = buildIndex;
            this.name = name;
        }

        public int buildIndex { get; }

        public string name { get; }
    }

    /// <summary>
    /// A load takes effect at the end of the frame: all but the kept objects go, then the scene's
    /// objects are created.
    /// </summary>
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.sceneToLoad = sceneBuildIndex;

        public static void LoadScene(string sceneName) => Host.sceneToLoad = Host.IndexOf(sceneName);

        public static Scene GetActiveScene() => Host.activeScene;
    }
}
