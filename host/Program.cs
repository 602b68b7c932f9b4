using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

// Does Unity's part: loads "PreLoad" and every scene the game opens afterwards (Scenes: their objects, as the scene
// files would hold them), runs the frame loop and prints each scene change and the game's log. Once the game reaches its
// first screen it takes a player's input from standard input, one command a line, until "quit" or the end of input,
// where the device closes the game; it ends too once the game itself quits.
public static class Program
{
    public static int Main(string[] args)
    {
        // The first argument, when given, names the data folder; otherwise the engine's current
        // DataPath is kept. Either way it is made absolute before Reset.
        Engine.Reset(Path.GetFullPath(args.Length > 0 ? args[0] : Engine.DataPath));
        // This is hooked before PreLoad loads, so the game's log is printed from its first frame.
        Engine.Logged += Console.WriteLine;
        Console.WriteLine("Data folder: " + Engine.DataPath);
        Console.WriteLine("Scene: " + Engine.ActiveScene);
        LoadPreLoad();
        // The wait is at most 60 * 120 = 7200 frames, which is 120 s at 60 frames a second, for
        // the game to leave both PreLoad and Loading.
        bool reached = Engine.RunUntil(() => Engine.ActiveScene != "PreLoad" && Engine.ActiveScene != "Loading", 60 * 120);
        // Half a second more (30 frames) runs whether or not the first screen was reached, before
        // its labels are listed.
        Engine.Run(30);
        Console.WriteLine(reached ? "First screen: " + Engine.ActiveScene : "Still in " + Engine.ActiveScene + " after 120 s");
        Labels();
        string line;
        // The game's own quit ends the loop before the next line is read. A null line means end of
        // input.
        while (!Application.quitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            // Words are split on single spaces, so two spaces in a row give an empty word. Only
            // argument, format and index errors from a short or bad command are printed; any other
            // exception ends the program.
            try { Command(line.Trim().Split(' ')); }
            catch (Exception ex) when (ex is ArgumentException || ex is FormatException || ex is IndexOutOfRangeException)
            { Console.WriteLine("! " + ex.Message); }
        }
        // The game is closed here only when it has not quit itself, so Quit never runs twice.
        if (!Application.quitRequested) Engine.Quit();                 // the device closes the game
        // The exit code is 1 whenever the first screen was not reached in time, whatever the
        // commands did.
        return reached ? 0 : 1;
    }

    /// <summary>The first scene, and every scene the game opens from now on, gets its objects as Unity loads it.</summary>
    public static void LoadPreLoad()
    {
        // Removing the handler first keeps it from being attached twice if LoadPreLoad runs again.
        Engine.SceneLoaded -= Scenes.Load;
        Engine.SceneLoaded += Scenes.Load;
        Scenes.PreLoad();
    }

    static void Command(string[] w)
    {
        switch (w[0])
        {
            // Only tap joins the rest of the line into one name, so only its names may hold
            // spaces.
            case "tap": Tap(Named(string.Join(" ", w.Skip(1)))); Engine.Frame(); break;
            // With no fourth word, the argument is null, which selects a method without
            // parameters.
            case "call": Call(Named(w[1]), w[2], w.Length > 3 ? string.Join(" ", w.Skip(3)) : null); Engine.Frame(); break;
            // Drag and wait run their own frames, so no extra frame follows them.
            case "drag": Drag(Point(w[1], w[2]), Point(w[3], w[4])); break;
            case "hit": Hit(Named(w[1]), Named(w[2]), w.Length > 3 ? w[3] : "enter"); Engine.Frame(); break;
            case "key": Input.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); Engine.Frame(); break;
            case "pause": Engine.Pause(true); Engine.Frame(); break;
            case "resume": Engine.Pause(false); Engine.Frame(); break;
            // "off" sets the variable to "1"; any other word removes it.
            case "network": Environment.SetEnvironmentVariable("STELLARFOX_OFFLINE", w[1] == "off" ? "1" : null); Engine.Frame(); break;
            case "scroll": Scroll(Named(w[1]).transform, float.Parse(w[2], CultureInfo.InvariantCulture)); Engine.Frame(); break;
            case "type": Named(w[1]).GetComponent<UIInput>().value = string.Join(" ", w.Skip(2)); Engine.Frame(); break;
            case "wait": Wait(float.Parse(w[1], CultureInfo.InvariantCulture)); break;
            case "show": Show(); break;
            default: throw new ArgumentException("commands: tap NAME[:n], call OBJECT METHOD [ARG], drag X1 Y1 X2 Y2, hit OBJECT OTHER [enter|stay|exit], " +
                "scroll LIST DX, type NAME TEXT, key KEY, pause, resume, network off|on, wait SECONDS, show, quit");
        }
    }

    /// <summary>Time passes as on the device: frames at 60 a second, with the device's clock (stamina, rewards) moving too.</summary>
    static void Wait(float seconds)
    {
        // Each frame is due at start + frame/60 s rather than after the previous frame, so slow
        // frames do not add up. When behind, frames run back to back. For example, "wait 1.5" runs
        // 90 frames.
        var start = DateTime.Now;
        for (int frame = 1; frame <= (int)Math.Round(seconds * 60); frame++)
        {
            Engine.Frame();
            var due = start.AddSeconds(frame / 60.0) - DateTime.Now;
            if (due > TimeSpan.Zero) System.Threading.Thread.Sleep(due);
        }
    }

    static Vector3 Point(string x, string y) => new Vector3(float.Parse(x, CultureInfo.InvariantCulture), float.Parse(y, CultureInfo.InvariantCulture));

    /// <summary>The active object of that name (or path "Parent/Child"); where several have it, the newest, or the n-th
    /// of them as "NAME:n".</summary>
    static GameObject Named(string name)
    {
        // "NAME:n" picks the n-th match when n is positive. A colon in front, a non-number, or n ≤
        // 0 leaves the colon and suffix part of the name.
        int n = name.LastIndexOf(':') is int i && i > 0 && int.TryParse(name.Substring(i + 1), out int k) ? k : 0;
        if (n > 0) name = name.Substring(0, name.LastIndexOf(':'));
        var parts = name.Split('/');
        // Only the last part must equal an object's name; the whole of name is matched against the
        // end of the object's full hierarchy path.
        var found = Engine.All.Where(go => go.activeInHierarchy && go.name == parts[parts.Length - 1] && FullName(go).EndsWith(name)).ToList();
        if (found.Count == 0 || n > found.Count) throw new ArgumentException("no active object named " + name + (n > 0 ? ":" + n : ""));
        return n > 0 ? found[n - 1] : found.Last();
    }

    static string FullName(GameObject go) => go.transform.parent == null ? go.name : FullName(go.transform.parent.gameObject) + "/" + go.name;

    /// <summary>
    /// A method of any access on any script counts, whatever its parameters.
    /// </summary>
    static bool Handles(GameObject go, string method) => go.GetComponents<MonoBehaviour>().Any(c => Handles(c, method));

    static bool Handles(MonoBehaviour script, string method) =>
        script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) != null;

    /// <summary>NGUI sends a tapped widget OnClick; a tapped object of the world gets the mouse's messages.</summary>
    static void Tap(GameObject go)
    {
        // A UIButton counts only when its onClick list has entries; other scripts count when they
        // declare OnClick. SendMessage then reaches every script on the object.
        if (go.GetComponents<MonoBehaviour>().Any(c => c is UIButton b ? b.onClick.Count > 0 : Handles(c, "OnClick")))
        { go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); return; }
        // Only the first uGUI Button is invoked, and nothing else happens on that tap.
        foreach (var button in go.GetComponents<UnityEngine.UI.Button>()) { button.onClick.Invoke(); return; }   // uGUI's click
        if (!Handles(go, "OnMouseDown") && !Handles(go, "OnMouseUp"))
        {
            Console.WriteLine("! nothing takes a tap on " + go.name + ": its scene wires it to a method, which call OBJECT METHOD reaches");
            return;
        }
        // The mouse is placed at the object's screen point before the messages, so handlers that
        // read the mouse position see it there.
        Input.MoveMouse(Camera.main.WorldToScreenPoint(go.transform.position));
        go.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>What a button wired in a scene file calls: the method on the object's scripts, with its argument.</summary>
    static void Call(GameObject go, string method, string arg)
    {
        // Every script with a matching method is invoked, not just the first one.
        bool called = false;
        foreach (var script in go.GetComponents<MonoBehaviour>())
        {
            // The method must take no parameters when there is no argument, and exactly one
            // otherwise.
            var m = script.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
            if (m == null) continue;
            called = true;
            try
            {
                var r = m.Invoke(script, arg == null ? null : new[] { Argument(m.GetParameters()[0].ParameterType, arg) });
                // A coroutine method only returns its iterator, so it is started here to run at
                // all.
                if (r is IEnumerator routine) script.StartCoroutine(routine);
            }
            catch (TargetInvocationException ex)
            {
                // An exception thrown by the invoked method is recorded and printed. Errors
                // converting the argument are not wrapped, so they propagate to Main's filter.
                Engine.Exceptions.Add(ex.InnerException);
                Console.WriteLine("Exception in " + script.GetType().Name + "." + method + ": " + ex.InnerException);
            }
        }
        if (!called) throw new ArgumentException("no script on " + go.name + " has " + method);
    }

    /// <summary>
    /// GameObject and Component parameters are looked up like tap names; a missing component gives
    /// null. Numbers use the invariant culture, so "1.5" parses and "1,5" does not.
    /// </summary>
    static object Argument(Type type, string arg)
    {
        if (type == typeof(string)) return arg;
        if (type == typeof(GameObject)) return Named(arg);
        if (typeof(Component).IsAssignableFrom(type)) return Named(arg).GetComponent(type);
        if (type.IsEnum) return Enum.Parse(type, arg);
        return Convert.ChangeType(arg, type, CultureInfo.InvariantCulture);
    }

    /// <summary>One finger from screen point a to b: pressed, moved over a few frames, released.</summary>
    static void Drag(Vector3 a, Vector3 b)
    {
        Input.PressMouse(a);
        Engine.Frame();
        // The drag uses one step per 40 units, at least 3. For example, 200 units apart gives 5
        // moves and 7 frames in all.
        int steps = Math.Max(3, (int)(Vector3.Distance(a, b) / 40));
        for (int i = 1; i <= steps; i++) { Input.MoveMouse(Vector3.Lerp(a, b, (float)i / steps)); Engine.Frame(); }
        Input.ReleaseMouse(b);
        Engine.Frame();
    }

    /// <summary>The engine's report of a contact (its start, a frame of it, or its end): to each object, the other's
    /// collider, as a trigger if either is one.</summary>
    static void Hit(GameObject a, GameObject b, string kind)
    {
        string phase = kind == "enter" ? "Enter" : kind == "stay" ? "Stay" : kind == "exit" ? "Exit" : throw new ArgumentException("hit OBJECT OTHER [enter|stay|exit]");
        Collider2D ca = a.GetComponent<Collider2D>(), cb = b.GetComponent<Collider2D>();
        if (ca == null || cb == null) throw new ArgumentException((ca == null ? a : b).name + " has no 2D collider");
        // A trigger on either side makes the contact a trigger contact for both objects.
        if (ca.isTrigger || cb.isTrigger)
        {
            a.SendMessage("OnTrigger" + phase + "2D", cb, SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnTrigger" + phase + "2D", ca, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            a.SendMessage("OnCollision" + phase + "2D", new Collision2D(cb), SendMessageOptions.DontRequireReceiver);
            b.SendMessage("OnCollision" + phase + "2D", new Collision2D(ca), SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>A finger drags an NGUI scroll view's list DX across and lets go: the list and its panel's clipping move
    /// with it, then the list centres its child nearest the panel's centre (UICenterOnChild). The card that leaves the
    /// centre and the one that comes to it leave and meet the trigger standing there.</summary>
    public static void Scroll(Transform list, float dx)
    {
        var panel = list.GetComponent<UIPanel>();
        // Only children active themselves count. On equal distance, the first in child order wins.
        Transform Nearest(float x) => list.Cast<Transform>().Where(c => c.gameObject.activeSelf)
            .OrderBy(c => Math.Abs(c.localPosition.x - x)).FirstOrDefault();
        var before = Nearest(panel.clipOffset.x);
        // For example, with clipOffset.x = 0 and dx = 300, the child nearest x = -300 is chosen.
        var after = Nearest(panel.clipOffset.x - dx);                   // nearest the centre where the finger let go
        if (after == null) return;
        // After the move, clipOffset.x equals the chosen child's x. With clipOffset.x 0 and the
        // child at -320, the list shifts by +320 and the offset becomes -320.
        float move = panel.clipOffset.x - after.localPosition.x;        // the drag and the centring, in one
        list.localPosition += new Vector3(move, 0, 0);
        panel.clipOffset -= new Vector2(move, 0);
        var centre = Engine.All.FirstOrDefault(go => go.activeInHierarchy && go.name == Scenes.CentreTrigger);
        // The list still moves when there is no active centre trigger or the centred card is
        // unchanged; only the contact messages are skipped.
        if (centre == null || before == after) return;
        if (before != null) Hit(before.gameObject, centre, "exit");
        Hit(after.gameObject, centre, "enter");
    }

    static void Labels()
    {
        foreach (var label in UnityEngine.Object.FindObjectsOfType<UILabel>())
            if (!string.IsNullOrEmpty(label.text)) Console.WriteLine("Shown: " + label.name + ": " + label.text);
    }

    static void Show()
    {
        Console.WriteLine("Scene: " + Engine.ActiveScene);
        foreach (var camera in Engine.All.Where(go => go.tag == "MainCamera").SelectMany(go => go.GetComponents<Camera>()))
            Console.WriteLine("Camera: at " + camera.transform.position + ", size " + camera.orthographicSize + ", screen " + Screen.width + "x" + Screen.height);
        // GameEngine.loadedObjects may be null, for example outside the game scene.
        var popups = Global.loadedObjects.Concat(GameEngine.loadedObjects ?? new System.Collections.Generic.List<GameObject>());
        Console.WriteLine("Popups: " + string.Join(", ", popups.Where(p => p != null && p.activeInHierarchy).Select(p => p.name)));
        Labels();
        // Only audible sources are listed: playing, enabled, with a clip and a volume above zero.
        Console.WriteLine("Playing: " + string.Join(", ", UnityEngine.Object.FindObjectsOfType<AudioSource>()
            .Where(a => a.isPlaying && a.enabled && a.clip != null && a.volume > 0).Select(a => a.name + ": " + a.clip.name)));
        var live = Engine.All.Where(go => go.activeInHierarchy).ToList();
        // Repeated names are shown once with their count, as "Card (3)".
        string Names(Func<GameObject, bool> which) => string.Join(", ", live.Where(which).GroupBy(go => go.name)
            .Select(g => g.Count() > 1 ? g.Key + " (" + g.Count() + ")" : g.Key));
        Console.WriteLine("Tap: " + Names(go => go.GetComponents<UIButton>().Length > 0 || Handles(go, "OnClick") || go.GetComponents<UnityEngine.UI.Button>().Length > 0));
        Console.WriteLine("Hit: " + Names(go => go.GetComponents<Collider2D>().Length > 0));
        // An object counts when it carries a script from the game's own assembly (the one holding
        // Global).
        Console.WriteLine("Call: " + Names(go => go.GetComponents<MonoBehaviour>().Any(c => c.GetType().Assembly == typeof(Global).Assembly)));
    }
}
