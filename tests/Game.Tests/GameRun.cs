// Test helper: a fresh run of the game through the host's own start, with its own save folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class GameRun
{
    static readonly List<(FieldInfo field, object value)> initialStatics = Snapshot();

    static GameRun()
    {
        // The game's HTTP reaches the stand-in server through the http_proxy setting.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:18080");
    }

    /// <summary>The game's static fields as the program first has them (singletons empty).</summary>
    static List<(FieldInfo, object)> Snapshot()
    {
        var list = new List<(FieldInfo, object)>();
        foreach (var type in typeof(DataCenter).Assembly.GetTypes().Where(t => !t.ContainsGenericParameters))
        {
            System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
            foreach (var f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                if (!f.IsLiteral && !f.IsInitOnly)
                {
                    list.Add((f, f.GetValue(null)));
                }
            }
        }
        return list;
    }

    /// <summary>Starts the program anew: engine and game statics reset, an empty save folder and exchange server's used-code file unless a save folder is given.</summary>
    public static string Start(string saveFolder = null)
    {
        Engine.Reset();
        foreach (var (field, value) in initialStatics)
        {
            field.SetValue(null, value);
        }
        if (saveFolder == null)
        {
            saveFolder = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
            Environment.SetEnvironmentVariable("EXCHANGE_CODES_USED", saveFolder + "-exchange-used.txt");
        }
        Directory.CreateDirectory(saveFolder);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saveFolder);
        Commands.Start();
        return saveFolder;
    }

    /// <summary>From a new start to the main menu: the opening story plays out, Login, the opening tutorial's hints.</summary>
    public static void ToMain()
    {
        Do("tick 200", "click PanelLogin.loginBtn");
        for (int i = 0; i < 40 && Commands.Find("PlayTutorial.goPortait") != null; i++)
        {
            Do("click PlayTutorial.goPortait", "tick 3");
        }
    }

    /// <summary>Runs host commands, one a line; returns what they printed.</summary>
    public static List<string> Do(params string[] lines)
    {
        return lines.SelectMany(line => Commands.Run(line) ?? new List<string>()).ToList();
    }
}
