using System.Collections.Generic;
using GraviJump.Gameplay;
using GraviJump.Gameplay.Level;

namespace GraviJump.LevelAnalysis
{
    // Breadth-first search over (cell, gravity) states of a LevelGrid.
    // Supported states step sideways or jump (up to JumpUpCells against
    // gravity, optionally one cell sideways per step). Unsupported states fall
    // along gravity, with a one-cell sideways snap when both cells are free.
    // Pads are classified by re-running the search with that pad left out.
    public sealed class NavigabilitySolver
    {
        public int JumpUpCells = 3;

        // State encoding: ((y * width + x) << 2) | gravity.
        const int NoSkip = -1; // no pad skipped; also ends a parent chain

        int _current; // state being expanded, for parent-chain recording
        Dictionary<int, int> _parents;

        /// <summary>Per-pad classification for every pad in grid.Pads.</summary>
        public NavResult Solve(LevelGrid grid)
        {
            var reach = Reachability(grid, skipPad: NoSkip);
            bool exit = AnyExitReached(grid, reach);
            return Verdicts(grid, reach, exit);
        }

        /// <summary>Same classification. In addition, the first route found to
        /// the exit is rebuilt as a grid path, with the start cell first and
        /// the exit cell last. The path is null when no route exists.</summary>
        public NavResult SolveWithPath(LevelGrid grid, out List<PathStep> path)
        {
            var parents = new Dictionary<int, int>();
            var reach = Reachability(grid, skipPad: NoSkip, parents: parents);
            bool exit = AnyExitReached(grid, reach);
            path = exit ? Trace(grid, reach, parents) : null;
            return Verdicts(grid, reach, exit);
        }

        NavResult Verdicts(LevelGrid grid, HashSet<int> reach, bool exitReachable)
        {
            var verdicts = new List<PadVerdict>(grid.Pads.Count);
            for (int i = 0; i < grid.Pads.Count; i++)
            {
                var pad = grid.Pads[i];
                PadClass cls;
                if (!PadReached(grid, reach, pad))
                {
                    cls = PadClass.Unreachable;
                }
                else if (!exitReachable)
                {
                    cls = PadClass.ExitUnreachable;
                }
                else
                {
                    // Re-search without this pad: if the exit is still reached,
                    // the pad is redundant, otherwise it is essential.
                    var reachWithoutPad = Reachability(grid, skipPad: i);
                    cls = AnyExitReached(grid, reachWithoutPad)
                        ? PadClass.RedundantForExit
                        : PadClass.EssentialForExit;
                }
                verdicts.Add(new PadVerdict(pad.AnchorX, pad.AnchorY, pad.Dir, cls));
            }
            return new NavResult(exitReachable, reach.Count, verdicts);
        }

        // --- core ----------------------------------------------------------

        static int Encode(LevelGrid grid, int x, int y, GravityDirection dir)
            => (((y * grid.Width) + x) << 2) | (int)dir;

        // Expansion of supported, falling, and jump states. skipPad: assume
        // that pad absent, used by the "what if it weren't there" re-search.
        HashSet<int> Reachability(LevelGrid grid, int skipPad,
            Dictionary<int, int> parents = null)
        {
            var visited = new HashSet<int>();
            var queue = new Queue<int>();
            _parents = parents;

            var startDir = EffectiveGravity(grid, grid.SpawnX, grid.SpawnY,
                grid.StartGravity, skipPad);
            int start = Encode(grid, grid.SpawnX, grid.SpawnY, startDir);
            visited.Add(start);
            queue.Enqueue(start);
            _parents?.Add(start, NoSkip);

            while (queue.Count > 0)
            {
                int state = queue.Dequeue();
                _current = state;
                var dir = (GravityDirection)(state & 3);
                int cell = state >> 2;
                int x = cell % grid.Width, y = cell / grid.Width;
                var (gx, gy) = GravVec(dir);
                var (lx, ly) = (-gy, gx); // local sideways axis (90 deg CCW)

                if (grid.IsSolid(x + gx, y + gy))
                {
                    // Standing on something: step sideways, or jump.
                    TryEnqueue(grid, visited, queue, x + lx, y + ly, dir, skipPad);
                    TryEnqueue(grid, visited, queue, x - lx, y - ly, dir, skipPad);
                    ExpandJump(grid, visited, queue, x, y, dir, skipPad);
                    continue;
                }

                // Free of support: move along the current gravity, snapping
                // one local step to grip a corner. The both-free guard keeps
                // the diagonal from cutting through a solid corner.
                TryEnqueue(grid, visited, queue, x + gx, y + gy, dir, skipPad);
                bool stepFree = grid.IsFree(x + gx, y + gy);
                if (stepFree && grid.IsFree(x + lx, y + ly))
                    TryEnqueue(grid, visited, queue, x + gx + lx, y + gy + ly, dir, skipPad);
                if (stepFree && grid.IsFree(x - lx, y - ly))
                    TryEnqueue(grid, visited, queue, x + gx - lx, y + gy - ly, dir, skipPad);
            }

            return visited;
        }

        // Depth-first search from a grounded state. Each step moves one cell
        // against gravity, optionally one cell sideways as well, up to
        // JumpUpCells steps. Every cell the search reaches becomes a candidate
        // state.
        void ExpandJump(LevelGrid grid, HashSet<int> visited, Queue<int> queue, int x, int y, GravityDirection g, int skipPad)
        {
            var (gx, gy) = GravVec(g);
            // (ux,uy) = against gravity = -(gx,gy) (exact inverse).
            int ux = -gx, uy = -gy;
            var (sx, sy) = (-gy, gx); // one sideways step (90 deg CCW) + its mirror.
            var jumpVisited = new HashSet<int>();
            var stack = new Stack<(int x, int y, int up)>();
            stack.Push((x, y, 0));
            jumpVisited.Add(y * grid.Width + x);
            while (stack.Count > 0)
            {
                var (cx, cy, up) = stack.Pop();
                if (up >= JumpUpCells)
                    continue;
                // Straight up, then up+side (both signs) - free cells only.
                bool clear = grid.IsFree(cx + ux, cy + uy);
                if (clear)
                    PushJumpStep(grid, visited, queue, jumpVisited, stack,
                        cx + ux, cy + uy, up + 1, g, skipPad);
                if (clear && grid.IsFree(cx + sx, cy + sy))
                    PushJumpStep(grid, visited, queue, jumpVisited, stack,
                        cx + ux + sx, cy + uy + sy, up + 1, g, skipPad);
                if (clear && grid.IsFree(cx - sx, cy - sy))
                    PushJumpStep(grid, visited, queue, jumpVisited, stack,
                        cx + ux - sx, cy + uy - sy, up + 1, g, skipPad);
            }
        }

        void PushJumpStep(LevelGrid grid, HashSet<int> visited, Queue<int> queue,
            HashSet<int> jumpVisited, Stack<(int x, int y, int up)> stack,
            int nx, int ny, int up, GravityDirection g, int skipPad)
        {
            if (!Fits(grid, nx, ny, g))
                return;
            TryEnqueue(grid, visited, queue, nx, ny, g, skipPad);
            if (jumpVisited.Add(ny * grid.Width + nx))
                stack.Push((nx, ny, up));
        }

        void TryEnqueue(LevelGrid grid, HashSet<int> visited, Queue<int> queue, int nx, int ny, GravityDirection incomingG, int skipPad)
        {
            var dir = EffectiveGravity(grid, nx, ny, incomingG, skipPad);
            if (!Fits(grid, nx, ny, dir))
                return;
            int state = Encode(grid, nx, ny, dir);
            if (visited.Add(state))
            {
                queue.Enqueue(state);
                _parents?.Add(state, _current);
            }
        }

        // On a pad cell, the gravity is that pad's direction. Otherwise a pad
        // one cell back along the incoming gravity applies. If that cell is
        // blocked, a pad one cell ahead applies instead, provided that cell is
        // free. The skipped pad is ignored.
        static GravityDirection EffectiveGravity(LevelGrid grid, int x, int y,
            GravityDirection incoming, int skipPad)
        {
            var pads = grid.PadsAt(x, y);
            if (pads != null)
                for (int i = 0; i < pads.Count; i++)
                    if (pads[i] != skipPad)
                        return grid.Pads[pads[i]].Dir;
            var (gx, gy) = GravVec(incoming);
            int bx = x - gx, by = y - gy;
            if (!grid.IsFree(bx, by))
            {
                bx = x + gx;
                by = y + gy;
            }
            var behind = grid.PadsAt(bx, by);
            if (behind != null && grid.IsFree(bx, by))
                for (int i = 0; i < behind.Count; i++)
                    if (behind[i] != skipPad)
                        return grid.Pads[behind[i]].Dir;
            return incoming;
        }

        // --- path reconstruction (SolveWithPath) ----------------------------

        List<PathStep> Trace(LevelGrid grid, HashSet<int> reach, Dictionary<int, int> parents)
        {
            int goal = -1;
            foreach (int state in reach)
            {
                int cell = state >> 2;
                if (grid.IsExitCell(cell % grid.Width, cell / grid.Width))
                {
                    goal = state;
                    break;
                }
            }
            if (goal < 0)
                return null;

            var reversed = new List<PathStep>();
            for (int s = goal; s != NoSkip; s = parents.TryGetValue(s, out var prev) ? prev : NoSkip)
            {
                int cell = s >> 2;
                reversed.Add(new PathStep(cell % grid.Width, cell / grid.Width, (GravityDirection)(s & 3)));
            }
            reversed.Reverse();
            return reversed;
        }

        static bool AnyExitReached(LevelGrid grid, HashSet<int> states)
        {
            foreach (int state in states)
            {
                int cell = state >> 2;
                if (grid.IsExitCell(cell % grid.Width, cell / grid.Width))
                    return true;
            }
            return false;
        }

        // The pad counts as reached when any of its cells carries a reached
        // state, in any gravity.
        static bool PadReached(LevelGrid grid, HashSet<int> states, PadEntry pad)
        {
            for (int c = 0; c < pad.Cells.Length; c++)
            {
                int baseIdx = pad.Cells[c] << 2;
                for (int d = 0; d < 4; d++)
                    if (states.Contains(baseIdx | d))
                        return true;
            }
            return false;
        }

        static bool Fits(LevelGrid grid, int x, int y, GravityDirection g)
        {
            if (!grid.IsFree(x, y))
                return false;
            var (gx, gy) = GravVec(g);
            return grid.IsFree(x + gx, y + gy) || grid.IsFree(x - gx, y - gy);
        }

        static (int, int) GravVec(GravityDirection g) => g switch
        {
            GravityDirection.Down => (0, -1),
            GravityDirection.Up => (0, 1),
            GravityDirection.Left => (-1, 0),
            GravityDirection.Right => (1, 0),
            _ => (0, -1)
        };
    }
}
