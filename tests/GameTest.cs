using System;
using System.Collections.Generic;
using System.IO;
using BRARIVEL.FaceGuess.Systems;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a reset with its own prefs folder, builds the scene through example's code and plays it
/// with the player's frames and taps, as a user would.
/// </summary>
public abstract class GameTest : IDisposable
{
    static readonly string[] PartNames = { "Back Hair", "Front Hair", "Body", "Clothes", "Mouth", "Eyes" };
    readonly TextWriter _out = Console.Out, _error = Console.Error;
    protected readonly StringWriter Log = new StringWriter(), Errors = new StringWriter();
    protected GameController Gc;
    Dictionary<string, string> _remembered;

    protected GameTest()
    {
        Console.SetOut(Log);
        Console.SetError(Errors);
        Player.Reset(Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")));
    }

    protected GameData Data => Gc.gameData;

    /// <summary>Builds the scene and starts the player; prefs set before this are the saved progress.</summary>
    protected void Start()
    {
        Gc = Scene.Build();
        Player.Start();
        Player.Wait(1f);
    }

    public void Dispose()
    {
        Console.SetOut(_out);
        Console.SetError(_error);
        Assert.False(Errors.ToString().Contains("Exception"), Errors.ToString());
    }

    protected void Tap(string name, float wait = 1f)
    {
        Assert.True(Player.Tap(name), "no button " + name + "\n" + Player.Screen());
        Player.Wait(wait);
    }

    protected static bool Shows(string name) => GameObject.Find(name) != null;

    protected static string TextOf(string name) => GameObject.Find(name).GetComponent<Text>().text;

    protected static string SpriteOf(GameObject go) => go.GetComponent<Image>().sprite?.name;

    protected static GameObject Child(string parent, string name)
    {
        foreach (Transform child in GameObject.Find(parent).transform)
        {
            if (child.name == name)
            {
                return child.gameObject;
            }
        }
        return null;
    }

    protected static void WaitFor(Func<bool> condition, float seconds = 10f)
    {
        for (var frames = 0; !condition(); frames++)
        {
            Assert.True(frames < seconds * 60, "timed out\n" + Player.Screen());
            Player.Frame();
        }
    }

    static Dictionary<string, string> Parts(GameObject preview)
    {
        var parts = new Dictionary<string, string>();
        foreach (Transform child in preview.transform)
        {
            if (Array.IndexOf(PartNames, child.name) >= 0 && child.GetComponent<Image>().enabled)
            {
                parts[child.name] = SpriteOf(child.gameObject);
            }
        }
        return parts;
    }

    /// <summary>Looks at the face to remember, then skips to the guess stage.</summary>
    protected void Remember()
    {
        WaitFor(() => Shows("Preview Remember"));
        Player.Frame();
        _remembered = Parts(GameObject.Find("Preview Remember"));
        Assert.Equal(6, _remembered.Count);
        Tap("Preview Remember");
    }

    /// <summary>The name of the shown preview that does (or does not) match the remembered face.</summary>
    protected string Preview(bool right)
    {
        for (var i = 1; i <= 6; i++)
        {
            var preview = GameObject.Find("Preview " + i);
            if (preview == null)
            {
                continue;
            }
            var parts = Parts(preview);
            var matches = parts.Count > 0;
            foreach (var part in parts)
            {
                matches &= _remembered[part.Key] == part.Value;
            }
            if (matches == right)
            {
                return preview.name;
            }
        }
        throw new Exception("no such preview\n" + Player.Screen());
    }

    protected void Pick(bool right) => Tap(Preview(right));

    /// <summary>Plays a round: right picks, then a miss if fewer than four.</summary>
    protected void Round(int rightPicks)
    {
        Remember();
        for (var i = 0; i < rightPicks; i++)
        {
            Pick(true);
        }
        if (rightPicks < 4)
        {
            Pick(false);
            WaitFor(() => Shows("No Thanks"));
        }
    }

    /// <summary>A game of the given score ended with No Thanks.</summary>
    protected void Game(int score)
    {
        Tap("Play");
        for (; score >= 4; score -= 4)
        {
            Round(4);
        }
        Round(score);
        Tap("No Thanks", 2f);
    }

    protected static void SetPrefs(params (string key, int value)[] values)
    {
        foreach (var (key, value) in values)
        {
            ObscuredPrefs.SetInt(key, value);
        }
    }
}
