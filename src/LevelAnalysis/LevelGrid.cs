using System.Collections.Generic;
using GraviJump.Gameplay;

namespace GraviJump.LevelAnalysis
{
    // One physical pad in grid terms: its direction, the cells it covers, and
    // its anchor. Several pads can share one anchor cell.
    public readonly struct PadEntry
    {
        public readonly GravityDirection Dir;
        public readonly int[] Cells; // x + y*width; cells carrying this pad
        public readonly int AnchorX;
        public readonly int AnchorY;
        public PadEntry(GravityDirection dir, int[] cells, int anchorX, int anchorY)
        {
            Dir = dir;
            Cells = cells;
            AnchorX = anchorX;
            AnchorY = anchorY;
        }
    }

    // The solver's input: solid, hazard and exit cells, spawn, start gravity
    // and gravity pads.
    public sealed class LevelGrid
    {
        public readonly int Width;
        public readonly int Height;

        readonly bool[] _solid;
        readonly bool[] _hazard;
        readonly bool[] _exit;

        // Pads by cell: cell index -> indices into Pads. Two pads on the same
        // cell with different directions are two distinct pads, both returned.
        readonly List<int>[] _padsAt; // null = no pads on this cell

        public List<int> PadsAt(int x, int y) => InBounds(x, y) ? _padsAt[CellIndex(x, y)] : null;

        public int SpawnX;
        public int SpawnY;
        public GravityDirection StartGravity;
        public readonly List<PadEntry> Pads = new List<PadEntry>();

        public LevelGrid(int width, int height)
        {
            Width = width;
            Height = height;
            int n = width * height;
            _solid = new bool[n];
            _hazard = new bool[n];
            _exit = new bool[n];
            _padsAt = new List<int>[n];
        }

        public bool InBounds(int x, int y) => x >= 0 && x < Width && y >= 0 && y < Height;

        public int CellIndex(int x, int y) => (y * Width) + x;

        public bool IsSolid(int x, int y) => InBounds(x, y) && _solid[CellIndex(x, y)];

        public bool IsHazard(int x, int y) => InBounds(x, y) && _hazard[CellIndex(x, y)];

        public bool IsExitCell(int x, int y) => InBounds(x, y) && _exit[CellIndex(x, y)];

        // not solid and not hazardous - exit cells count as free.
        public bool IsFree(int x, int y) => InBounds(x, y) && !_solid[CellIndex(x, y)] && !_hazard[CellIndex(x, y)];

        public void SetSolid(int x, int y, bool v = true)
        {
            if (InBounds(x, y))
                _solid[CellIndex(x, y)] = v;
        }

        // Hazard cells are not solid, but they are not free either.
        public void SetHazard(int x, int y, bool v = true)
        {
            if (InBounds(x, y))
                _hazard[CellIndex(x, y)] = v;
        }

        public void SetExit(int x, int y, bool v = true)
        {
            if (InBounds(x, y))
                _exit[CellIndex(x, y)] = v;
        }

        // Returns the pad's index in Pads. Cells outside the grid are dropped.
        public int AddPad(GravityDirection dir, IList<int> cells, int anchorX, int anchorY)
        {
            int index = Pads.Count;
            var valid = new List<int>();
            for (int i = 0; i < cells.Count; i++)
            {
                int c = cells[i];
                if (c < 0 || c >= _padsAt.Length)
                    continue;
                (_padsAt[c] ??= new List<int>()).Add(index);
                valid.Add(c);
            }
            Pads.Add(new PadEntry(dir, valid.ToArray(), anchorX, anchorY));
            return index;
        }

        // Convenience: a single-cell pad at an explicit position. The anchor
        // doubles as the pad's only cell.
        public void SetPad(int x, int y, GravityDirection dir)
        {
            if (InBounds(x, y))
                AddPad(dir, new[] { CellIndex(x, y) }, x, y);
        }
    }
}
