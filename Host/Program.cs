using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The engine's part: starts the game, reads the player's input from standard input (one command a
/// line) and prints what the screen shows.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        string settingsPath = Environment.GetEnvironmentVariable("GAME_SETTINGS") ?? System.IO.Path.Combine(AppContext.BaseDirectory, "settings.json");
        Scenes.Start(Settings.Load(settingsPath), args.Length > 0 ? args[0] : "Intro");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            line = line.Trim();
            if (line == "" || line.StartsWith("#")) continue;
            Console.WriteLine("> " + line);
            try { Do(line); }
            catch (Exception e) { Console.WriteLine("Error: " + (e.InnerException ?? e).Message); }
        }
        Console.WriteLine(Screen());
    }

    /// <summary>
    /// "wait SECONDS", "tap OBJECT [DX DY]", "drag OBJECT", "type OBJECT TEXT", "click OBJECT
    /// COMPONENT.METHOD [ARG|ARG...]", "show". An object is named as in the scene; "NAME#2" is the
    /// third of that name. Taps, drags and typing reach active objects only; a click reaches any. A tap
    /// lands that far from the object's centre, unless its raycast filters let it through.
    /// </summary>
    public static void Do(string line)
    {
        string[] words = line.Split(' ', 4, StringSplitOptions.RemoveEmptyEntries);
        switch (words[0])
        {
            case "wait": Engine.Run(Number(words[1])); return;
            case "show": Console.WriteLine(Screen()); return;
            case "tap":
                GameObject tapped = Find(words[1], true);
                Vector2 point = (Vector2)tapped.transform.position + (words.Length > 3 ? new Vector2(Number(words[2]), Number(words[3])) : new Vector2(0, 0));
                if (tapped.GetComponents<ICanvasRaycastFilter>().Any(f => !f.IsRaycastLocationValid(point, null)))
                {
                    Console.WriteLine("The tap went through " + tapped.name);
                    break;
                }
                PointerEventData data = new PointerEventData { position = point };
                foreach (IPointerDownHandler h in tapped.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
                foreach (IPointerClickHandler h in tapped.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
                foreach (IPointerUpHandler h in tapped.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
                break;
            case "drag":
                foreach (IDragHandler h in Find(words[1], true).GetComponents<IDragHandler>()) h.OnDrag(new PointerEventData());
                break;
            case "type":
                Find(words[1], true).GetComponent<Text>().text = string.Join(" ", words.Skip(2));
                break;
            case "click":
                GameObject target = Find(words[1], false);
                string[] call = words[2].Split('.');
                object receiver = call[0] == "GameObject" ? target : target.GetComponents<Component>().First(c => c.GetType().Name == call[0]);
                string[] values = words.Length > 3 ? words[3].Split('|') : new string[0];
                MethodInfo method = receiver.GetType().GetMethods().First(m => m.Name == call[1] && m.GetParameters().Length == values.Length);
                object[] arguments = method.GetParameters().Select((p, i) => Convert.ChangeType(values[i], p.ParameterType, System.Globalization.CultureInfo.InvariantCulture)).ToArray();
                object result = method.Invoke(receiver, arguments);
                if (method.ReturnType != typeof(void)) Console.WriteLine("returned " + result);
                break;
            default: throw new ArgumentException("Unknown command " + words[0]);
        }
        Engine.Frame();
    }

    static float Number(string word) { return float.Parse(word, System.Globalization.CultureInfo.InvariantCulture); }

    static GameObject Find(string name, bool activeOnly)
    {
        string[] parts = name.Split('#');
        int index = parts.Length > 1 ? int.Parse(parts[1]) : 0;
        return Engine.objects.Where(go => go.name == parts[0] && (go.activeInHierarchy || !activeOnly)).ElementAtOrDefault(index)
            ?? throw new ArgumentException("No object named " + name);
    }

    /// <summary>
    /// The active texts and images (by sprite name, or size where it has none) and the board's cells
    /// (type: 0 free, 1 red, 2 blue, 3 black, then the category; "*" when highlighted).
    /// </summary>
    public static string Screen()
    {
        string screen = "== " + Engine.sceneName + " ==\n";
        foreach (GameObject go in Engine.objects.Where(go => go.activeInHierarchy))
        {
            Text text = go.GetComponent<Text>();
            if (text && text.text != "") screen += go.name + ": " + text.text.Replace("\n", " / ") + "\n";
            Image image = go.GetComponent<Image>();
            if (image && !go.GetComponent<Cell>() && !go.transform.parent?.GetComponent<Cell>())
                screen += go.name + ": [image" + (image.sprite == null ? "" : " " + (image.sprite.name ?? image.sprite.texture.width + "x" + image.sprite.texture.height)) + "]\n";
        }
        Cell[] cells = Engine.objects.Where(go => go.activeInHierarchy).Select(go => go.GetComponent<Cell>()).Where(c => c != null).ToArray();
        for (int y = 0; y < 4 && cells.Length > 0; y++)
            screen += string.Join("  ", cells.Where(c => c.cellY == y).OrderBy(c => c.cellX).Select(c => c.cellType + ":" + c.cellValue + (c.highlightedImage.activeSelf ? "*" : ""))) + "\n";
        int paths = Engine.objects.Count(go => go.name.StartsWith("Path ") && go.activeInHierarchy);
        if (paths > 0) screen += "paths: " + paths + "\n";
        return screen;
    }
}
