// The start: does Unity Mod Manager's part (Info.json, the assembly, EntryMethod, OnToggle) and the game's (the editor, its frames, play, clicks).
// Arguments: the mod folder (the mod's build output by default), the screen's width and height (1920 1080); then one command a line on standard input.
using System.Reflection;
using System.Text.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static UnityModManagerNet.UnityModManager;

// Loads a mod from a folder as Unity Mod Manager would, by reading Info.json, loading the named
// assembly, invoking its entry method with a ModEntry, then switching the mod on through the
// OnToggle that the entry method set. It then reads commands from standard input until it ends,
// echoing each one and driving the game's classes: building an editor in a fresh scene, running
// its frame methods, setting play state, clicking buttons by name, calling editor methods, and
// printing state. The editor variable is shared by the commands, and most of them fall through to
// the default message until an "editor" command has made one.
string folder = Path.TrimEndingDirectorySeparator(Path.GetFullPath(args.Length > 0 ? args[0] : Path.Combine(AppContext.BaseDirectory, "../../../../../src/OnlyPlay/bin/Debug/net48"))) + Path.DirectorySeparatorChar;
// Both sizes are read only when width and height are both given; with just a folder, 1920 by 1080
// is used.
Screen.width = args.Length > 2 ? int.Parse(args[1]) : 1920;
Screen.height = args.Length > 2 ? int.Parse(args[2]) : 1080;

// ModInfo declares public fields, which System.Text.Json skips unless IncludeFields is set, so
// without it every value would stay null.
var info = JsonSerializer.Deserialize<ModInfo>(File.ReadAllText(folder + "Info.json"), new JsonSerializerOptions { IncludeFields = true });
var entry = new ModEntry { Info = info, Path = folder };
// The split is at the last dot, so "A.B.Main.Start" gives the type "A.B.Main" and the method
// "Start".
int dot = info.EntryMethod.LastIndexOf('.');
MethodInfo start = Assembly.LoadFrom(folder + info.AssemblyName).GetType(info.EntryMethod[..dot]).GetMethod(info.EntryMethod[(dot + 1)..]);
Console.WriteLine($"{info.EntryMethod}: {start.Invoke(null, new object[] { entry })}");
// OnToggle is a delegate field that only the entry method fills in, so this call has to come after
// the one above.
Console.WriteLine($"on: {entry.OnToggle(entry, true)}");

scnEditor editor = null;
string State(GameObject gameObject) => gameObject.activeSelf ? "active" : "hidden";
for (string line; (line = Console.ReadLine()) != null;)
{
    Console.WriteLine($"> {line}");
    // Appending an empty word makes words[1] exist for one-word commands, and an empty line gives
    // "" as the command, which reaches default.
    string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Append("").ToArray();
    switch (words[0])
    {
        case "on" or "off":
            Console.WriteLine($"OnToggle: {entry.OnToggle(entry, words[0] == "on")}");
            break;
        case "editor":
            // ??= keeps the existing instances when "editor" is repeated, so their play state
            // carries over.
            scrController.instance ??= new scrController();
            scrConductor.instance ??= new scrConductor();
            // The scene is cleared before the new editor's constructor creates its panels, so
            // later Find calls see only the new objects.
            SceneManager.LoadScene("scnEditor");
            (editor = new scnEditor()).Start();
            break;
        case "frame" when editor != null:
            editor.Update();
            editor.LateUpdate();
            break;
        // "play" gives isGameWorld true and paused false, "pause" sets both true, and "stop" sets
        // both false.
        case "play" or "pause" or "stop" when editor != null:
            scrController.instance.paused = words[0] == "pause";
            scrConductor.instance.isGameWorld = words[0] != "stop";
            Console.WriteLine($"isGameWorld: {scrConductor.instance.isGameWorld}, paused: {scrController.instance.paused}");
            break;
        // An unknown name, or an object without a Button, leaves the pattern unmatched, and the
        // command falls to default.
        case "click" when GameObject.Find(words[1])?.GetComponent<Button>() is Button button:
            button.onClick.Invoke();
            break;
        // Only public methods with no parameters can be found this way.
        case "call" when editor != null && typeof(scnEditor).GetMethod(words[1], Type.EmptyTypes) is MethodInfo method:
            method.Invoke(editor, null);
            break;
        case "decoration":
            var decoration = new scrDecoration();
            decoration.Awake();
            Console.WriteLine($"forceLock: {decoration.forceLock}");
            break;
        case "show" when editor != null:
            Console.WriteLine($"lockPathEditing: {editor.lockPathEditing}, unsavedChanges: {editor.unsavedChanges}");
            foreach (var field in typeof(scnEditor).GetFields())
                if (field.GetValue(editor) is GameObject panel) Console.WriteLine($"  {field.Name}: {State(panel)}");
            var canvas = GameObject.Find("Op_Canvas");
            if (canvas == null)
            {
                Console.WriteLine("no Op_Canvas");
                break;
            }
            Console.WriteLine($"Op_Canvas: {State(canvas)}, reference resolution {canvas.GetComponent<CanvasScaler>().referenceResolution}");
            // Each child of the canvas is enumerated as a RectTransform, and its Image's sprite
            // size is printed.
            foreach (RectTransform rect in canvas.transform)
            {
                Texture2D texture = rect.gameObject.GetComponent<Image>().sprite.texture;
                Console.WriteLine($"  {rect.gameObject.name}: {State(rect.gameObject)}, pivot {rect.pivot}, anchoredPosition {rect.anchoredPosition}, sizeDelta {rect.sizeDelta}, sprite {texture.width}x{texture.height}");
            }
            break;
        default:
            Console.WriteLine("not known here: see the README's commands; most need an editor first");
            break;
    }
}
