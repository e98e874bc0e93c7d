// The host program: it does the engine's part of starting the game. It sets the data folder,
// registers the scene builders, loads the splash screen, then runs frames for each typed input line
// and prints the game's log and a status line.
using System;
using System.Globalization;
using System.IO;
using UnityEngine;

public static class Program
{
    public static void Main(string[] args)
    {
        Application.persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "data");
        Engine.Reset();
        Scenes.RegisterAll();
        Engine.LoadScene(SplashScene.Name);
        Flush();

        string line;
        while ((line = Console.ReadLine()) != null)
        {
            Run(line);
            Flush();
        }
    }

    // One input line: "Axis=value" holds an axis, "hold:Button" holds a button and a bare "Button" presses
    // it on the first frame, "key:Name" presses a key, "click:Name" clicks the shown UI button or flips
    // the shown toggle of that name (spaces left out), "set:Name=value" sets the shown dropdown's or
    // slider's value; a last number is the frames to run (default 1).
    public static void Run(string line)
    {
        int frames = 1;
        Input.ReleaseAll();
        foreach (string token in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (int.TryParse(token, out int n)) frames = n;
            else if (token.Contains("="))
            {
                string[] kv = token.Split('=');
                if (kv[0].StartsWith("set:")) SetValue(kv[0].Substring(4), kv[1]);
                else Input.SetAxis(kv[0], float.Parse(kv[1], CultureInfo.InvariantCulture));
            }
            else if (token.StartsWith("hold:")) Input.SetButton(token.Substring(5), true);
            else if (token.StartsWith("key:")) Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), token.Substring(4)), true);
            else if (token.StartsWith("click:")) Click(token.Substring(6));
            else Input.SetButton(token, true);
        }
        Engine.Step();
        foreach (string token in line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
        {
            if (token.StartsWith("key:")) Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), token.Substring(4)), false);
            else if (!token.Contains("=") && !token.Contains(":") && !int.TryParse(token, out _)) Input.SetButton(token, false);
        }
        Engine.Step(frames - 1);
        Input.ReleaseAll();
    }

    static void Click(string name)
    {
        foreach (UnityEngine.UI.Button b in Engine.All<UnityEngine.UI.Button>())
            if (b.name.Replace(" ", "") == name) { b.Click(); return; }
        foreach (UnityEngine.UI.Toggle t in Engine.All<UnityEngine.UI.Toggle>())
            if (t.name.Replace(" ", "") == name) { t.OnSubmit(null); return; }
        Console.WriteLine("(no button or toggle " + name + " shown)");
    }

    // Changes the value as a player's pick or drag does: the control raises onValueChanged.
    static void SetValue(string name, string value)
    {
        foreach (UnityEngine.UI.Dropdown d in Engine.All<UnityEngine.UI.Dropdown>())
            if (d.name.Replace(" ", "") == name) { d.value = int.Parse(value); return; }
        foreach (UnityEngine.UI.Slider s in Engine.All<UnityEngine.UI.Slider>())
            if (s.name.Replace(" ", "") == name) { s.value = float.Parse(value, CultureInfo.InvariantCulture); return; }
        Console.WriteLine("(no dropdown or slider " + name + " shown)");
    }

    static void Flush()
    {
        foreach (string l in Debug.Lines) Console.WriteLine(l);
        Debug.Lines.Clear();
        Console.WriteLine(Scenes.Status());
    }
}
