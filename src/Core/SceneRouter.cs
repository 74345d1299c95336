using UnityEngine.SceneManagement;

namespace GraviJump.Core
{
    /// <summary>
    /// Scene changes used by the menus: levels by catalog index, reload, next level, main menu.
    /// </summary>
    public static class SceneRouter
    {
        public const string MainMenuScene = "MainMenu";

        public static void LoadLevelByIndex(int index)
        {
            if (index >= 0 && index < LevelCatalog.Count)
                SceneManager.LoadScene(LevelCatalog.Get(index).SceneName);
        }

        public static void ReloadCurrent()
        {
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }

        public static void LoadMainMenu()
        {
            SceneManager.LoadScene(MainMenuScene);
        }

        /// <summary>Loads the level after the current one, or the main menu after the last.</summary>
        public static void LoadNextLevel()
        {
            if (CurrentHasNextLevel())
                LoadLevelByIndex(CurrentIndex() + 1);
            else
                LoadMainMenu();
        }

        public static bool CurrentHasNextLevel()
        {
            int index = CurrentIndex();
            return index >= 0 && index + 1 < LevelCatalog.Count;
        }

        private static int CurrentIndex() => LevelCatalog.IndexOfScene(SceneManager.GetActiveScene().name);
    }
}
