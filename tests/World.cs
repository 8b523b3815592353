// The tests' scene-building helper: a fresh world on the example's host, the scenes the tests load,
// and frame stepping.
using System;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class World
{
    // A fresh world whose main menu has loaded (GameSettings awake).
    public static void New()
    {
        Host.Start();
        Gate.gates.Clear();
        Chest.rng = Gate.rng = -1;
        Engine.Step();
    }

    // Steps frames until done() holds, failing after seconds of game time.
    public static void Until(Func<bool> done, float seconds = 30)
    {
        for (int i = 0; !done(); i++)
        {
            Assert.True(i * Engine.FrameTime < seconds, "timed out");
            Engine.Step();
        }
    }

    // Clicks the middle of the screen (the help image) and steps a frame.
    public static void Click()
    {
        Input.Click(new Vector3(Screen.width / 2, Screen.height / 2, 0));
        Engine.Step();
    }
}
