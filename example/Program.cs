// The host's part: builds a game's scene, runs its frames and reads a player's commands, one a line,
// printing what the screen shows after each.
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Runs the scene named by the first argument as a console loop. It registers and loads that
/// scene's builder, runs one frame so that each Start has run, and prints the screen. Then, for
/// each non-empty input line, it prints either the refusal returned by Do or the screen again. It
/// exits with 2 when the scene name is unknown and with 0 at the end of input.
/// </summary>
public static class Program
{
    public static int Main(string[] args)
    {
        string game = args.Length > 0 ? args[0] : "";
        Func<string[], string> command;
        Func<string> show;
        if (game == "battle")
        {
            Engine.Register("battle", BattleScene.Build);
            Engine.Load("battle");
            command = BattleScene.Command;
            show = BattleScene.Show;
        }
        else if (game == "runner")
        {
            // Registered as game, not runner; Engine.Load and Application.LoadLevel look scenes up
            // by this name, and a name never registered throws KeyNotFoundException.
            Engine.Register("game", RunnerScene.Build);
            Engine.Load("game");
            command = RunnerScene.Command;
            show = RunnerScene.Show;
        }
        else
        {
            Console.Error.WriteLine("usage: dotnet run --project example -- battle|runner");
            return 2;
        }
        Engine.Run(1);
        Console.WriteLine(show());
        for (string line; (line = Console.ReadLine()) != null;)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) continue;
            Console.WriteLine(Do(words, command) ?? show());
        }
        return 0;
    }

    // One command of the player's; `wait S` runs S seconds of frames. Returns the line that refuses it, or null once played.
    public static string Do(string[] words, Func<string[], string> command)
    {
        if (words[0] != "wait") return command(words);
        // Rounded to whole 0.02-second frames: wait 1 runs 50 frames, while wait 0.01 gives 0.5,
        // which Math.Round rounds to even, so no frame runs.
        Make.Wait(Make.Number(words, 1));
        return null;
    }
}

// What both scenes' builders and commands share.
public static class Make
{
    public static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        // The parent is set before the position, so x, y and z are relative to the parent.
        if (parent != null) g.transform.parent = parent;
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    public static GameObject Hidden(string name, Transform parent = null)
    {
        var g = Obj(name, parent);
        g.SetActive(false);
        return g;
    }

    public static Sprite Sprite(string name) { return new Sprite { name = name }; }

    public static SpriteRenderer Renderer(string name, Transform parent, float x, float y, Sprite sprite)
    {
        var r = Obj(name, parent, x, y).AddComponent<SpriteRenderer>();
        r.sprite = sprite;
        return r;
    }

    public static BoxCollider Box(GameObject g, float x, float y, float z)
    {
        var box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(x, y, z);
        return box;
    }

    public static GameObject Prefab(GameObject g)
    {
        Engine.Prefab(g);
        return g;
    }

    public static void Wait(float seconds) { Engine.Run((int)Math.Round(seconds / Time.deltaTime)); }

    public static float Number(string[] words, int index)
    {
        // Parsed with the invariant culture, so 0.5 always takes a dot; a missing word or
        // unparsable text gives 0.
        return words.Length > index && float.TryParse(words[index], NumberStyles.Float, CultureInfo.InvariantCulture, out float f) ? f : 0;
    }

    public static string Refused(string why, string[] words) { return why + ": " + string.Join(" ", words); }

    /// <summary>
    /// Keeps at most two decimals and drops trailing zeros: 3 prints 3, and 1.456 prints 1.46.
    /// </summary>
    public static string F(float f) { return f.ToString("0.##", CultureInfo.InvariantCulture); }
}
