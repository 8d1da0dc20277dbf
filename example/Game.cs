using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the host's part, which Unity does from the game's scenes: builds the home scene and the
/// level scenes in code on the stand-in engine, runs the frames, and turns typed commands into
/// the player's taps and drags.
/// </summary>
public static class Game
{
    const float FrameSeconds = 0.05f;

    /// <summary>Each level scene with the levels whose layouts it holds, its own level first.</summary>
    static readonly (string scene, int[] levels)[] LevelScenes =
    {
        ("Level1", new[] { 1, 11 }), ("Level3", new[] { 3, 2, 12, 13 }), ("Level4", new[] { 4, 8, 19, 20 }),
        ("Level5", new[] { 5, 15 }), ("Level6", new[] { 6, 16 }), ("Level7", new[] { 7 }),
        ("Level9", new[] { 9, 18 }), ("Level10", new[] { 10, 17 }), ("Level14", new[] { 14 }),
    };

    /// <summary>
    /// The bottles of each level's layout, by level minus one: the counts of setButtlesBottles, but
    /// for level 15, whose 4 are added to level 5's.
    /// </summary>
    static readonly int[] Bottles = { 4, 7, 5, 7, 4, 8, 8, 10, 8, 6, 14, 6, 15, 6, 4, 14, 10, 12, 14, 13 };

    static readonly Color[] Colours = { new Color(0, 0.6f, 0), new Color(0.5f, 0.3f, 0.1f), new Color(0.2f, 0.4f, 1) };

    public static void Main(string[] args)
    {
        Start(args.Length == 2 ? int.Parse(args[0]) : 1920, args.Length == 2 ? int.Parse(args[1]) : 1080);
        Console.WriteLine(Show());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            Console.WriteLine("> " + line);
            try
            {
                Console.WriteLine(Do(line));
            }
            catch (FormatException)
            {
                Console.WriteLine("unknown command: " + line);
            }
        }
    }

    /// <summary>A new world on a screen of this size, with the home scene loaded and started.</summary>
    public static void Start(int width = 1920, int height = 1080)
    {
        Screen.width = width;
        Screen.height = height;
        Engine.Start(LevelScenes.Select(level => (level.scene, (Action)(() => BuildLevel(level.scene, level.levels))))
            .Prepend(("Home", BuildHome)).ToArray());
        Run(FrameSeconds);
    }

    /// <summary>Carries out one command, runs the frames that follow it and tells what the screen shows.</summary>
    public static string Do(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault() + (words.Length == 1 ? "" : "/" + (words.Length - 1)))
        {
            case "play/1": Tap(GameObject.Find("Level" + words[1] + "Button")); break;
            case "sound": Tap(GameObject.Find("SoundButton")); break;
            case "ok": Tap(Uncovered(GameObject.Find("OKButton"))); break;
            case "fire": Tap(Uncovered(GameObject.Find("FireButton"))); break;
            case "pause": Tap(Uncovered(HomeController.TopGameObject.transform.GetChild(4).gameObject)); break;
            case "leave": Tap(Uncovered(HomeController.TopGameObject.transform.GetChild(6).gameObject)); break;
            case "next": Tap(DialogPart("NextLevelButton").gameObject); break;
            case "home": Tap(DialogPart("HomeButton").gameObject); break;
            case "drag/2": Drag(float.Parse(words[1]), float.Parse(words[2])); break;
            case "wait/1": Run(float.Parse(words[1])); break;
            default: return "unknown command: " + line;
        }
        return Show();
    }

    public static string Show()
    {
        if (Application.loadedLevelName == "Home")
        {
            return "Home screen, sound " + (PlayerPrefs.GetInt("Sound", 1) == 1 ? "on" : "off");
        }
        Transform top = HomeController.TopGameObject.transform;
        Vector3 view = SceneController.Instance.fpsCamera.transform.eulerAngles;
        StringBuilder screen = new StringBuilder($"{Application.loadedLevelName}, level {HomeController.currentLevel}: "
            + $"time {Label(top.GetChild(0))}, bottles {Label(top.GetChild(1))}, shots {Label(top.GetChild(2))}, "
            + $"score {Label(top.GetChild(3))}, view yaw {view.y:0.##} pitch {view.x:0.##}, "
            + $"music {(top.GetComponent<AudioSource>().isPlaying ? "on" : "off")}");
        if (GameObject.Find("OKButton") != null)
        {
            screen.Append($"\nobjective: {Label(GameObject.Find("BottlesText").transform)}, "
                + $"{Label(GameObject.Find("BulletsText").transform)}, {Label(GameObject.Find("TimeText").transform)}");
        }
        if (top.GetChild(6).gameObject.activeInHierarchy)
        {
            screen.Append("\npause panel");
        }
        if (HomeController.dialogGameObject.activeInHierarchy)
        {
            screen.Append("\ndialog " + DialogPart("Lable").GetComponent<Image>().sprite.name + ":");
            foreach (string part in new[] { "Image1/ScoreText", "Image1/TotalScoreText", "Image1/videoMsgText" }
                .Where(part => DialogPart(part).gameObject.activeInHierarchy))
            {
                screen.Append(" " + Label(DialogPart(part)) + ";");
            }
            foreach (string button in new[] { "NextLevelButton", "HomeButton" }.Where(button => DialogPart(button).gameObject.activeInHierarchy))
            {
                screen.Append($" {button} ({DialogPart(button).GetComponent<Image>().sprite.name})");
            }
        }
        if (HomeController.LoadingCanvas.activeInHierarchy)
        {
            screen.Append("\nloading");
        }
        return screen.ToString();
    }

    public static string Label(Transform holder) => (holder.GetComponent<Text>() ?? holder.GetChild(0).GetComponent<Text>()).text;

    /// <summary>While the end dialog shows, its panel takes the taps meant for what lies under it.</summary>
    static GameObject Uncovered(GameObject button) => HomeController.dialogGameObject.activeInHierarchy ? null : button;

    public static Transform DialogPart(string path) => HomeController.dialogGameObject.transform.Find("DialogPanel/Frame/" + path);

    /// <summary>
    /// A tap on a button that shows; then two frames, so that a scene it loads has started, and more
    /// while the loading screen shows.
    /// </summary>
    static void Tap(GameObject button)
    {
        if (button == null || !button.activeInHierarchy)
        {
            Console.WriteLine("(no such button on the screen)");
        }
        else
        {
            button.GetComponent<Button>().onClick.Invoke();
        }
        Run(2 * FrameSeconds);
        for (int frame = 0; frame < 200 && HomeController.LoadingCanvas.activeInHierarchy; frame++)
        {
            Run(FrameSeconds);
        }
    }

    /// <summary>One finger from the screen's centre: it touches down in one frame and has moved in the next.</summary>
    static void Drag(float dx, float dy)
    {
        Vector2 centre = new Vector2(Screen.width / 2f, Screen.height / 2f);
        Input.touches = new[] { new Touch { phase = TouchPhase.Began, position = centre } };
        Run(FrameSeconds);
        Input.touches = new[] { new Touch { phase = TouchPhase.Moved, position = new Vector2(centre.x + dx, centre.y + dy) } };
        Run(FrameSeconds);
        Input.touches = new Touch[0];
    }

    static void Run(float seconds)
    {
        for (float time = 0; time < seconds - FrameSeconds / 2; time += FrameSeconds)
        {
            Engine.Frame(FrameSeconds);
        }
    }

    static GameObject Add(string name, GameObject parent = null, bool active = true)
    {
        GameObject added = new GameObject(name);
        if (parent != null)
        {
            added.transform.SetParent(parent.transform);
        }
        added.SetActive(active);
        return added;
    }

    /// <summary>
    /// The home scene: the shared top bar, end dialog and loading screen that HomeController hands
    /// on, blank sprites named after what they show, the adverts, and the home screen's buttons.
    /// </summary>
    static void BuildHome()
    {
        GameObject top = Add("TopBar", null, false);
        top.AddComponent<AudioSource>().Play();
        foreach (string counter in new[] { "Timer", "Bottles", "Shots", "Score" })
        {
            Add("Text", Add(counter, top)).AddComponent<Text>();
        }
        Add("PauseButton", top).AddComponent<Button>().gameObject.AddComponent<Image>();
        Add("Crosshair", top);
        Add("PausePanel", top, false).AddComponent<Button>();
        GameObject dialog = Add("EndDialog", null, false);
        GameObject frame = Add("Frame", Add("DialogPanel", dialog));
        GameObject image1 = Add("Image1", frame);
        foreach (string text in new[] { "ScoreText", "TotalScoreText", "videoMsgText" })
        {
            Add(text, image1).AddComponent<Text>();
        }
        image1.transform.Find("videoMsgText").GetComponent<Text>().text = "Watch a video for more shots";
        foreach (string button in new[] { "NextLevelButton", "HomeButton" })
        {
            GameObject added = Add(button, frame);
            added.AddComponent<Button>();
            added.AddComponent<Image>();
            added.AddComponent<RectTransform>();
        }
        Add("Lable", frame).AddComponent<Image>();
        GameObject loading = Add("LoadingScreen", null, false);
        Add("Spinner", Add("Frame", Add("Panel", loading))).AddComponent<Image>();
        HomeController home = Add("HomeController").AddComponent<HomeController>();
        home.topBar = top;
        home.endDialog = dialog;
        home.loadingScreen = loading;
        home.sprites = new[] { "replay", "complete", "fail", "lock", "next", "pause", "play", "all levels complete", "home" }
            .Select(shows => new Sprite { name = shows }).ToArray();
        Add("Ads").AddComponent<GoogleMobileAdsScript>();
        for (int level = 1; level <= 20; level++)
        {
            int opens = level;
            Add("Level" + level + "Button").AddComponent<Button>().onClick.AddListener(() => home.levelButtonClick(opens));
        }
        Add("SoundButton").AddComponent<Button>().onClick.AddListener(home.soundButtonClick);
    }

    /// <summary>
    /// A level scene: the canvas with the fire button and the objective panel, the camera, the gun,
    /// the sounds, and every layout's content root with its bottles in a row straight ahead of
    /// that level's start view, the nearest first.
    /// </summary>
    static void BuildLevel(string scene, int[] levels)
    {
        GameObject canvas = Add("Canvas");
        Button fire = Add("FireButton", canvas).AddComponent<Button>();
        Add("Crosshair", canvas);
        GameObject panel = Add("ObjectivePanel", canvas);
        Add("OKButton", panel).AddComponent<Button>();
        foreach (string text in new[] { "BottlesText", "BulletsText", "TimeText" })
        {
            Add(text, panel).AddComponent<Text>();
        }
        Camera camera = Add("Main Camera").AddComponent<Camera>();
        RotateCam1 look = camera.gameObject.AddComponent<RotateCam1>();
        look.minHorizontal = look.minVerticle = -30;
        look.maxHorizontal = look.maxVerticle = 30;
        GameObject gun = Add("Gun", camera.gameObject);
        gun.AddComponent<MuzzleFlash>().flash = Add("Flash", gun, false);
        SceneController controller = Add("SceneController").AddComponent<SceneController>();
        controller.fireButton = fire;
        controller.Gun = gun;
        controller.fpsCamera = camera;
        controller.bottleAudio = Add("BottleAudio").AddComponent<AudioSource>();
        controller.gunAudio = Add("GunAudio").AddComponent<AudioSource>();
        // The root that several of the scene's layouts share.
        if (scene == "Level3" || scene == "Level4")
        {
            Add(scene == "Level3" ? "Content" : "Level8_19Content");
        }
        foreach (int level in levels)
        {
            GameObject content = Add("Level" + level + "Content");
            camera.transform.rotation = RotateCam1.camRotations[level - 1];
            GameObject[] bottles = new GameObject[Bottles[level - 1]];
            for (int i = 0; i < bottles.Length; i++)
            {
                bottles[i] = Add("Bottle", content);
                bottles[i].tag = "bottle";
                bottles[i].transform.localPosition = RotateCam1.camPositions[level - 1] + camera.transform.forward * (20 + 2 * i);
                bottles[i].AddComponent<MeshRenderer>().material.color = Colours[i % Colours.Length];
                bottles[i].AddComponent<MeshCollider>();
                Add("Particles", bottles[i], false).AddComponent<ParticleSystem>();
            }
            typeof(SceneController).GetField(level == levels[0] ? "bottlesObject" : "Level" + level + "Bottles").SetValue(controller, bottles);
        }
    }
}
