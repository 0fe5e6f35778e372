/*
 * The example: plays the engine's part for the scripts in src/. It builds each scene's objects in
 * code, as the scene files would, starts at scene 0 and turns the commands read from standard
 * input into frames, touches and tilts (README.md lists them).
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

public static class Game
{
    /// <summary>
    /// Add gives each field of these types a blank named instance. Drawing, playing and tests then
    /// refer to the art by its field name, e.g. "level1".
    /// </summary>
    static readonly Type[] Art = { typeof(Texture), typeof(Texture2D), typeof(AudioClip), typeof(Material) };

    public static void Main(string[] args)
    {
        // Two arguments set the screen size in pixels, e.g. "1920 1080". Any other count keeps the
        // size already set.
        if (args.Length == 2)
        {
            Screen.width = int.Parse(args[0]);
            Screen.height = int.Parse(args[1]);
        }
        Start();
        // Each input line is one command. Reading stops at the end of input or once
        // Application.Quit sets Engine.quit.
        for (string line; !Engine.quit && (line = Console.ReadLine()) != null;)
            Do(line);
    }

    public static void Start()
    {
        // The order gives each scene its build index: Start(0) opens the cookie scene, and
        // LoadLevel finds the other scenes by these names.
        Engine.Scenes = new (string, Action)[]
        {
            ("Cookie consent", CookieScene), ("Player", PlayerScene), ("Main scene", MainScene), ("Valley of wandering", ValleyScene)
        };
        Engine.Start(0);
    }

    public static void Do(string line)
    {
        // RemoveEmptyEntries lets extra spaces through. A blank line has no first word, and it
        // falls through the switch like any unknown command.
        var a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (a.FirstOrDefault())
        {
            case "wait":
                Frames(int.Parse(a[1]));
                break;
            case "touch":
                // Commands give y from the top of the screen, but touches count from the bottom,
                // so y is flipped: on a 720-high screen "touch 640 580" lands at touch y 140.
                var position = new Vector2(float.Parse(a[1]), Screen.height - float.Parse(a[2]));
                // An optional fourth number holds the touch for that many frames. The first frame
                // is Began and the rest Stationary, so a GUI button clicks only once while
                // steering and look-back see every frame.
                for (int i = 0; i < (a.Length > 3 ? int.Parse(a[3]) : 1); i++)
                {
                    Input.touches = new[] { new Touch { position = position, phase = i == 0 ? TouchPhase.Began : TouchPhase.Stationary } };
                    Frames(1);
                }
                // The finger is lifted afterwards, so a later wait runs with no touch.
                Input.touches = new Touch[0];
                break;
            case "tilt":
                // Only sideways tilt is set, and it stays until the next tilt command.
                Input.acceleration = new Vector3(float.Parse(a[1]), 0, 0);
                break;
            case "press":
                // Calls a public parameterless method by name on every active behaviour that has
                // it, outside any frame, e.g. "press AcceptCookies".
                foreach (var b in Engine.Behaviours())
                    b.GetType().GetMethod(a[1])?.Invoke(b, null);
                break;
            case "screen":
                // Prints what the last frame drew.
                foreach (var d in GUI.drawn)
                    Console.WriteLine($"{d.kind} \"{d.text}\" {d.style} {d.rect} {d.color}");
                break;
            case "objects":
                foreach (var o in Engine.objects.Where(o => o.activeInHierarchy))
                    Console.WriteLine($"{o.name} [{o.tag}] at {o.transform.position}, angles {o.transform.eulerAngles}");
                break;
        }
    }

    static void Frames(int count)
    {
        // Stops early once a frame has quit.
        for (int i = 0; i < count && !Engine.quit; i++)
            Engine.Frame();
    }

    static GameObject Make(string name, Transform parent = null, Vector3 localPosition = default, string tag = "Untagged")
    {
        var go = new GameObject(name) { tag = tag };
        // The parent is set before localPosition, so the given position is relative to the parent.
        // For a root object it is the world position.
        go.transform.parent = parent;
        go.transform.localPosition = localPosition;
        return go;
    }

    // Adds a behaviour with a blank placeholder, named after its field, for each piece of art.
    static T Add<T>(GameObject go) where T : MonoBehaviour, new()
    {
        var behaviour = go.AddComponent<T>();
        // Other public fields are left for the scene builders below to set.
        foreach (var field in typeof(T).GetFields())
        {
            if (field.FieldType == typeof(GUIStyle))
                field.SetValue(behaviour, new GUIStyle { name = field.Name });
            else if (Art.Contains(field.FieldType))
            {
                var art = (UnityEngine.Object)Activator.CreateInstance(field.FieldType);
                art.name = field.Name;
                field.SetValue(behaviour, art);
            }
        }
        return behaviour;
    }

    static void CookieScene()
    {
        var consent = Add<CookieConsent>(Make("Cookie consent"));
        // Both panels are children of the consent object and start hidden.
        consent.cookieLaw = Make("cookieLaw", consent.transform);
        consent.seeDetails = Make("seeDetails", consent.transform);
        consent.cookieLaw.SetActive(false);
        consent.seeDetails.SetActive(false);
    }

    static void PlayerScene()
    {
        // The scene's references are wired here in code. Cart, head and camera are children of the
        // player, and the horse model and its sound are children of Horse.
        var player = Make("Player", tag: "Player");
        player.AddComponent<AudioSource>();
        player.AddComponent<Rigidbody>();
        player.AddComponent<BoxCollider>().enabled = false;
        var info = Add<PlayerInfo>(player);
        var menus = Add<Menus>(player);
        var controller = Add<PlayerController>(player);
        info.Menus = controller.Menus = menus;
        menus.playerInfo = controller.playerInfo = info;
        info.controller = controller;
        info.mainCamera = controller.mainCamera = Make("Main Camera", player.transform).transform;
        var horse = info.Horse = Make("Horse", player.transform).transform;
        info.HorseM = Make("HorseM", horse).AddComponent<Renderer>().transform;
        info.HorseS = Make("HorseS", horse).AddComponent<AudioSource>().transform;
        var cart = Make("Cart", horse);
        cart.AddComponent<Animation>();
        // Cart, CartS and controller.Cart are one transform. It carries the Animation that
        // PlayerController plays Gallop and Idle03 on, as well as the cart's sound.
        info.Cart = info.CartS = controller.Cart = cart.AddComponent<AudioSource>().transform;
        controller.head = Make("head", horse).transform;
    }

    static void MainScene() => Add<SlowTurn>(Make("Backdrop"));

    // A point of the track, a circle of radius 50 round the Path, degrees past the start line.
    static Vector3 Track(double degrees) =>
        new Vector3(-50 * (float)Math.Sin(degrees * Math.PI / 180), 0, 50 * (float)Math.Cos(degrees * Math.PI / 180));

    static void ValleyScene()
    {
        // The Path sits at (60, 1, 42). Its children take Track as local positions, so checkpoint
        // 8, at 360 degrees, lies at local (0, 0, 50), which is world (60, 1, 92). Checkpoint 2,
        // at 90 degrees, lies at world (10, 1, 42).
        var path = Make("Path", null, new Vector3(60, 1, 42), "Path").transform;
        for (int i = 1; i <= 8; i++)
            Make("Checkpoint " + i, path, Track(45 * i));
        Make("Cinematic", tag: "Cinematic");
        // The two rivals start at z 88 and 96, either side of the line point at z 92.
        foreach (float z in new[] { 88f, 96f })
        {
            var rival = Make("Rival", null, new Vector3(60, 1, z), "enemy");
            rival.AddComponent<NavMeshAgent>().speed = 13;
            var ai = Add<AI>(rival);
            ai.Path = path;
            ai.Cart = Make("Cart", rival.transform).transform;
            ai.Cart.gameObject.AddComponent<Animation>();
        }
        for (int i = 1; i <= 3; i++)
        {
            // The horses are placed in world space, 10, 20 and 30 degrees past the line. Horse 1
            // is at about (51.3, 1, 91.2).
            var horse = Make("Horse " + i, null, path.position + Track(10 * i), "Horse");
            horse.AddComponent<AudioSource>();
            horse.AddComponent<NavMeshAgent>();
            Add<Horse>(horse).Path = path;
        }
        // The pickup is ten units from the line point along -x, the heading of a cart at yaw 270.
        Add<Pickup>(Make("Pickup", null, new Vector3(50, 1, 92)));
    }
}
