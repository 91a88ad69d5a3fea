// The host: does what Unity and a phone do for the game. It creates the start object, runs the frames
// at 60 a second (as fast as possible) and feeds the game the lines of a script:
//   wait <seconds> | down [x y] | move <x y> | up | tap | press <Screen>.<Method> [arg]
//   pause | resume | state | prefs        (# starts a comment)
// usage: Example [script] [--data folder]   (no script: standard input if redirected, else the default scenario)
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Managers;
using Telretor.Presentations;
using UnityEngine;
using UnityEngine.EventSystems;

const float frame = 1f / 60f;
string[] defaultScenario = { "wait 3", "state", "tap", "wait 1", "down", "move 700 900", "wait 2", "up", "wait 3", "state" };

string path = null;
for (int i = 0; i < args.Length; i++)
{
    if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[++i]);
    else path = args[i];
}
string[] script = path != null ? File.ReadAllLines(path) : Console.IsInputRedirected ? Console.In.ReadToEnd().Split('\n') : null;
if (script == null || script.All(string.IsNullOrWhiteSpace)) script = defaultScenario;

Telretor.Application.Events.StateChanged += () => Console.WriteLine($"state: {StatesManager.currentState}");
Telretor.Events.ScreenFinishShowing += screen => Console.WriteLine($"show: {screen.GetType().Name}");
Telretor.Events.ScreenFinishHidding += screen => Console.WriteLine($"hide: {screen.GetType().Name}");

new GameObject("Main").AddComponent<Telretor.Application.Main>();
Input.mousePosition = new Vector3(540, 960, 0);

foreach (string raw in script)
{
    string[] words = raw.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    switch (words[0])
    {
        case "wait": Run(float.Parse(words[1])); break;
        case "down": Point(words, 1); Pointer<IPointerDownHandler>(c => c.OnPointerDown(Data())); break;
        case "move": Point(words, 1); Pointer<IDragHandler>(c => c.OnDrag(Data())); break;
        case "up": Pointer<IPointerUpHandler>(c => c.OnPointerUp(Data())); break;
        case "tap":
            Pointer<IPointerDownHandler>(c => c.OnPointerDown(Data()));
            Run(0.1f);
            Pointer<IPointerUpHandler>(c => c.OnPointerUp(Data()));
            break;
        case "press": Press(words); break;
        case "pause": Engine.ApplicationPause(true); break;
        case "resume": Engine.ApplicationPause(false); break;
        case "state": Console.WriteLine($"state: {StatesManager.currentState}"); break;
        case "prefs": Prefs(); break;
        default: Console.WriteLine($"unknown: {raw.Trim()}"); break;
    }
    Engine.Tick(frame);
}

static void Run(float seconds)
{
    for (int i = 0, n = (int)Math.Round(seconds / frame); i < n; i++) Engine.Tick(frame);
}

static void Point(string[] words, int at)
{
    if (words.Length > at + 1) Input.mousePosition = new Vector3(float.Parse(words[at]), float.Parse(words[at + 1]), 0);
}

static PointerEventData Data() => new PointerEventData(EventSystem.current) { position = Input.mousePosition };

static void Pointer<T>(Action<T> send) where T : class
{
    Control control = UnityEngine.Object.FindObjectOfType<Control>();
    if (control == null) Console.WriteLine("no Control");
    else Send(() => send(control as T));
}

static void Send(Action action)
{
    try { action(); }
    catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
}

static void Press(string[] words)
{
    string[] name = words[1].Split('.');
    Presentation screen = CanvasManager.canvas.GetComponentsInChildren<Presentation>(true).FirstOrDefault(s => s.GetType().Name == name[0]);
    if (screen == null || !screen.gameObject.activeInHierarchy)
    {
        Console.WriteLine($"press: {name[0]} is not shown");
        return;
    }
    MethodInfo method = screen.GetType().GetMethod(name[1], BindingFlags.Public | BindingFlags.Instance);
    object[] parameters = method.GetParameters().Select((p, i) => Convert.ChangeType(words[2 + i], p.ParameterType)).ToArray();
    Send(() => method.Invoke(screen, parameters));
}

static void Prefs()
{
    string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
    Console.Write(File.Exists(file) ? File.ReadAllText(file) : "{}\n");
}
