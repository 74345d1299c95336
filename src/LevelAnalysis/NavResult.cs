/*
 * Holds the output of NavigabilitySolver: a route as PathStep values, one PadVerdict per pad, and
 * a NavResult that bundles them. NavResult records whether the exit is reachable, how many states
 * were visited, and the verdicts. Its counting properties scan Pads each time, so they reflect
 * exactly the classes the solver assigned.
 */
using System.Collections.Generic;
using GraviJump.Gameplay;

namespace GraviJump.LevelAnalysis
{
    // A route step: grid cell plus the gravity the character holds on it.
    public readonly struct PathStep
    {
        public readonly int X;
        public readonly int Y;
        public readonly GravityDirection Gravity;
        public PathStep(int x, int y, GravityDirection g)
        {
            X = x;
            Y = y;
            Gravity = g;
        }
        /// <summary>
        /// Shows the gravity as a letter: a step at (3,5) under Up gravity prints "(3,5)^". A value
        /// outside the four directions prints "?".
        /// </summary>
        public override string ToString() => $"({X},{Y}){GravityLetter(Gravity)}";

        private static string GravityLetter(GravityDirection g) => g switch
        {
            GravityDirection.Down => "v",
            GravityDirection.Up => "^",
            GravityDirection.Left => "<",
            GravityDirection.Right => ">",
            _ => "?"
        };
    }

    /// <summary>
    /// X and Y are the pad's anchor, so pads that share an anchor get verdicts with the same
    /// coordinates, told apart only by Dir.
    /// </summary>
    public readonly struct PadVerdict
    {
        public readonly int X;
        public readonly int Y;
        public readonly GravityDirection Dir;
        public readonly PadClass Class;
        public PadVerdict(int x, int y, GravityDirection dir, PadClass cls)
        {
            X = x;
            Y = y;
            Dir = dir;
            Class = cls;
        }
        public override string ToString() => $"pad({X},{Y}) {Dir} → {Class}";
    }

    public sealed class NavResult
    {
        public readonly bool ExitReachable;
        /// <summary>
        /// This counts distinct (cell, gravity) states from the search with no pad skipped, so one
        /// cell can count up to four times.
        /// </summary>
        public readonly int ReachableStates;
        public readonly IReadOnlyList<PadVerdict> Pads;
        public NavResult(bool exitReachable, int reachableStates, IReadOnlyList<PadVerdict> pads)
        {
            ExitReachable = exitReachable;
            ReachableStates = reachableStates;
            Pads = pads;
        }

        public int DeadPadCount => Count(PadClass.Unreachable);

        public int RedundantPadCount => Count(PadClass.RedundantForExit);

        // Pads the level actually needs to reach the exit.
        public int EssentialPadCount => Count(PadClass.EssentialForExit);

        /// <summary>
        /// This is a linear scan on every call. Pads classed ExitUnreachable fall in none of the
        /// three counts above.
        /// </summary>
        private int Count(PadClass cls)
        {
            int count = 0;
            for (int i = 0; i < Pads.Count; i++)
                if (Pads[i].Class == cls)
                    count++;
            return count;
        }
    }
}
