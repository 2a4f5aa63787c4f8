using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the scenes as the example builds them: load, hold keys for frames, read objects or the screen.
/// </summary>
public static class Play
{
    public static void Load(string scene)
    {
        Scenes.Register();
        GodMode.active = false;
        Input.SetHeldKeys();
        UnityEngine.Random.InitState(1);
        SceneManager.LoadScene(scene);
    }

    // Loads the dungeon and waits out the banner that holds the player still.
    public static void LoadDungeon()
    {
        Load("Dungeon");
        Run(60);
    }

    public static void Run(int frames, params KeyCode[] keys)
    {
        Input.SetHeldKeys(keys);
        for (int i = 0; i < frames; i++)
        {
            Engine.Step();
        }
    }

    public static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    public static Vector3 At(string name)
    {
        return Find(name).transform.position;
    }

    public static T Get<T>(string name) where T : Component
    {
        return GameObject.Find(name).GetComponent<T>();
    }

    public static void Teleport(string name, float x, float y)
    {
        GameObject.Find(name).transform.position = new Vector3(x, y, 0);
    }

    public static string Screen()
    {
        var writer = new StringWriter();
        Engine.Draw(writer);
        return writer.ToString();
    }

    // Runs frames while capturing what the game logs.
    public static string Logged(int frames, params KeyCode[] keys)
    {
        TextWriter console = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            Run(frames, keys);
        }
        finally
        {
            Console.SetOut(console);
        }
        return writer.ToString();
    }
}
