/*
 * Test helper that loads a scene and runs its frames, feeds text commands to the example program,
 * and finds objects, buttons and text by name. A command fails the test unless it returns an empty
 * string. The static constructor registers the scenes before any helper runs. Parallel tests are
 * turned off because all tests share the static EngineHost.
 */
using System.Linq;
using GraviJump.Example;
using GraviJump.Gameplay.Player;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GraviJump.Tests
{
    /// <summary>Drives the example's scenes with the example's own commands.</summary>
    internal static class Game
    {
        static Game()
        {
            GameScenes.Register();
        }

        public static void Load(string scene, int frames = 0)
        {
            // Cleared first so that a quit request left by an earlier test does not carry into
            // this one.
            EngineHost.QuitRequested = false;
            EngineHost.LoadScene(scene);
            EngineHost.RunFrames(frames);
        }

        public static void Run(params string[] commands)
        {
            foreach (var command in commands)
                Assert.Equal("", Program.Execute(command));
        }

        public static T Find<T>() where T : Object => Object.FindFirstObjectByType<T>();

        public static PlayerMotor Player => Find<PlayerMotor>();

        /// <summary>
        /// Lists the name of every Button in the loaded scene, in no particular order.
        /// </summary>
        public static string[] Buttons() => Object.FindObjectsByType<Button>(FindObjectsSortMode.None).Select(b => b.name).ToArray();

        /// <summary>The visible text on the object of that name; null when none shows.</summary>
        public static string Text(string name)
            => Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None).FirstOrDefault(t => t.name == name)?.text;
    }
}
