// The host: does what Unity and a phone do for the game. It creates the start object, runs the frames
// at 60 a second (as fast as possible) and feeds the game the lines of a script:
//   wait <seconds> | down [x y] | move <x y> | up | tap
//   press <Screen>.<Method> [arg]           a public method of a shown screen, as a prefab's onClick calls it
//   press <class>[i].<Method> [arg]         the same on the i-th shown <class> (e.g. StoreElement[2], a store cell)
//   pause | resume | state | prefs        (# starts a comment)
//   click <Button class> [index]            a touch on a button that is shown (down, up, click)
//   trigger <class> <other class>           the engine's OnTriggerEnter on <class> with the collider of <other class>
//   collide <class> <other class>           the engine's OnCollisionEnter on <class> with a Collision of <other class>'s object
//   ground                                  the scene holds the track's ground (scene art), from the start wherever
//                                           the line stands: a box on layer Ground
//   box <layer> <z> <length> <height>       scene art on the track (ramp step, Trampoline, BoostPlatform): a box
//                                           across the track from z over length, from the ground up to height;
//                                           on layer Box it is the game's Box (a crate of a box preset), on Pickups a Coin
//   development <json>                      fields of the Development asset set as in the editor (ad fill and results)
//   art <Screen>[.field] <class>            prefab art that no field names: a blank <class> put under <Screen> (or its field)
//   scroll <class> <value>                  a drag of the shown <class>'s Scrollbar to value (its onValueChanged: OnScrollbarValueChanged)
//   print <class> <member>[.<member>...]    the value of a field, property or parameterless method of the first shown <class>
//                                           (else of the static class <class>), e.g. print Time timeScale
// usage: Example [script] [--data folder]   (no script: standard input if redirected, else the default scenario)
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Telretor.Application.Entities;
using Telretor.Application.Managers;
using Telretor.Managers;
using Telretor.Presentations;
using UnityEngine;
using UnityEngine.EventSystems;

// One frame is 1/60 s. Run turns seconds into whole ticks, so "wait 2" is 120 frames.
const float frame = 1f / 60f;
// A script's "0.5" parses the same on every machine, and printed floats use a dot.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
string[] defaultScenario = { "ground", "wait 2", "tap", "wait 1", "down", "move 700 960", "wait 3", "up", "wait 1", "state" };

string path = null;
for (int i = 0; i < args.Length; i++)
{
    // "--data" takes the next argument as the data folder. Any other argument is the script path,
    // and the last one given wins.
    if (args[i] == "--data") Application.persistentDataPath = Path.GetFullPath(args[++i]);
    else path = args[i];
}
// Splitting on both '\r' and '\n' leaves an empty entry between the two characters of a CRLF pair.
// The loop skips those.
string[] script = path != null ? File.ReadAllLines(path) : Console.IsInputRedirected ? Console.In.ReadToEnd().Split('\r', '\n') : null;
// A script with no non-blank line runs the default scenario.
if (script == null || script.All(string.IsNullOrWhiteSpace)) script = defaultScenario;

// These handlers are attached before Main exists, so the first state change and screen are printed
// too.
Telretor.Application.Events.StateChanged += () => Console.WriteLine($"state: {StatesManager.currentState}");
Telretor.Events.ScreenFinishShowing += screen => Console.WriteLine($"show: {screen.GetType().Name}");
Telretor.Events.ScreenFinishHiding += screen => Console.WriteLine($"hide: {screen.GetType().Name}");

// The ground must exist before the game's first frames, wherever "ground" stands in the script.
// Its own line later does nothing.
if (script.Any(line => line.Split('#')[0].Trim() == "ground")) Ground();
new GameObject("Main").AddComponent<Telretor.Application.Main>();
// A down, move or tap with no coordinates uses this point until a line with coordinates replaces
// it.
Input.mousePosition = new Vector3(540, 960, 0);

foreach (string raw in script)
{
    // Text after '#' is dropped, and runs of spaces count as one.
    string[] words = raw.Split('#')[0].Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    switch (words[0])
    {
        // A missing or malformed number throws here, outside Send, and ends the run.
        case "wait": Run(float.Parse(words[1])); break;
        case "down": Point(words, 1); Pointer<IPointerDownHandler>(c => c.OnPointerDown(Data())); break;
        case "move": Point(words, 1); Pointer<IDragHandler>(c => c.OnDrag(Data())); break;
        case "up": Pointer<IPointerUpHandler>(c => c.OnPointerUp(Data())); break;
        // Down and up are 0.1 s apart, which is 6 frames.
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
        case "click": Click(words); break;
        case "trigger": Contact("OnTriggerEnter", words[1], words[2]); break;
        case "collide": Contact("OnCollisionEnter", words[1], words[2]); break;
        // [12..] drops "development" and the one space after it, leaving the JSON.
        case "development": JsonUtility.FromJsonOverwrite(raw.Split('#')[0].Trim()[12..], Telretor.Platform.Settings.development); break;
        case "ground": break;
        case "box": Box(words[1], float.Parse(words[2]), float.Parse(words[3]), float.Parse(words[4])); break;
        case "art": Art(words[1], words[2]); break;
        case "scroll": Scroll(words[1], float.Parse(words[2])); break;
        case "print": Print(words[1], words[2]); break;
        default: Console.WriteLine($"unknown: {raw.Trim()}"); break;
    }
    // Every line gets one more frame, so the effects of a command run before the next line.
    Engine.Tick(frame);
}

static void Run(float seconds)
{
    // The count is rounded: 0.01 s gives 1 frame, 0.005 s gives none.
    for (int i = 0, n = (int)Math.Round(seconds / frame); i < n; i++) Engine.Tick(frame);
}

static void Point(string[] words, int at)
{
    if (words.Length > at + 1) Input.mousePosition = new Vector3(float.Parse(words[at]), float.Parse(words[at + 1]), 0);
}

static PointerEventData Data() => new PointerEventData(EventSystem.current) { position = Input.mousePosition };

// Only the first Control found gets the event. If it lacks interface T, send receives null and
// Send logs the exception.
static void Pointer<T>(Action<T> send) where T : class
{
    Control control = UnityEngine.Object.FindObjectOfType<Control>();
    if (control == null) Console.WriteLine("no Control");
    else Send(() => send(control as T));
}

static void Send(Action action)
{
    // Exceptions are logged and the script goes on. Reflection wraps the game's own exception, so
    // it is unwrapped first.
    try { action(); }
    catch (Exception e) { Debug.LogException(e is TargetInvocationException ? e.InnerException : e); }
}

static void Press(string[] words)
{
    // "StoreElement[2].Buy" gives name {"StoreElement[2]", "Buy"} and at {"StoreElement", "2",
    // ""}.
    string[] name = words[1].Split('.'), at = name[0].Split('[', ']');
    // The indexed form searches every MonoBehaviour. The plain form searches Presentations under
    // the canvas, inactive ones included, which is why activeInHierarchy is checked below.
    Component target = at.Length > 1 ? Find(at[0], int.Parse(at[1]))
        : CanvasManager.canvas.GetComponentsInChildren<Presentation>(true).FirstOrDefault(s => s.GetType().Name == name[0]);
    if (target == null || !target.gameObject.activeInHierarchy)
    {
        Console.WriteLine($"press: {name[0]} is not shown");
        return;
    }
    MethodInfo method = target.GetType().GetMethod(name[1], BindingFlags.Public | BindingFlags.Instance);
    if (method == null)
    {
        Console.WriteLine($"press: {words[1]} is not there");
        return;
    }
    // Each parameter comes from the next word. Extra words are ignored; too few throw here,
    // outside Send.
    object[] parameters = method.GetParameters().Select((p, i) => Convert.ChangeType(words[2 + i], p.ParameterType)).ToArray();
    Send(() => method.Invoke(target, parameters));
}

// Matching is by the exact type name without its namespace. An index past the last match gives
// null.
static Component Find(string name, int index = 0) =>
    UnityEngine.Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Name == name).ElementAtOrDefault(index);

static void Click(string[] words)
{
    Component button = Find(words[1], words.Length > 2 ? int.Parse(words[2]) : 0);
    if (button == null)
    {
        Console.WriteLine($"click: {words[1]} is not shown");
        return;
    }
    // A touch sends down, then up, then click. A button lacking one of these interfaces only has
    // that call fail and logged.
    Send(() => ((IPointerDownHandler)button).OnPointerDown(Data()));
    Send(() => ((IPointerUpHandler)button).OnPointerUp(Data()));
    Send(() => ((IPointerClickHandler)button).OnPointerClick(Data()));
}

static void Contact(string message, string name, string other)
{
    Component target = Find(name), with = Find(other);
    if (target == null || with == null)
    {
        Console.WriteLine($"{message}: {name} or {other} is not there");
        return;
    }
    // NonPublic is included because engine messages are often private. A class without the method
    // fails inside Send.
    MethodInfo method = target.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
    // A trigger gets the other object's Collider. A collision gets a Collision that carries only
    // the other's gameObject.
    object argument = message == "OnTriggerEnter" ? with.GetComponent<Collider>() : new Collision { gameObject = with.gameObject };
    Send(() => method.Invoke(target, new[] { argument }));
}

// This covers z from -50000 to 50000, with the top at y 0 and the box reaching down to -1.
static void Ground() => Box("Ground", -50000, 100000, 0, 1);

static void Box(string layer, float z, float length, float height, float depth = 0)
{
    GameObject art = new GameObject(layer) { layer = LayerMask.NameToLayer(layer) };
    BoxCollider box = art.AddComponent<BoxCollider>();
    if (layer == "Box") art.AddComponent<Box>();
    if (layer == "Pickups")
    {
        art.AddComponent<MeshRenderer>();
        art.AddComponent<Coin>();
    }
    // The box spans y from -depth to height. Height 2 and depth 0 give center y 1 and size 2, and
    // z runs from z to z + length. It is 100 wide, centred on x 0.
    box.center = new Vector3(0, (height - depth) / 2, z + length / 2);
    box.size = new Vector3(100, height + depth, length);
}

static void Art(string at, string name)
{
    string[] path = at.Split('.');
    Component parent = CanvasManager.canvas.GetComponentsInChildren<Presentation>(true).First(s => s.GetType().Name == path[0]);
    if (path.Length > 1) parent = (Component)parent.GetType().GetField(path[1]).GetValue(parent);
    // worldPositionStays false keeps the prefab's local placement under its new parent.
    UnityEngine.Object.Instantiate(Resources.Load<Component>(name)).transform.SetParent(parent.transform, false);
}

static void Scroll(string name, float value)
{
    Component target = Find(name);
    if (target == null)
    {
        Console.WriteLine($"scroll: {name} is not shown");
        return;
    }
    target.GetComponentInChildren<UnityEngine.UI.Scrollbar>().value = value;
    // The handler is called directly with the same value just set on the Scrollbar.
    Send(() => target.GetType().GetMethod("OnScrollbarValueChanged").Invoke(target, new object[] { value }));
}

static void Print(string name, string path)
{
    object value = Find(name);
    // A static class is abstract and sealed in metadata, so that pair picks out static classes
    // only.
    Type type = value?.GetType() ?? new[] { typeof(Engine).Assembly, typeof(Player).Assembly }.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == name && t.IsAbstract && t.IsSealed);
    if (type == null)
    {
        Console.WriteLine($"print: {name} is not there");
        return;
    }
    foreach (string member in path.Split('.'))
    {
        MemberInfo info = null;
        // With DeclaredOnly, each base type is searched in turn. This finds private members
        // declared on a base class, and the nearest declaration wins.
        for (; info == null && type != null; type = type.BaseType)
            info = type.GetMember(member, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly).FirstOrDefault();
        if (info == null || info is MethodInfo method && (method.ContainsGenericParameters || method.GetParameters().Length > 0))
        {
            Console.WriteLine($"print: {name}.{path} is not there");
            return;
        }
        value = info is FieldInfo field ? field.GetValue(value) : info is PropertyInfo property ? property.GetValue(value) : ((MethodInfo)info).Invoke(value, null);
        // The next member is looked up on the runtime type of this value. A null value leaves no
        // type, so the next member prints "is not there".
        type = value?.GetType();
    }
    Console.WriteLine($"{name}.{path}: {value}");
}

static void Prefs()
{
    string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
    // With no prefs file yet, "{}" is printed.
    Console.Write(File.Exists(file) ? File.ReadAllText(file) : "{}\n");
}
