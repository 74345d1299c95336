using System;
using System.Linq;
using System.Text;
using GraviJump.Gameplay.Level;
using GraviJump.Gameplay.Player;
using TMPro;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GraviJump.Example
{
    /// <summary>
    /// The host: loads the main menu, then reads one command a line from standard input.
    /// </summary>
    public static class Program
    {
        public const string Help =
            "commands: click NAME | key KEY[+KEY] [frames] | wait N | show | help   (keys: Space, Escape, E, R, W, A, S, D, UpArrow, DownArrow, LeftArrow, RightArrow)";

        public static void Main()
        {
            GameScenes.Register();
            EngineHost.LoadScene(Core.SceneRouter.MainMenuScene);
            Console.WriteLine(Help);
            Console.Write(Screen());
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
                Console.Write(Execute(line));
            Console.WriteLine("Bye.");
        }

        /// <summary>Runs one command; returns what it prints.</summary>
        public static string Execute(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return "";
            int count = words.Length > 2 && int.TryParse(words[2], out int n) ? n : 1;
            switch (words[0].ToLowerInvariant())
            {
                case "click" when words.Length > 1:
                    var button = Object.FindObjectsByType<Button>(FindObjectsSortMode.None).FirstOrDefault(b => b.name == words[1]);
                    if (button == null)
                        return $"No visible button named {words[1]}.\n";
                    button.onClick.Invoke();
                    EngineHost.Frame();
                    return "";
                case "key" when words.Length > 1:
                    var keys = words[1].Split('+');
                    bool known = keys.All(key => EngineHost.SetKey(key, true));
                    if (known)
                        EngineHost.RunFrames(count);
                    foreach (var key in keys)
                        EngineHost.SetKey(key, false);
                    return known ? "" : $"Unknown key in {words[1]}.\n{Help}\n";
                case "wait" when words.Length > 1 && int.TryParse(words[1], out int frames):
                    EngineHost.RunFrames(frames);
                    return "";
                case "show":
                    return Screen();
                default:
                    return Help + "\n";
            }
        }

        /// <summary>What the screen shows: scene, texts, buttons, player, camera and time scale.</summary>
        public static string Screen()
        {
            var text = new StringBuilder();
            text.AppendLine($"== {SceneManager.GetActiveScene().name}   time scale {Time.timeScale}");
            var labels = Object.FindObjectsByType<TMP_Text>(FindObjectsSortMode.None)
                .Where(t => t.GetComponentInParent<Button>() == null && t.text != "").Select(t => t.text.Replace("\n", " / "));
            text.AppendLine("texts:   " + string.Join(" | ", labels));
            var buttons = Object.FindObjectsByType<Button>(FindObjectsSortMode.None)
                .Select(b => $"{b.name} [{b.GetComponentInChildren<TMP_Text>()?.text}]");
            text.AppendLine("buttons: " + string.Join("  ", buttons));
            var player = Object.FindFirstObjectByType<PlayerMotor>();
            if (player != null)
            {
                var sprite = player.GetComponent<SpriteRenderer>();
                text.AppendLine($"player:  at {(Vector2)player.transform.position}  gravity {player.CurrentGravity}  "
                    + $"grounded {player.IsGrounded}  rotation {player.transform.eulerAngles.z:F0}  "
                    + $"sprite {sprite.sprite?.name}{(sprite.flipX ? " (flipped)" : "")}");
            }
            var camera = Object.FindFirstObjectByType<FollowCamera>();
            if (camera != null)
                text.AppendLine($"camera:  {camera.CurrentMode}  size {camera.GetComponent<Camera>().orthographicSize:F2}  at {(Vector2)camera.transform.position}");
            return text.ToString();
        }
    }
}
