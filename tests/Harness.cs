using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The program in this process, started as play/ starts it: Match3Application and its real states
// over the start's scene, on a data folder of its own. Match3Application allows one instance a
// process, so each start first puts the game's and the stand-ins' statics back as they were when
// the tests were loaded (the engine's own are reset by the scene).
public static class Harness
{
    static readonly List<KeyValuePair<FieldInfo, object>> s_statics = new List<KeyValuePair<FieldInfo, object>>();

    [ModuleInitializer]
    internal static void TakeStatics()
    {
        IEnumerable<Type> types = typeof(Match3Application).Assembly.GetTypes().Concat(typeof(Engine).Assembly.GetTypes())
            .Where(t => !t.Name.Contains('<') && !t.ContainsGenericParameters).Append(typeof(SingletonMonoBehaviour<AudioController>));
        foreach (Type type in types)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!field.IsLiteral)
                {
                    s_statics.Add(new KeyValuePair<FieldInfo, object>(field, field.GetValue(null)));
                }
            }
        }
    }

    public static void Start(string data = null, string network = null)
    {
        // The stand-ins' read-only records are emptied (the engine's own by its reset); the other
        // statics take their first values again, arrays copied, empty collections and the player
        // made anew.
        foreach (KeyValuePair<FieldInfo, object> s in s_statics)
        {
            object value = s.Value;
            if (s.Key.IsInitOnly)
            {
                if (value is IList list && !list.IsFixedSize && !s.Key.DeclaringType.FullName.StartsWith("UnityEngine."))
                {
                    list.Clear();
                }
                continue;
            }
            if (value is Array array)
            {
                value = array.Clone();
            }
            else if (value is ICollection collection && collection.Count == 0 || value is LocalUser)
            {
                value = Activator.CreateInstance(value.GetType());
            }
            s.Key.SetValue(null, value);
        }
        if (network != null)
        {
            Application.internetReachability = Enum.Parse<NetworkReachability>(network, true);
        }
        Engine.DataFolder = data ?? StartTests.NewData();
        Host.Start(typeof(Match3Application));
        // The second frame reads the saved statistics on a pool thread, and the start-up waits for
        // them: here the frames run faster than a thread starts, so the start waits for it.
        Engine.Step();
        for (int i = 0; i < 3000 && LocalUser.Current.GameStatistics == null; i++)
        {
            System.Threading.Thread.Sleep(10);
        }
    }

    // A start on the values saved by save, run to the map (a player past stage 1 passes the login
    // screen first).
    public static void Map(Action save = null)
    {
        string data = StartTests.NewData();
        if (save != null)
        {
            StartTests.Save(data, save);
        }
        Start(data);
        Run("wait 1");
        if (UIWindowManager.Singleton.IsVisible<UILogin>())
        {
            Run("click UILogin/StartBtn");
        }
    }

    // The commands' output with the program's log, as a run of play/ prints them.
    public static string Run(string commands)
    {
        return Capture(output =>
        {
            foreach (string line in commands.Split(';'))
            {
                if (line.Trim().Length > 0)
                {
                    Host.Execute(line.Trim(), output);
                }
            }
        });
    }

    // What the work writes, with the program's log printed meanwhile.
    internal static string Capture(Action<TextWriter> work)
    {
        TextWriter stdout = Console.Out, stderr = Console.Error;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        Console.SetError(output);
        try
        {
            work(output);
        }
        finally
        {
            Console.SetOut(stdout);
            Console.SetError(stderr);
        }
        return output.ToString();
    }
}
