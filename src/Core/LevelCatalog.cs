namespace GraviJump.Core
{
    /// <summary>
    /// The levels in play order: the scene each one loads and the name the UI shows.
    /// </summary>
    public static class LevelCatalog
    {
        public readonly struct Entry
        {
            public readonly string SceneName;
            public readonly string DisplayName;

            public Entry(string sceneName, string displayName)
            {
                SceneName = sceneName;
                DisplayName = displayName;
            }
        }

        private static readonly Entry[] Levels =
        {
            new Entry("Level1", "First Flip"),
            new Entry("Level2", "Upside Down"),
            new Entry("Level3", "Ceiling Walk"),
        };

        public static int Count => Levels.Length;

        public static Entry Get(int index) => Levels[index];

        /// <summary>The catalog index of the scene, or -1 when it is not a level.</summary>
        public static int IndexOfScene(string sceneName)
        {
            for (int i = 0; i < Levels.Length; i++)
            {
                if (Levels[i].SceneName == sceneName)
                    return i;
            }
            return -1;
        }
    }
}
