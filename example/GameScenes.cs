using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GraviJump.Audio;
using GraviJump.Core;
using GraviJump.Gameplay;
using GraviJump.Gameplay.Hazards;
using GraviJump.Gameplay.Level;
using GraviJump.Gameplay.Player;
using GraviJump.LevelAnalysis;
using GraviJump.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GraviJump.Example
{
    /// <summary>
    /// The host's part of the scenes: builds the main menu and each catalog level in code, with the
    /// serialized fields a scene file would set. Every level is built from the one text map.
    /// </summary>
    public static class GameScenes
    {
        // '#' wall, 'S' spawn marker, '^' / 'v' Up / Down gravity pad, 'E' exit, 'o' projectile
        // flying left. The top row is the ceiling; one character is one unit.
        public static readonly string[] Map =
        {
            "##########################",
            "#              v         #",
            "#                        #",
            "#                        #",
            "#         ###            #",
            "# ###     ###            #",
            "#         ###            #",
            "#         ###            #",
            "#  S   ^  ###       o  E #",
            "##########################",
        };

        public static void Register()
        {
            string version = typeof(LevelManager).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>().InformationalVersion;
            EngineHost.Version = version.Split('+')[0];
            EngineHost.RegisterScene(SceneRouter.MainMenuScene, BuildMainMenu);
            for (int i = 0; i < LevelCatalog.Count; i++)
            {
                string scene = LevelCatalog.Get(i).SceneName;
                EngineHost.RegisterScene(scene, () => BuildLevel(scene));
            }
        }

        /// <summary>A map in the level analysis' terms; grid y grows upwards like the world's.</summary>
        public static LevelGrid AnalysisGrid(string[] map)
        {
            var grid = new LevelGrid(map[0].Length, map.Length);
            foreach (var (x, y, c) in Cells(map))
            {
                if (c == '#') grid.SetSolid(x, y);
                else if (c == 'E') grid.SetExit(x, y);
                else if (c == '^') grid.SetPad(x, y, GravityDirection.Up);
                else if (c == 'v') grid.SetPad(x, y, GravityDirection.Down);
                else if (c == 'S')
                {
                    grid.SpawnX = x;
                    grid.SpawnY = y;
                }
            }
            return grid;
        }

        private static IEnumerable<(int x, int y, char c)> Cells(string[] map)
        {
            for (int row = 0; row < map.Length; row++)
                for (int x = 0; x < map[row].Length; x++)
                    yield return (x, map.Length - 1 - row, map[row][x]);
        }

        private static void BuildMainMenu()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var play = MakeButton("PlayButton", "Play", canvas);
            var quit = MakeButton("QuitButton", "Quit", canvas);
            MakeText("VersionLabel", "", canvas).gameObject.AddComponent<VersionLabel>();

            var root = MakeUi("LevelSelect", canvas);
            MakeText("Title", "Select a level", root.transform);
            var grid = MakeUi("Grid", root.transform).transform;
            var template = MakeButton("LevelButtonTemplate", "Level", grid);
            MakeUi("Thumb", template.transform, typeof(Image));
            template.gameObject.SetActive(false);
            var back = MakeButton("BackButton", "Back", root.transform);

            var menu = new GameObject("MainMenu");
            var panel = menu.AddComponent<LevelSelectPanel>();
            Set(panel, "_root", root);
            Set(panel, "_grid", grid);
            Set(panel, "_buttonTemplate", template);
            Set(panel, "_backButton", back);
            var controller = menu.AddComponent<MainMenuController>();
            Set(controller, "_playButton", play);
            Set(controller, "_quitButton", quit);
            Set(controller, "_levelSelect", panel);
        }

        private static void BuildLevel(string scene)
        {
            var wall = new Sprite("wall");
            Vector2 spawn = Vector2.zero;
            foreach (var (x, y, c) in Cells(Map))
            {
                var at = new Vector3(x, y, 0f);
                if (c == '#')
                    MakeBox("Wall", at, wall, false);
                else if (c == 'S')
                    spawn = at;
                else if (c == '^' || c == 'v')
                    Set(MakeBox("GravityPad", at, new Sprite("pad"), true).AddComponent<GravityPad>(),
                        "_direction", c == '^' ? GravityDirection.Up : GravityDirection.Down);
                else if (c == 'E')
                    MakeBox("ExitPortal", at, new Sprite("exit"), true).AddComponent<ExitPortal>();
                else if (c == 'o')
                {
                    var blob = MakeBox("Projectile", at, new Sprite("blob"), true);
                    blob.GetComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
                    Set(blob.AddComponent<Projectile>(), "_velocity", new Vector2(-0.5f, 0f));
                }
            }

            var player = new GameObject("Player", typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D),
                typeof(PlayerSurfaceCheck), typeof(PlayerMotor), typeof(PlayerInputReader), typeof(PlayerController),
                typeof(PlayerRotator), typeof(PlayerAnimator));
            player.transform.position = spawn;
            player.GetComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
            var animator = player.GetComponent<PlayerAnimator>();
            foreach (var (clip, frames) in new[] { ("idle", 4), ("run", 6), ("jump", 4), ("death", 4), ("land", 3) })
                Set(animator, "_" + clip, Enumerable.Range(0, frames).Select(i => new Sprite(clip + "_" + i)).ToArray());

            new GameObject("LevelManager").AddComponent<LevelManager>();
            var audio = new GameObject("Audio", typeof(AudioSource)).AddComponent<AudioManager>();
            foreach (var clip in new[] { "jump", "flip", "death", "exit" })
                Set(audio, "_" + clip, new AudioClip(clip));
            var camera = new GameObject("Main Camera", typeof(Camera));
            camera.transform.position = new Vector3(0f, 0f, -10f);
            Set(camera.AddComponent<FollowCamera>(), "_followOrtho", 4f);

            BuildLevelCanvas();
            PrintAnalysis(scene);
        }

        private static void BuildLevelCanvas()
        {
            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas)).transform;
            var hud = canvas.gameObject.AddComponent<LevelHud>();
            Set(hud, "_levelNameText", MakeText("LevelName", "", canvas));
            Set(hud, "_timerText", MakeText("Timer", "", canvas));
            Set(hud, "_deathsText", MakeText("Deaths", "", canvas));

            var pauseRoot = MakeUi("PauseMenu", canvas);
            MakeText("Title", "Paused", pauseRoot.transform);
            var pause = canvas.gameObject.AddComponent<PausePanel>();
            Set(pause, "_root", pauseRoot);
            Set(pause, "_resumeButton", MakeButton("ResumeButton", "Resume", pauseRoot.transform));
            Set(pause, "_restartButton", MakeButton("RestartButton", "Restart", pauseRoot.transform));
            Set(pause, "_menuButton", MakeButton("MenuButton", "Menu", pauseRoot.transform));

            var winRoot = MakeUi("WinMenu", canvas);
            MakeText("Title", "Level complete!", winRoot.transform);
            var win = canvas.gameObject.AddComponent<WinPanel>();
            Set(win, "_root", winRoot);
            Set(win, "_statsText", MakeText("Stats", "", winRoot.transform));
            Set(win, "_replayButton", MakeButton("ReplayButton", "Replay", winRoot.transform));
            Set(win, "_nextButton", MakeButton("NextButton", "Next", winRoot.transform));
            Set(win, "_menuButton", MakeButton("MenuButton", "Main Menu", winRoot.transform));

            var touchRoot = MakeUi("TouchControls", canvas);
            MakeUi("StickBase", touchRoot.transform, typeof(Image));
            MakeUi("JumpButton", touchRoot.transform, typeof(Image));
            var touch = canvas.gameObject.AddComponent<TouchControls>();
            Set(touch, "_controlsRoot", touchRoot);
            Set(touch, "_pauseButton", MakeButton("PauseButton", "II", canvas));

            canvas.gameObject.AddComponent<CameraModeToggle>();
        }

        private static void PrintAnalysis(string scene)
        {
            var result = new NavigabilitySolver().SolveWithPath(AnalysisGrid(Map), out var path);
            Console.WriteLine($"Analysis of {scene}: exit {(result.ExitReachable ? "reachable" : "unreachable")}, "
                + $"{result.ReachableStates} reachable states");
            foreach (var pad in result.Pads)
                Console.WriteLine("  " + pad);
            Console.WriteLine("  route: " + (path == null ? "none" : string.Join(" ", path)));
        }

        private static GameObject MakeBox(string name, Vector3 at, Sprite sprite, bool trigger)
        {
            var go = new GameObject(name, typeof(SpriteRenderer), typeof(BoxCollider2D));
            go.transform.position = at;
            go.GetComponent<SpriteRenderer>().sprite = sprite;
            go.GetComponent<BoxCollider2D>().isTrigger = trigger;
            return go;
        }

        private static GameObject MakeUi(string name, Transform parent, params Type[] components)
        {
            var go = new GameObject(name, new[] { typeof(RectTransform) }.Concat(components).ToArray());
            go.transform.SetParent(parent, false);
            return go;
        }

        private static TMP_Text MakeText(string name, string text, Transform parent)
        {
            var label = MakeUi(name, parent, typeof(CanvasRenderer), typeof(TextMeshProUGUI)).GetComponent<TMP_Text>();
            label.text = text;
            return label;
        }

        private static Button MakeButton(string name, string label, Transform parent)
        {
            var button = MakeUi(name, parent, typeof(CanvasRenderer), typeof(Image), typeof(Button)).GetComponent<Button>();
            MakeText("Label", label, button.transform);
            return button;
        }

        /// <summary>Sets a serialized field, as loading a scene file does.</summary>
        private static void Set(object target, string field, object value)
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }
    }
}
