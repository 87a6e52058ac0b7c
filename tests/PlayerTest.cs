using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test is a new run of the game with no saved preferences: the statics that the engine, the scripts and the host keep start again.
public abstract class PlayerTest
{
    /// <summary>
    /// Values of every writable static field in the assemblies of UISettings, GameObject and
    /// Player, taken on first use of this class; NewRun writes them back.
    /// </summary>
    static readonly Dictionary<FieldInfo, object> startValues = new[] { typeof(UISettings), typeof(GameObject), typeof(Player) }
        .SelectMany(t => t.Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
        .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)).Where(f => !f.IsInitOnly && !f.IsLiteral)
        .ToDictionary(f => f, f => f.GetValue(null));

    protected PlayerTest()
    {
        // A fixed culture keeps parsed and printed numbers alike.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        // All tests share this folder, which is why parallel runs are switched off.
        Directory.SetCurrentDirectory(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "MacJongTests")).FullName);
        File.Delete("PlayerPrefs.txt");
        NewRun();
    }

    protected static void NewRun()
    {
        foreach (KeyValuePair<FieldInfo, object> field in startValues)
            field.Key.SetValue(null, field.Value);
    }

    protected static void Run(params string[] commands)
    {
        foreach (string command in commands)
            Player.Run(command);
    }

    // The widget's line of the Player's "show", null while it is hidden
    protected static string Show(string widget) => Player.Run("show").Split('\n').FirstOrDefault(line => line == widget || line.StartsWith(widget + " "));
}
