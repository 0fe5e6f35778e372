// Stand-in for the Unity engine, written for this game's scripts: the frame loop, scene loading,
// coroutines, input, screen and saved settings, as Unity's player would run them. It is not
// Unity's code; what a player would hear or see beyond the GUI is printed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.AI;

namespace UnityEngine
{
    public static class Engine
    {
        // The scenes by build index, each with the code that makes its objects.
        public static (string name, Action build)[] Scenes;
        public static readonly List<GameObject> objects = new List<GameObject>();
        public static bool quit;
        internal static string pending;
        static readonly List<(MonoBehaviour owner, IEnumerator routine, int frame)> routines = new List<(MonoBehaviour, IEnumerator, int)>();
        static int frame;

        public static void Start(int scene)
        {
            objects.Clear();
            routines.Clear();
            frame = 0;
            quit = false;
            Input.touches = new Touch[0];
            Input.acceleration = Vector3.zero;
            Load(scene, false);
        }

        public static void Frame()
        {
            LoadPending();
            foreach (var b in Behaviours().Where(b => !b.started))
            {
                b.started = true;
                Send(b, "Start");
            }
            foreach (var b in Behaviours()) Send(b, "Update");
            foreach (var agent in objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<NavMeshAgent>()).ToList())
                agent.Move();
            foreach (var r in routines.ToList().Where(r => r.frame <= frame))
            {
                routines.Remove(r);
                if (!r.owner.gameObject.destroyed) Run(r.owner, r.routine);
            }
            foreach (var b in Behaviours()) Send(b, "LateUpdate");
            GUI.drawn.Clear();
            GUI.click = Input.touches.Where(t => t.phase == TouchPhase.Began)
                .Select(t => (Vector2?)new Vector2(t.position.x, Screen.height - t.position.y)).FirstOrDefault();
            foreach (var b in Behaviours())
            {
                // Each OnGUI starts with the colour white; the skin's changes stay.
                GUI.color = Color.white;
                Send(b, "OnGUI");
            }
            frame++;
            LoadPending();
        }

        // A load asked for in a frame takes effect at its end, one asked between frames first.
        static void LoadPending()
        {
            if (pending != null) Load(Array.FindIndex(Scenes, s => s.name == pending), true);
        }

        // The active behaviours, in the order their objects were made; checked as the caller goes.
        public static IEnumerable<MonoBehaviour> Behaviours() =>
            objects.ToList().SelectMany(o => o.components.OfType<MonoBehaviour>().ToList())
                .Where(b => !b.gameObject.destroyed && b.gameObject.activeInHierarchy);

        internal static object Send(MonoBehaviour b, string message, params object[] args) =>
            b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DoNotWrapExceptions)?.Invoke(b, args);

        internal static void Run(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine.MoveNext())
                routines.Add((owner, routine, frame + (int)Math.Round(((routine.Current as WaitForSeconds)?.seconds ?? 0) / Time.deltaTime)));
        }

        internal static void Remove(GameObject go)
        {
            foreach (var t in go.transform.Tree().ToList())
            {
                t.gameObject.destroyed = true;
                objects.Remove(t.gameObject);
            }
        }

        static bool Kept(GameObject go) => go.kept || go.transform.parent != null && Kept(go.transform.parent.gameObject);

        static void Load(int index, bool message)
        {
            pending = null;
            foreach (var go in objects.Where(o => !Kept(o)).ToList()) Remove(go);
            Console.WriteLine("Scene loaded: " + Scenes[index].name);
            int first = objects.Count;
            Scenes[index].build();
            foreach (var b in objects.Skip(first).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList()) Send(b, "Awake");
            if (message)
                foreach (var b in Behaviours()) Send(b, "OnLevelWasLoaded", index);
        }
    }

    public static class Application
    {
        public static void LoadLevel(string name) => Engine.pending = name;

        public static void OpenURL(string url) => Console.WriteLine("Opened " + url);

        public static void Quit()
        {
            Console.WriteLine("Quit");
            Engine.quit = true;
        }
    }

    public static class Time
    {
        public const float deltaTime = 0.02f;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720, sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    // Kept as key=value lines in a small text file, read anew at each call.
    public static class PlayerPrefs
    {
        public static string path = "PlayerPrefs.txt";

        public static int GetInt(string key) => Read().TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            var prefs = Read();
            prefs[key] = value;
            File.WriteAllLines(path, prefs.Select(p => p.Key + "=" + p.Value));
        }

        static Dictionary<string, int> Read() => !File.Exists(path) ? new Dictionary<string, int>() :
            File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]));
    }

    // Touch positions count from the bottom-left corner of the screen.
    public static class Input
    {
        public static Touch[] touches = new Touch[0];
        public static Vector3 acceleration;

        public static int touchCount => touches.Length;
    }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public enum TouchPhase { Began, Stationary }
}
