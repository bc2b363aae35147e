// The start: does Unity's part for the game. Builds the scenes, starts on the title screen and
// plays frames on commands read from standard input, one a line (see README).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// Registration must come first: LoadScene clears every live object and then runs the builder
// stored under the name, so an unregistered name throws.
Scenes.Register();
SceneManager.LoadScene("TitleScreen");
string line;
// Reading stops at end of input or once something has called Application.Quit.
while (!Application.isQuitting && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
        continue;
    try
    {
        // rest is the line after the command word, with inner spaces kept. For "name  Ann Lee ",
        // args is ["Ann", "Lee"] and rest is "Ann Lee".
        Run(words[0], words.Skip(1).ToArray(), line.Trim().Substring(words[0].Length).Trim());
    }
    catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
    {
        Console.WriteLine("bad arguments: " + line);
    }
}

static void Run(string command, string[] args, string rest)
{
    switch (command)
    {
        case "click":
            // The whole rest is the name, so object names with spaces work.
            Find<Button>(rest)?.onClick.Invoke();
            break;
        case "name":
            Find<TitleScreen>("TitleScreen")?.SavePlayerName(rest);
            break;
        case "slider":
            var slider = Find<Slider>(args[0]);
            if (slider != null)
                slider.value = Number(args[1]);
            break;
        // The when guards let an unlisted name fall through to the shared case below, so that case
        // must stay after these.
        case "axis" when args[0] == "Horizontal" || args[0] == "Vertical":
            Input.SetAxis(args[0], Number(args[1]));
            break;
        case "button" when args[0] == "RotateRight" || args[0] == "RotateLeft" || args[0] == "InTrench":
            Input.PressButton(args[0]);
            break;
        case "mouse":
            Input.mousePosition = new Vector3(Number(args[0]), Number(args[1]), 0f);
            break;
        case "hold" or "release" when Enum.TryParse<KeyCode>(args[0], out var key):
            Input.SetKey(key, command == "hold");
            break;
        case "frames":
            // A count of zero or less runs no frame, and a quit during the run skips the rest.
            for (var i = int.Parse(args[0]); i > 0 && !Application.isQuitting; i--)
                Engine.RunFrame();
            break;
        case "show":
            Show(rest);
            break;
        case "axis" or "button" or "hold" or "release":
            Console.WriteLine($"unknown name for {command}: {args[0]}");
            break;
        default:
            Console.WriteLine("unknown command: " + command);
            break;
    }
}

// Invariant culture means "0.5" parses on any machine, while "0,5" throws a FormatException that
// the loop reports.
static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

static T Find<T>(string name) where T : class
{
    var found = GameObject.Find(name)?.GetComponent<T>();
    if (found == null)
        Console.WriteLine($"no object {name} with a {typeof(T).Name}");
    return found;
}

static void Show(string name)
{
    // Unlike Find, this prints every live object with exactly this name, so duplicates all show.
    var found = Engine.Live.Where(g => g.name == name).ToArray();
    if (found.Length == 0)
        Console.WriteLine("no object " + name);
    foreach (var gameObject in found)
    {
        Console.WriteLine($"{name} position {gameObject.transform.position} rotation {gameObject.transform.eulerAngles}");
        foreach (var component in gameObject.GetComponents<Component>().Where(c => c is not Transform))
            Console.WriteLine($"  {component.GetType().Name}: {Describe(component, typeof(Component))}");
    }
}

static string Describe(object target, Type stop)
{
    var fields = new List<string>();
    // Walks the declared fields from the runtime type up to, but not including, stop, so for
    // components the fields of Component and its bases are left out.
    for (var type = target.GetType(); type != stop; type = type.BaseType)
        foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            fields.Add(field.Name + " " + Format(field.GetValue(target)));
    return string.Join(", ", fields);
}

// Cases are tried in order. A Vector3 is a ValueType and prints as "(1.00, 2.00, 3.00)". Unity
// objects print only their name, not their fields. IDictionary must come before IEnumerable
// because dictionaries are enumerable too.
static string Format(object value) => value switch
{
    null => "null",
    string or ValueType => Convert.ToString(value, CultureInfo.InvariantCulture),
    UnityEngine.Object o => o.name,
    Delegate d => d.Method.Name,
    IDictionary d => "{" + string.Join(", ", d.Keys.Cast<object>().Select(k => $"{k} {Format(d[k])}")) + "}",
    IEnumerable e => "[" + string.Join(", ", e.Cast<object>().Select(Format)) + "]",
    _ => "{" + Describe(value, typeof(object)) + "}",
};
