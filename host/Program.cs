// The start of the game without Unity: makes one scene root object for each class named on the command
// line (Class or Class.Field=value; Class.Field=value of a class that is no scene object sets a static
// field), runs the engine stand-in's frame loop and reads the player's controls and the clock from
// standard input, one command a line:
//   key <KeyCode> [1|0]   tap a key (or hold / release it)     axis <name> <value>   set an input axis
//   button <name> [1|0]   tap a virtual button (or hold it)    click                 tap the left mouse button
//   frames <n>            run n frames of 1/60 s (real time)  add <Class>           add a root object
//   quit                  Application.Quit and stop
// A name "A+B" makes one object holding both components, as a scene object holds several.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    static readonly List<KeyValuePair<string, Action<bool>>> taps = new List<KeyValuePair<string, Action<bool>>>();
    static readonly System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();

    static int Main(string[] args)
    {
        var fields = args.Where(a => a.Contains('=')).ToList();
        foreach (var a in fields.Where(a => !args.Any(n => !n.Contains('=') && n.Split('+').Any(c => a.StartsWith(c + ".")))))
        {
            string name = a.Remove(a.LastIndexOf('.', a.IndexOf('='))), field = a.Substring(name.Length + 1, a.IndexOf('=') - name.Length - 1);
            FieldInfo f = Resources.FindType(name).GetField(field);
            f.SetValue(null, Resources.Value(f.FieldType, a.Substring(a.IndexOf('=') + 1), null));
        }
        // As a scene loads: every object is there (and found) before the first Awake runs.
        var scene = args.Where(a => !a.Contains('=')).Select(name => Add(name, fields, false)).ToList();
        scene.ForEach(go => go.active_self = true);
        scene.ForEach(Engine.Activate);
        Engine.Step(1f / 60f);
        string line;
        while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
        {
            var words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
                continue;
            try
            {
                Run(words);
            }
            catch (Exception e)
            {
                Console.WriteLine("host: " + line + ": " + e.Message);
            }
        }
        return 0;
    }

    static void Run(string[] w)
    {
        switch (w[0])
        {
            case "frames":
                for (int i = int.Parse(w[1]); i > 0 && !Engine.QuitRequested; i--)
                    Frame();
                break;
            case "key":
                Press(w, on => Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), w[1], true), on));
                break;
            case "button":
                Press(w, on => Input.SetButton(w[1], on));
                break;
            case "click":
                Press(new[] { "click", "" }, on => Input.SetMouseButton(0, on));
                break;
            case "axis":
                Input.SetAxis(string.Join(" ", w, 1, w.Length - 2), float.Parse(w[w.Length - 1], System.Globalization.CultureInfo.InvariantCulture));
                break;
            case "add":
                Add(w[1], w.Skip(2).ToList());
                break;
            case "quit":
                Application.Quit();
                break;
            default:
                Console.WriteLine("host: unknown command " + w[0]);
                break;
        }
    }

    // A tap holds the control for one frame and lets it go after it; "1" holds it, "0" lets it go.
    static void Press(string[] w, Action<bool> set)
    {
        if (w.Length > 2)
        {
            set(w[2] == "1");
            return;
        }
        set(true);
        taps.Add(new KeyValuePair<string, Action<bool>>(w[1], set));
    }

    // Frames run in real time, as on a device, so that network and web answers arrive between them.
    static void Frame()
    {
        System.Threading.Thread.Sleep(Math.Max(0, 1000 / 60 - (int)clock.ElapsedMilliseconds));
        clock.Restart();
        Engine.Step(1f / 60f);
        foreach (var tap in taps)
            tap.Value(false);
        taps.Clear();
    }

    static GameObject Add(string names, List<string> assignments, bool wake = true)
    {
        GameObject go = null;
        foreach (var name in names.Split('+'))
        {
            Type type = Resources.FindType(name);
            if (go == null)
            {
                go = new GameObject(type.Name);
                go.SetActive(false);
            }
            var component = go.GetComponent(type) ?? go.AddComponent(type);
            foreach (var a in assignments.Where(a => a.StartsWith(name + ".")))
            {
                string field = a.Substring(name.Length + 1, a.IndexOf('=') - name.Length - 1);
                Resources.SetMember(component, field, Resources.Value(Resources.MemberType(type, field), a.Substring(a.IndexOf('=') + 1), go));
            }
            FillBlanks(component);
        }
        if (wake)
            go.SetActive(true);
        return go;
    }

    // Null inspector references are filled with blank placeholders: a child object for a component or
    // object, a blank asset for art, empty lists and texts, as a scene would have them.
    static void FillBlanks(Component component)
    {
        foreach (var f in UnityEngine.Object.Fields(component.GetType()).Where(UnityEngine.Object.IsSerialized))
        {
            if (f.GetValue(component) != null)
                continue;
            Type t = f.FieldType;
            object blank = null;
            if (t == typeof(string))
                blank = "";
            else if (t.IsArray)
                blank = Array.CreateInstance(t.GetElementType(), 0);
            else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                blank = Activator.CreateInstance(t);
            else if (f.IsDefined(typeof(HideInInspector), true))
                continue;
            else if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
            {
                var child = new GameObject(f.Name);
                child.transform.SetParent(component.transform, false);
                blank = t == typeof(GameObject) ? child : t == typeof(Transform) ? child.transform : child.AddComponent(t);
            }
            else if (typeof(UnityEngine.Object).IsAssignableFrom(t) && !t.IsAbstract)
                blank = Activator.CreateInstance(t, true);
            if (blank != null)
                f.SetValue(component, blank);
        }
    }
}
