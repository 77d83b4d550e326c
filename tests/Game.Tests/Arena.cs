// The tests' helper: a fresh arena scene of the start (example/Scene.cs), with the player's character.
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

public static class Arena
{
    // The game's and the plug-ins' static fields as a new run of the game has them, and the contents of their lists.
    static List<(FieldInfo field, object value, object[] items)> initial;

    public static PlayerManager Start(int frames = 10)
    {
        Engine.Reset();
        Random.InitState(1);
        PlayerPrefs.FilePath = Path.Combine(Path.GetTempPath(), "arena-test-prefs-" + System.Environment.ProcessId + ".txt");
        PlayerPrefs.DeleteAll();
        Resources.DataFolder = Scene.DataFolder();
        initial ??= typeof(MainUI).Assembly.GetTypes().Concat(typeof(UILabel).Assembly.GetTypes()).Where(t => !t.ContainsGenericParameters)
            .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            .Where(f => !f.IsLiteral).Select(f => (f, f.GetValue(null), Items(f.GetValue(null)))).ToList();
        foreach (var (field, value, items) in initial)
        {
            if (!field.IsInitOnly) field.SetValue(null, value is System.Array a ? a.Clone() : value);
            if (value is IDictionary d) { d.Clear(); foreach (DictionaryEntry e in items) d.Add(e.Key, e.Value); }
            else if (value is IList l && items != null) { l.Clear(); foreach (var i in items) l.Add(i); }
        }
        Scene.Build();
        Engine.Run(frames);
        return MainUI.Instance.playerManager;
    }

    // What the engine and the game print while the action runs.
    public static string Logged(System.Action action)
    {
        var log = new StringWriter();
        TextWriter console = System.Console.Out;
        System.Console.SetOut(log);
        try { action(); }
        finally { System.Console.SetOut(console); }
        return log.ToString();
    }

    static object[] Items(object v)
    {
        if (v is IDictionary d) { var e = new DictionaryEntry[d.Count]; int n = 0; foreach (DictionaryEntry x in d) e[n++] = x; return e.Cast<object>().ToArray(); }
        return v is IList l && !(v is System.Array) ? l.Cast<object>().ToArray() : null;
    }
}
