// The host's part, played as Unity and the level's scene would: it builds the level in code, feeds
// what the player does, fires the triggers that physics would and the block's animation events, and
// prints what the game shows. It decides no rule of the game.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Loads level 1 through Build and then runs one action's worth of frames, so the level's first
// frames have already passed when the first action arrives.
Level.Start();
Console.WriteLine("start: " + Level.Show());
foreach (var action in args)
{
    // Build makes no objects for level 0, so once a menu action has loaded it the remaining
    // actions are dropped instead of driving the previous level's objects.
    if (Application.loadedLevel == 0)
        break;
    Level.Do(action);
    Console.WriteLine(action + ": " + Level.Show());
}

public static class Level
{
    // A row of tiles along x (up) per line, a column along -z (right) per letter: S start, o tile,
    // F finish, W weak tile, s switch, B its bridge, T teleport, t its target.
    static readonly string[] map = { "WooSsoT", "oooooBo", "ooooooo", "oooFoot" };
    /// <summary>
    /// At the engine's default 1/60 s per frame, 75 frames give each action 1.25 s of game time.
    /// </summary>
    public const int FramesPerAction = 75;

    /// <summary>
    /// Build sets these anew for each level, and tests read them; after level 0 loads they still
    /// hold the previous level's objects.
    /// </summary>
    public static GameObject block;
    public static HUDController hud;
    public static GooglePlayController googlePlay;
    public static Camera firstCamera, secondCamera;
    /// <summary>
    /// Keyed by (row x, letter index c); the tile at that key stands at x and z = -c.
    /// </summary>
    static Dictionary<(int, int), GameObject> tiles;
    /// <summary>
    /// The tiles the block stood on after the last frame, so Run sends OnTriggerEnter only for
    /// tiles that are newly under it.
    /// </summary>
    static HashSet<GameObject> under;
    /// <summary>
    /// Seconds left until Run sends FinishTeleport; a positive value counts down, and zero or below
    /// means nothing is pending.
    /// </summary>
    static float appear;

    public static void Start(int level = 1)
    {
        // Must be set before LoadLevel, which calls it to build the scene it has just cleared.
        Engine.buildLevel = Build;
        Application.levelCount = 37;
        Application.LoadLevel(level);
        Run(FramesPerAction);
    }

    /// <summary>
    /// Takes the first tile with that name and throws if there is none; the letters S, s, B, T, t,
    /// F and W each appear once in the map.
    /// </summary>
    public static GameObject Tile(char letter) => tiles.Values.First(tile => tile.name == letter.ToString());

    static void Build(int level)
    {
        // Reset before the level check, so level 0 leaves both empty.
        tiles = new Dictionary<(int, int), GameObject>();
        under = new HashSet<GameObject>();
        if (level == 0)
        {
            Console.WriteLine("level 0 is the main menu, which holds none of these scripts");
            return;
        }
        // Added first, so its Awake has set GameController.Instance before any later script's
        // Awake runs inside AddComponent.
        new GameObject("GameController").AddComponent<GameController>();
        var music = new GameObject("BackgroundMusic");
        music.AddComponent<AudioSource>();
        // Seven clips named clip 0 to clip 6; BackgroundMusic.Play(n) indexes this array, and the
        // tests look for clip 1, 2 and 6 in the printed output.
        music.AddComponent<BackgroundMusic>().clips = Enumerable.Range(0, 7).Select(n => new AudioClip { name = "clip " + n }).ToArray();

        var camera = new GameObject("Camera");
        camera.transform.position = new Vector3(-3, 8, -3);
        firstCamera = camera.AddComponent<Camera>();
        camera.AddComponent<CameraShake>();
        camera.AddComponent<FPS>();
        secondCamera = new GameObject("Camera 2").AddComponent<Camera>();
        // Starts disabled; the tests expect the teleport to disable the first camera and enable
        // this one.
        secondCamera.enabled = false;

        // Every tile is parented under this root, so GetComponentsInChildren from it reaches all 4
        // × 7 = 28 tiles.
        var root = new GameObject("Platforms").AddComponent<StartPlatforms>().transform;
        // B tiles are parented here, so the bridge object given to the switch carries the bridge
        // tiles.
        var bridge = new GameObject("Bridge").transform;
        bridge.parent = root;
        for (int x = 0; x < map.Length; x++)
            for (int c = 0; c < map[x].Length; c++)
            {
                char letter = map[x][c];
                var tile = new GameObject(letter.ToString()) { tag = letter == 'F' ? "Finish" : letter == 'W' ? "WeakPlatform" : "Platform" };
                tile.transform.parent = letter == 'B' ? bridge : root;
                // Row x becomes x and letter index c becomes z = -c; for example, S (row 0, index
                // 3) sits at (0, 0, -3).
                tile.transform.position = new Vector3(x, 0, -c);
                tile.AddComponent<Animator>();
                // Run sends the trigger messages itself, since there is no physics.
                tile.AddComponent<BoxCollider>().isTrigger = true;
                tiles[(x, c)] = tile;
            }
        Tile('s').AddComponent<PlatformController>().platform = bridge.gameObject;
        var teleport = Tile('T').AddComponent<TeleportController>();
        teleport.toPlatform = Tile('t').transform;
        teleport.newCameraPosition = true;
        teleport.firstCamera = firstCamera;
        teleport.secondCamera = secondCamera;

        block = new GameObject("Block") { tag = "Player" };
        block.transform.position = Tile('S').transform.position;
        // Its useGravity is read at the end of each Run to decide whether the block is sent
        // DestroyPlayer.
        block.AddComponent<Rigidbody>();
        block.AddComponent<BoxCollider>();
        block.AddComponent<Animator>();
        block.AddComponent<CubeController>();
        // A swipe must pass 50 units; Swipe's moves of 100 pass it in one step.
        new GameObject("Swipe").AddComponent<SwipeControll>().dist = 50;

        var hudObject = new GameObject("HUD");
        hudObject.AddComponent<Animator>();
        hud = hudObject.AddComponent<HUDController>();
        hud.time = Label("0");
        hud.steps = Label("0");
        hud.score_text = Label("");
        hud.starImage = new GameObject("Stars").AddComponent<Image>();
        // Sprites named 0 stars to 3 stars, whose names Show prints.
        hud.stars = Enumerable.Range(0, 4).Select(n => new Sprite { name = n + " stars" }).ToArray();
        var next = new GameObject("Next level");
        next.AddComponent<Button>();
        next.AddComponent<Image>();
        hud.nextLVLButton = next.transform;

        googlePlay = new GameObject("Google Play").AddComponent<GooglePlayController>();
        googlePlay.image = new GameObject("Leaderboard image");
        googlePlay.progress = new GameObject("Spinner");
        googlePlay.progress.SetActive(false);
        // A freshly built level sends FinishTeleport after 0.5 s, 30 frames at 1/60 s.
        appear = 0.5f;
    }

    static Text Label(string text)
    {
        var label = new GameObject("Label").AddComponent<Text>();
        label.text = text;
        return label;
    }

    // One thing the player does, then the frames that follow it.
    public static void Do(string action)
    {
        // An unknown action changes nothing, but the frames after it still run.
        switch (action)
        {
            case "up": Swipe(0, 100); break;
            case "down": Swipe(0, -100); break;
            case "left": Swipe(-100, 0); break;
            case "right": Swipe(100, 0); break;
            case "pause": hud.Pause(); break;
            case "restart": hud.Restart(); break;
            case "menu": hud.MainMenu(); break;
            case "next": hud.NextLevel(); break;
            case "leaderboard": googlePlay.ShowLB(); break;
            // Frame clears the key after one frame, so the back key is seen exactly once.
            case "back": Input.keysDown.Add(KeyCode.Escape); break;
        }
        Run(FramesPerAction);
    }

    public static void Swipe(float dx, float dy)
    {
        // The touch begins at (200, 200) and is seen for one frame, which then clears
        // Input.touches.
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = new Vector2(200, 200) } };
        Run(1);
        // The moved touch is left for the next frame, which is the first frame of the caller's
        // Run; a positive dx goes right and a positive dy goes up.
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(200 + dx, 200 + dy) } };
    }

    // Frames, each followed by what physics and the block's animations would do.
    public static void Run(int frames)
    {
        // Stops early if a frame has loaded level 0.
        for (int i = 0; i < frames && Application.loadedLevel > 0; i++)
        {
            Engine.Frame();
            var now = new HashSet<GameObject>(Under());
            // Only tiles that were not under the block last frame; a tile that stays under it is
            // not entered twice.
            foreach (var tile in now.Except(under))
            {
                // Both sides get the other's collider, as physics would report a trigger pair to
                // each object.
                block.SendMessage("OnTriggerEnter", tile.GetComponent<BoxCollider>());
                tile.SendMessage("OnTriggerEnter", block.GetComponent<BoxCollider>());
            }
            under = now;
            var animator = block.GetComponent<Animator>();
            // The Animator stub keeps a set value, so the host clears Out itself and starts the
            // 0.5 s count in place of the animation's event.
            if (animator.GetBool("Out"))
            {
                animator.SetBool("Out", false);
                appear = 0.5f;
            }
            // It fires once, on the frame the count crosses zero, because appear then stays at or
            // below zero; at 1/60 s, 0.5 s takes 30 frames.
            if (appear > 0 && (appear -= Time.deltaTime) <= 0)
                block.SendMessage("FinishTeleport");
        }
        // A block whose Rigidbody still has gravity on after all the frames is sent DestroyPlayer.
        if (Application.loadedLevel > 0 && block.GetComponent<Rigidbody>().useGravity)
            block.SendMessage("DestroyPlayer");
    }

    // The tiles under the block's two halves; the bridge is floor only while it is open.
    public static IEnumerable<GameObject> Under()
    {
        // The block's local up axis in world space; the two probes lie half a unit along it on
        // either side of the centre.
        var up = block.transform.rotation * new Vector3(0, 1, 0);
        foreach (var half in new[] { -0.5f, 0.5f })
        {
            var point = block.transform.position + up * half;
            // The key is the rounded x and the negated rounded z. A block standing at (0, 1, -3)
            // probes (0, 3) twice, so S is yielded twice. A block lying at (1.5, 0.5, -3) with up
            // turned along x probes rows 1 and 2 of index 3.
            if (tiles.TryGetValue((Mathf.RoundToInt(point.x), -Mathf.RoundToInt(point.z)), out var tile)
                && (tile.name != "B" || tile.GetComponent<Animator>().GetBool("isOpen")))
                yield return tile;
        }
    }

    public static string Show()
    {
        if (Application.loadedLevel == 0)
            return "main menu";
        var state = hud.GetComponent<Animator>();
        // Lists the set HUD states among Pause, Win and GameOver; the ?. leaves the star field
        // empty while no sprite is set.
        return "level " + Application.loadedLevel
            + " | under " + (block.activeSelf ? string.Join(" ", Under().Select(tile => tile.name)) : "-")
            + " | steps " + hud.steps.text + " | time " + hud.time.text
            + " | " + string.Join(" ", new[] { "Pause", "Win", "GameOver" }.Where(state.GetBool))
            + " | " + hud.score_text.text + " | " + hud.starImage.sprite?.name;
    }
}
