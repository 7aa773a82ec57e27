// The start: plays the game from the title menu on an input script, one line `SECONDS [KEY...]` at a time
// (keys: left, right, up, down, jump, pause, cancel; # starts a comment), printing what a player would see
// and hear, and a status line after each script line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

var script = args.Length > 0 ? File.ReadAllText(args[0]) : Console.In.ReadToEnd();
Engine.Trace = line => Console.WriteLine($"{Time.unscaledTime,7:0.00}  {line}");
Scenes.Boot("MainMenu");
foreach (var raw in script.Split('\n'))
{
    var words = raw.Split('#')[0].Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0)
    {
        continue;
    }
    Scenes.Hold(float.Parse(words[0], CultureInfo.InvariantCulture), words[1..]);
    Console.WriteLine(Scenes.Status());
    if (Application.quitRequested)
    {
        break;
    }
}
