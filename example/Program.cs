// Example host: builds the scenes in code and plays them from typed commands, one a line.
using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

Scenes.Register();
// Saved settings are kept in prefs.txt under the user's application-data folder, and any values
// already there are loaded before a scene is built.
PlayerPrefs.UseFile(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "brick-breaker", "prefs.txt"));
// The first argument picks the scene index (0 menu, 1 game, 2 dropdowns). A non-number makes
// int.Parse throw here, outside the loop's catch.
SceneManager.LoadScene(args.Length > 0 ? int.Parse(args[0]) : 0);
// LoadScene only queues the scene, so this step builds it and runs its first frame before anything
// is printed.
Engine.Step();
Show();
string line;
while (!Engine.quit && (line = Console.ReadLine()) != null)
{
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    // The name is every word after the command except the last, unless the command is click. For
    // example, "slide Music 0.8" gives Take(3 - 2 = 1), which is "Music", while "click Main Menu"
    // keeps both words.
    string name = string.Join(' ', words.Skip(1).Take(words.Length - (words[0] == "click" ? 1 : 2)));
    try
    {
        switch (words[0])
        {
            case "press": Engine.Press(Key(words[1])); break;
            case "release": Engine.Release(Key(words[1])); break;
            case "tap": Engine.Press(Key(words[1])); Engine.Step(); Engine.Release(Key(words[1])); break;
            // 60 frames make one second, less the frame stepped after the switch: "wait 0.5"
            // rounds to 30 and steps 29, then 1 more.
            case "wait": Engine.Step((int)Math.Round(float.Parse(words[1]) * 60) - 1); break;
            case "click": OnScreen<Button>(name).onClick(); break;
            case "slide": OnScreen<Slider>(name).value = float.Parse(words[^1]); break;
            case "select": OnScreen<TMP_Dropdown>(name).value = int.Parse(words[^1]); break;
            case "look": break;
            default: throw new ArgumentException("unknown command: " + words[0]);
        }
    }
    catch (Exception e) when (e is ArgumentException || e is FormatException || e is IndexOutOfRangeException)
    {
        // A missing or unparsable argument shows up as an index or format error and prints usage.
        // The continue skips the frame step, so a rejected command leaves time unchanged.
        Console.WriteLine(e is ArgumentException ? e.Message : "usage: " + line);
        continue;
    }
    Engine.Step();
    Show();
}
// This prints only when the game asked to quit, not when input ran out.
if (Engine.quit) Console.WriteLine("quit");

static KeyCode Key(string key) => key switch
{
    "Left" => KeyCode.LeftArrow,
    "Right" => KeyCode.RightArrow,
    "A" or "D" or "Space" or "Escape" => Enum.Parse<KeyCode>(key),
    _ => throw new ArgumentException("unknown key: " + key),
};

// The type name becomes a word of the message, so TMP_Dropdown gives "no dropdown 'name' on
// screen".
static T OnScreen<T>(string name) => Scenes.Find<T>(name) ?? throw new ArgumentException($"no {typeof(T).Name.Replace("TMP_", "").ToLower()} '{name}' on screen");

static void Show()
{
    Console.WriteLine("--");
    foreach (var item in Scenes.Screen()) Console.WriteLine("  " + item);
}
