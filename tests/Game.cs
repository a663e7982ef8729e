using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The game as example/ builds it, from a new start: no objects, prefs or Android calls, time running.
static class Game
{
    /// <summary>
    /// Engine, prefs and TimeDown.Instance are static and outlive scene loads, so every test starts
    /// here and parallel runs are off for this assembly. Releasing the host drops any drag left
    /// over from an earlier test.
    /// </summary>
    public static void Clean()
    {
        Engine.Reset();
        Host.Release();
        TimeDown.Instance = null;
        Scenes.Register();
    }

    public static void Load(string scene)
    {
        // LoadScene takes effect on the next frame, so one frame runs before anything is looked
        // up.
        SceneManager.LoadScene(scene);
        Engine.Frame();
    }

    public static BeginUI Begin()
    {
        Load("Begin");
        return Find<BeginUI>();
    }

    // A game started from Begin as a player starts it (ModelChooseOne, Two or Three), by default past the loading screen.
    public static MainMannger Play(string mode, bool clean = true, bool loaded = true)
    {
        if (clean)
        {
            Clean();
        }
        Begin();
        Host.Tap("GameModelOpen");
        Assert.True(Host.Tap(mode));
        Engine.Frame();
        // 5.1 seconds is just past the loading screen. With loaded false the caller sees Main
        // still loading.
        Host.Wait(loaded ? 5.1f : 0);
        return Find<MainMannger>();
    }

    public static T Find<T>() where T : Component => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// This matches any call recorded since Clean or the last Clear, not only the latest one.
    /// </summary>
    public static bool Asked(int code) => Engine.androidCalls.Contains("buy " + code);

    // Frames until the condition holds, at most the seconds given.
    public static bool Until(Func<bool> done, float seconds)
    {
        // Each frame counts as 0.02 seconds, so one second is 50 frames. The condition is checked
        // before each frame and once more at the end.
        for (int i = 0; i < seconds / 0.02f && !done(); i++)
        {
            Engine.Frame();
        }
        return done();
    }

    // The nearest standing thing with the tag among what can be eaten.
    public static GameObject Nearest(MainMannger mm, string tag)
    {
        GameObject best = null;
        foreach (Transform t in mm.canBeEat.transform)
        {
            // Anything at 0.5 or lower is taken as sunk. On a tie the first one found is kept, and
            // null comes back when nothing matches.
            if (t.tag == tag && t.position.y > 0.5f && t.gameObject.activeSelf && (best == null || Distance(t, mm.play) < Distance(best.transform, mm.play)))
            {
                best = t.gameObject;
            }
        }
        return best;
    }

    static float Distance(Transform t, GameObject to) => (t.position - to.transform.position).magnitude;

    // The hole's centre over the thing, on the ground.
    public static void Over(GameObject hole, GameObject thing)
    {
        hole.transform.position = new Vector3(thing.transform.position.x, hole.transform.position.y, thing.transform.position.z);
    }

    /// <summary>
    /// Only private instance fields declared on the target's own type are found. A wrong name makes
    /// GetField return null and the call throw.
    /// </summary>
    public static T Get<T>(object target, string field) => (T)target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

    public static void Set(object target, string field, object value) => target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// This uses the same short date format that J6 compares the stored sign-in date with.
    /// </summary>
    public static string Yesterday => DateTime.Now.AddDays(-1).ToShortDateString();

}
