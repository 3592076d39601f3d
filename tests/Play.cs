using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a game's scene as the host does, and plays the player's commands on it.
static class Play
{
    public static void Scene(string scene, Action build, int seed)
    {
        UnityEngine.Random.InitState(seed);
        Engine.Thrown.Clear();
        Engine.Register(scene, build);
        Engine.Load(scene);
        Engine.Run(1);
    }

    public static void Battle(params string[] lines) { foreach (var l in lines) Assert.Null(Program.Do(l.Split(' '), BattleScene.Command)); }
    public static void Runner(params string[] lines) { foreach (var l in lines) Assert.Null(Program.Do(l.Split(' '), RunnerScene.Command)); }

    public static List<T> All<T>() { return Engine.objects.Where(Engine.Live).SelectMany(g => g.components.OfType<T>()).ToList(); }

    // What is written to standard output (the ad stand-in's lines) while the action runs.
    public static string Output(Action action)
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        try { action(); }
        finally { Console.SetOut(old); }
        return text.ToString();
    }
}
