/*
 * Tests the navigability solver on maps written as rows of text, turned into grids by the
 * example's AnalysisGrid. In these maps S is the spawn, E is the exit and ^ is a pad. The tests
 * check whether the exit can be reached, how each pad is classed, and the route from spawn to
 * exit.
 */
using System.Linq;
using GraviJump.Example;
using GraviJump.LevelAnalysis;
using Xunit;

namespace GraviJump.Tests
{
    public class LevelAnalysisTests
    {
        /// <summary>
        /// Builds a grid from the rows and solves it, also returning the route. The route is null
        /// when the exit can't be reached.
        /// </summary>
        private static NavResult Solve(out System.Collections.Generic.List<PathStep> path, params string[] map)
            => new NavigabilitySolver().SolveWithPath(GameScenes.AnalysisGrid(map), out path);

        [Fact]
        public void ThePadsTheExampleMapNeedsAreEssentialAndTheRouteRunsFromSpawnToExit()
        {
            var grid = GameScenes.AnalysisGrid(GameScenes.Map);
            var result = new NavigabilitySolver().SolveWithPath(grid, out var path);

            Assert.True(result.ExitReachable);
            Assert.Equal(2, result.EssentialPadCount);
            Assert.Equal((grid.SpawnX, grid.SpawnY), (path[0].X, path[0].Y));
            Assert.True(grid.IsExitCell(path[^1].X, path[^1].Y));
            // Solving without a path must reach the same number of states, so asking for the path
            // does not change the search.
            Assert.Equal(result.ReachableStates, new NavigabilitySolver().Solve(grid).ReachableStates);
        }

        [Fact]
        public void APadOffTheRouteIsRedundantAndASealedOneUnreachable()
        {
            var result = Solve(out var path,
                "###########",
                "#     #   #",
                "#     # ^ #",
                "#^ S E#   #",
                "###########");

            // The pad beside the spawn can be reached but isn't needed. The pad behind the wall
            // column is sealed off.
            Assert.Equal(new[] { PadClass.Unreachable, PadClass.RedundantForExit }, result.Pads.Select(p => p.Class));
            Assert.NotNull(path);
        }

        [Fact]
        public void APadReachedWhileTheExitIsNotIsExitUnreachableWithNoRoute()
        {
            var result = Solve(out var path,
                "#######",
                "#   # #",
                "#   # #",
                "#^S #E#",
                "#######");

            Assert.False(result.ExitReachable);
            // A wall column seals the exit away from the spawn, so the single pad can be reached
            // but leads to no route.
            Assert.Equal(PadClass.ExitUnreachable, result.Pads.Single().Class);
            Assert.Null(path);
        }

        [Fact]
        public void AHazardAcrossTheOnlyWayBlocksTheExit()
        {
            var grid = GameScenes.AnalysisGrid(new[]
            {
                "#########",
                "#       #",
                "#       #",
                "#S     E#",
                "#########",
            });
            Assert.True(new NavigabilitySolver().Solve(grid).ExitReachable);

            // Hazards on every open cell of column 4, rows 1 to 3, cut the only corridor that the
            // plain map left open.
            for (int y = 1; y <= 3; y++)
                grid.SetHazard(4, y);

            Assert.False(new NavigabilitySolver().Solve(grid).ExitReachable);
        }
    }
}
