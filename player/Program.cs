// The start. The engine would load the main scene and run the game; this program plays the
// engine host's part and no more: it registers the levels and prefabs the start builds from the
// game's components, plays the device (its storage, region and sharing), and runs the frame loop
// in real time with typed commands, from the console or from a file:
//   click NAME[#N] | type NAME [TEXT] | slide NAME VALUE | hold left|right|boost SECONDS | back
//   | pause | resume (no frames run in between) | wait SECONDS | screen | quit
// Options: --server HOST:PORT, --data FOLDER, --commands FILE; the rest comes from settings.json.
// --edit TRACK[,TRACK...] runs the track authoring tools in edit mode instead (Authoring.cs).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class Settings
{
    public string ServerAddress { get; set; }
    public int ServerPort { get; set; }
    public string FacebookUserId { get; set; }
    public Dictionary<string, string> FacebookFriends { get; set; } = new Dictionary<string, string>();

    /// <summary>The settings.json beside the program.</summary>
    public static Settings Load()
    {
        return JsonSerializer.Deserialize<Settings>(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "settings.json")));
    }
}

public static class Program
{
    const float FrameSeconds = 1f / 30f;

    static UIController.State s_state = UIController.State.Empty;
    static readonly Stopwatch s_clock = Stopwatch.StartNew();
    static double s_frameTime;
    // The device has left the app: the engine runs no frames until it returns.
    static bool s_away;

    public static int Main(string[] args)
    {
        Settings settings = Settings.Load();
        string commandFile = null;
        string[] editTracks = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            switch (args[i])
            {
                case "--server":
                    string[] hostPort = args[i + 1].Split(':');
                    settings.ServerAddress = hostPort[0];
                    settings.ServerPort = int.Parse(hostPort[1]);
                    break;
                case "--data": Application.persistentDataPath = Path.GetFullPath(args[i + 1]); break;
                case "--commands": commandFile = args[i + 1]; break;
                case "--edit": editTracks = args[i + 1].Split(','); break;
                default: Console.Error.WriteLine("Unknown option " + args[i]); return 2;
            }
        }
        if (editTracks != null)
            return Authoring.Run(editTracks);
        Start(settings);
        IEnumerable<string> commands = commandFile != null ? File.ReadLines(commandFile) : ConsoleLines();
        foreach (string line in commands)
        {
            if (PlayerLoop.quitRequested)
                break;
            if (line.Trim().Length > 0 && !line.TrimStart().StartsWith("#"))
                Run(line.Trim());
        }
        if (!PlayerLoop.quitRequested)
            Application.Quit();
        Console.WriteLine("Bye.");
        // The engine ends its process on quit, the threads the game started with it.
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Sets the game up on this machine and loads its main level.</summary>
    public static void Start(Settings settings)
    {
        CloudStorage.ServerAddress = settings.ServerAddress;
        CloudStorage.ServerPort = settings.ServerPort;
        FB.LocalUserId = settings.FacebookUserId;
        FB.LocalFriends = settings.FacebookFriends ?? new Dictionary<string, string>();
        RegisterDevice();
        UIController.Instance.StateChanged += state => s_state = state;
        MainScene.Register();
        Worlds.Register();
        Application.LoadLevelAsync(MainScene.Name);
        Frame();
    }

    /// <summary>The device's Java classes the game calls.</summary>
    static void RegisterDevice()
    {
        AndroidJavaObject.Register("com.pritetra.utilities.StorageLocator", "getInternal", a => Application.persistentDataPath);
        AndroidJavaObject.Register("com.viimagames.utilities.FlagID", "getCurrent", a => RegionInfo.CurrentRegion.TwoLetterISORegionName.ToLowerInvariant());
        AndroidJavaObject.Register("com.viimagames.utilities.ContentSharer", "shareTextMessage", a => Share(a));
        AndroidJavaObject.Register("com.viimagames.utilities.ContentSharer", "shareScreenshot", a => Share(a));
    }

    static object Share(object[] what)
    {
        Console.WriteLine("[Share] " + string.Join(" | ", what));
        return null;
    }

    // Lines typed on the console, read on their own thread so the game runs on while none comes.
    static IEnumerable<string> ConsoleLines()
    {
        BlockingCollection<string> lines = new BlockingCollection<string>();
        new Thread(() => {
            string line;
            while ((line = Console.ReadLine()) != null)
                lines.Add(line);
            lines.CompleteAdding();
        }) { IsBackground = true }.Start();
        while (!lines.IsCompleted && !PlayerLoop.quitRequested)
        {
            string line;
            if (lines.TryTake(out line, 0))
                yield return line;
            else
                Frame();
        }
    }

    /// <summary>One frame, at the pace of real time; while the app is away, only the time passes.</summary>
    static void Frame()
    {
        if (s_away)
            PlayerLoop.Away(FrameSeconds);
        else
            PlayerLoop.Step(FrameSeconds);
        s_frameTime += FrameSeconds;
        double ahead = s_frameTime - s_clock.Elapsed.TotalSeconds;
        if (ahead > 0)
            Thread.Sleep(TimeSpan.FromSeconds(ahead));
        else if (ahead < -1)
            s_frameTime = s_clock.Elapsed.TotalSeconds;
    }

    static void Wait(float seconds)
    {
        for (float t = 0; t < seconds && !PlayerLoop.quitRequested; t += FrameSeconds)
            Frame();
    }

    public static UIController.State State { get { return s_state; } }

    /// <summary>Runs one command, then a frame so that its effects show.</summary>
    public static void Run(string line)
    {
        string[] words = line.Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "click":
                string name = line.Substring(5).Trim();
                GameObject target = Shown(name);
                if (target == null)
                    Console.WriteLine("No " + name + " on the screen.");
                else
                    UICamera.Click(target);
                break;
            case "type":
                UIInput input = Shown<UIInput>(words[1]);
                if (input == null)
                    Console.WriteLine("No input " + words[1] + " on the screen.");
                else
                    input.Type(words.Length > 2 ? words[2] : "");
                break;
            case "slide":
                UISlider slider = Shown<UISlider>(words[1]);
                if (slider == null || words.Length < 3)
                    Console.WriteLine("No slider " + words[1] + " on the screen.");
                else
                    slider.Set(float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "pause":
            case "resume":
                s_away = words[0] == "pause";
                PlayerLoop.SendApplicationPause(s_away);
                break;
            case "hold":
                Hold(words[1], float.Parse(words[2], CultureInfo.InvariantCulture));
                break;
            case "back":
                Input.SetKey(KeyCode.Escape, true);
                Frame();
                Input.SetKey(KeyCode.Escape, false);
                break;
            case "wait":
                Wait(float.Parse(words[1], CultureInfo.InvariantCulture));
                break;
            case "screen":
                Console.Write(Screen());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("Commands: click NAME[#N], type NAME [TEXT], slide NAME VALUE, hold left|right|boost SECONDS, back, pause, resume, wait SECONDS, screen, quit");
                break;
        }
        Frame();
    }

    /// <summary>A finger on the driving control for the seconds, where the UI camera shows it.</summary>
    static void Hold(string control, float seconds)
    {
        ControlScheme scheme = UnityEngine.Object.FindObjectOfType<ControlScheme>();
        GameObject area = scheme == null ? null : control == "left" ? scheme.Left : control == "right" ? scheme.Right : control == "boost" ? scheme.BoostLeft : null;
        if (area == null)
        {
            Console.WriteLine("No " + control + " control on the screen.");
            return;
        }
        Vector3 at = scheme.UICamera.WorldToScreenPoint(area.transform.position);
        for (float t = 0; t < seconds && !PlayerLoop.quitRequested; t += FrameSeconds)
        {
            Input.SetTouches(new Touch(0, new Vector2(at.x, at.y)));
            Frame();
        }
        Input.SetTouches();
    }

    /// <summary>The current UI state, then the visible buttons and labels with their text.</summary>
    public static string Screen()
    {
        System.Text.StringBuilder text = new System.Text.StringBuilder("Screen: " + s_state + "\n");
        GameObject root = GameObject.Find("UI Root");
        if (root != null)
        {
            Dictionary<string, int> seen = new Dictionary<string, int>();
            foreach (Transform t in OnScreen(root.transform))
                Describe(t, Numbered(t, seen), text);
        }
        // The ghosts near the car are drawn see-through.
        foreach (GhostCarAppearance ghost in UnityEngine.Object.FindObjectsOfType<GhostCarAppearance>())
            if (ghost.IsGhostMode)
                text.Append("  ghost car " + ghost.name + ": near, see-through\n");
        return text.ToString();
    }

    /// <summary>
    /// What `click` and `type` name: a path from a root, a name, or NAME#N, the Nth object of that
    /// name on the screen in the order `screen` lists them.
    /// </summary>
    public static GameObject Shown(string name)
    {
        int hash = name.LastIndexOf('#');
        int n;
        if (hash < 0 || !int.TryParse(name.Substring(hash + 1), out n))
            return GameObject.Find(name);
        string plain = name.Substring(0, hash);
        GameObject root = GameObject.Find("UI Root");
        Transform shown = root == null ? null : OnScreen(root.transform).Where(t => t.name == plain).ElementAtOrDefault(n - 1);
        return shown == null ? null : shown.gameObject;
    }

    static T Shown<T>(string name) where T : Component
    {
        GameObject go = Shown(name);
        return go == null ? null : go.GetComponent<T>();
    }

    // The objects on the screen in the order `screen` lists them: the active ones, a button's insides left out.
    static IEnumerable<Transform> OnScreen(Transform t)
    {
        if (!t.gameObject.activeInHierarchy)
            yield break;
        yield return t;
        if (t.GetComponent<PRButton>() == null)
            foreach (Transform child in t)
                foreach (Transform shown in OnScreen(child))
                    yield return shown;
    }

    // Objects of a name already listed are numbered from the second on: NAME#2, NAME#3...
    static string Numbered(Transform t, Dictionary<string, int> seen)
    {
        int n;
        seen[t.name] = n = seen.TryGetValue(t.name, out n) ? n + 1 : 1;
        return n == 1 ? t.name : t.name + "#" + n;
    }

    static void Describe(Transform t, string name, System.Text.StringBuilder text)
    {
        PRButton button = t.GetComponent<PRButton>();
        UILabel label = t.GetComponent<UILabel>();
        UIInput input = t.GetComponent<UIInput>();
        if (input != null)
            text.Append("  input " + name + ": " + input.value + "\n");
        if (button != null)
        {
            UILabel caption = button.CurrentStyle == PRButton.Style.Label ? button.LabelButtonAnimator.Label : null;
            text.Append("  button " + name + (caption != null && caption.text.Length > 0 ? ": " + caption.text : "") + "\n");
        }
        else if (label != null && !string.IsNullOrEmpty(label.text))
            text.Append("  label " + name + ": " + label.text.Replace("\n", " / ") + "\n");
        else if (t.GetComponent<Collider>() != null && t.GetComponent<ControlScheme>() == null && t.parent.GetComponent<ControlScheme>() == null)
            text.Append("  touch area " + name + "\n");
        else if (t.GetComponent<UISlider>() != null)
            text.Append("  slider " + name + ": " + t.GetComponent<UISlider>().value + "\n");
    }
}
