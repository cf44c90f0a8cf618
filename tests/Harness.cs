using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the experience in the player's scenes, with the scripts' static flags cleared.</summary>
static class Harness
{
    static string url;

    public static string Url { get { return url ?? (url = Player.StartServer()); } }

    /// <summary>A new player, run until zone 0 shows the name screen.</summary>
    public static Player Start(bool cardboard = false)
    {
        ResetStatics();
        Player player = new Player(Url, cardboard);
        player.Wait(5f);
        return player;
    }

    /// <summary>An empty engine for objects built by the test.</summary>
    public static void Empty()
    {
        ResetStatics();
        Engine.Reset();
    }

    public static void ResetStatics()
    {
        foreach (Type type in typeof(Init).Assembly.GetTypes().Where(t => !t.Name.Contains("<")))
            foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                if (!field.IsLiteral && !field.IsInitOnly && !field.Name.Contains("<"))
                    field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
    }

    /// <summary>Runs the player in steps of 0.1 s until the condition holds or the time is up.</summary>
    public static bool WaitFor(Player player, Func<bool> condition, float seconds)
    {
        for (float t = 0; !condition(); t += 0.1f)
        {
            if (t >= seconds) return false;
            player.Wait(0.1f);
        }
        return true;
    }

    public static GameObject Find(string path) { return Engine.FindAny(path); }

    public static T Get<T>(string path) { return Find(path).GetComponent<T>(); }
}
