using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Does the engine's part: loads "Dungeon", then reads lines of "frames key key ..." from standard
/// input, holds those keys for that many frames and prints the screen after each line.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Scenes.Register();
        SceneManager.LoadScene("Dungeon");
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || !int.TryParse(words[0], out int frames))
            {
                continue;
            }
            Input.SetHeldKeys(words.Skip(1).Select(w => Enum.TryParse(w, out KeyCode key) ? key : KeyCode.None).ToArray());
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
            }
            Engine.Draw(Console.Out);
        }
    }
}
