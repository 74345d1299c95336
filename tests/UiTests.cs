/*
 * Tests the main menu, level select, HUD, pause menu, camera toggle, touch controls and win panel
 * through click and key commands. The asserts check button names, label texts, the time scale and
 * the active scene. ReachExit moves the player into the exit portal and waits for the level to
 * complete. Label reads the caption of a button.
 */
using System.Linq;
using GraviJump.Core;
using GraviJump.Gameplay.Level;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GraviJump.Tests.Game;

namespace GraviJump.Tests
{
    public class UiTests
    {
        [Fact]
        public void MainMenuShowsTheVersionAndPlayOpensTheLevelGrid()
        {
            Load("MainMenu");
            Assert.Equal("v1.0.0", Text("VersionLabel"));
            // Only these two buttons exist before Play is clicked, so the level grid is not
            // showing yet.
            Assert.Equal(new[] { "PlayButton", "QuitButton" }, Buttons());

            Run("click PlayButton");
            var levels = Object.FindObjectsByType<Button>(FindObjectsSortMode.None).Where(b => b.name.StartsWith("Level")).ToArray();
            Assert.Equal(new[] { "Level1Button", "Level2Button", "Level3Button" }, levels.Select(b => b.name));
            Assert.Equal(new[] { "First Flip", "Upside Down", "Ceiling Walk" }, levels.Select(b => b.GetComponentInChildren<TMP_Text>().text));
            Assert.All(levels, b => Assert.False(b.transform.Find("Thumb").GetComponent<Image>().enabled));

            Run("click BackButton");
            // Back removes the level buttons. Reopening the grid must still send Level2Button to
            // the Level2 scene.
            Assert.DoesNotContain("Level1Button", Buttons());
            Run("click PlayButton", "click Level2Button");
            Assert.Equal("Level2", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void QuitEndsTheRun()
        {
            Load("MainMenu");
            Run("click QuitButton");
            // Quit only sets the host's flag, and Load clears it again for the next test.
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void HudShowsTheLevelNameARunningTimerAndTheDeaths()
        {
            // The values fit 60 frames per second: 61 frames show 1.0 s and 30 more show 1.5 s.
            // The timer reads minutes, seconds and tenths.
            Load("Level2", 61);
            Assert.Equal("Upside Down", Text("LevelName"));
            Assert.Equal("00:01.0", Text("Timer"));
            Assert.Equal("Deaths 0", Text("Deaths"));
            Run("wait 30");
            Assert.Equal("00:01.5", Text("Timer"));
        }

        [Fact]
        public void EscapePausesAndResumesAndRReloads()
        {
            Load("Level1", 30);
            // Paused after 30 frames, the timer stays at 0.5 s through the next 30 frames because
            // the time scale is 0.
            Run("key Escape", "wait 30");
            Assert.Equal(0f, Time.timeScale);
            Assert.Equal("Paused", Text("Title"));
            Assert.Equal("00:00.5", Text("Timer"));

            Run("key Escape");
            Assert.Equal(1f, Time.timeScale);
            Assert.Null(Text("Title"));

            // Resume must restore the time scale, just as a second Escape does.
            Run("key Escape", "click ResumeButton");
            Assert.Equal(1f, Time.timeScale);

            Run("key R");
            // R reloads the level, so the run timer restarts near zero.
            Assert.True(LevelManager.Instance.RunTime < 0.05f);
            Run("key Escape", "click MenuButton");
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }

        [Fact]
        public void CameraButtonTogglesTheWholeMapAndFollowingThePlayer()
        {
            Load("Level1", 1);
            var camera = Find<Camera>();
            Assert.Equal("Cam: Map", Label("CameraToggleButton"));
            // Map mode starts zoomed out to show the whole level. Follow mode uses a fixed size of
            // 4 and is held at the left edge, where the player starts.
            Assert.Equal(7.81f, camera.orthographicSize, 2);

            Run("click CameraToggleButton");
            Assert.Equal("Cam: Follow", Label("CameraToggleButton"));
            Assert.Equal(4f, camera.orthographicSize);
            Assert.Equal(6.61f, camera.transform.position.x, 2); // the level's left edge + half the view's width

            Run("click CameraToggleButton");
            Assert.Equal("Cam: Map", Label("CameraToggleButton"));
            // Back in map mode, the camera centres on the level at x 12.5.
            Assert.Equal(12.5f, camera.transform.position.x, 2);
        }

        [Fact]
        public void TouchPauseButtonShowsOnlyWhileTheGameRuns()
        {
            Load("Level1", 1);
            Assert.Contains("PauseButton", Buttons());
            // The stick base starts inactive, yet its scale of 0.8 and alpha of 0.9 are already
            // set.
            var stick = Find<Canvas>().transform.Find("TouchControls").Find("StickBase");
            Assert.False(stick.gameObject.activeSelf);
            Assert.Equal(0.8f, stick.localScale.x, 3);
            Assert.Equal(0.9f, stick.GetComponent<CanvasGroup>().alpha, 3);

            Run("click PauseButton");
            Assert.Equal(0f, Time.timeScale);
            // Pausing hides the pause button itself.
            Assert.DoesNotContain("PauseButton", Buttons());
        }

        [Fact]
        public void WinPanelRoutesToTheNextLevelTheSameOneOrTheMenu()
        {
            Load("Level3", 60);
            ReachExit();
            // Level3 has no later level, so its win panel offers no Next button.
            Assert.DoesNotContain("NextButton", Buttons());
            Run("click ReplayButton");
            Assert.Equal("Level3", SceneManager.GetActiveScene().name);
            Assert.False(LevelManager.Instance.LevelComplete);

            Load("Level1", 60);
            ReachExit();
            Run("click NextButton");
            Assert.Equal("Level2", SceneManager.GetActiveScene().name);
            // Next must put the time scale back to 1, because the win set it to 0.
            Assert.Equal(1f, Time.timeScale);

            ReachExit();
            Run("click MenuButton");
            Assert.Equal(SceneRouter.MainMenuScene, SceneManager.GetActiveScene().name);
        }

        /// <summary>Puts the player into the exit portal once the level has started.</summary>
        private static void ReachExit()
        {
            Run("wait 1");
            Player.transform.position = Find<ExitPortal>().transform.position;
            // Waits five frames so the completion is registered before it is asserted.
            Run("wait 5");
            Assert.True(LevelManager.Instance.LevelComplete);
        }

        /// <summary>
        /// Single fails the test if no button, or more than one, has that name.
        /// </summary>
        private static string Label(string button)
            => Object.FindObjectsByType<Button>(FindObjectsSortMode.None).Single(b => b.name == button).GetComponentInChildren<TMP_Text>().text;
    }
}
