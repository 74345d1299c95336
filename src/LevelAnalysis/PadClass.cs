namespace GraviJump.LevelAnalysis
{
    // What a gravity pad means for the level, as NavigabilitySolver judges it.
    public enum PadClass
    {
        Unreachable,      // no reachable state stands on it
        ExitUnreachable,  // reached, but the exit is not reached at all
        RedundantForExit, // the exit is still reached without it
        EssentialForExit, // without it the exit is not reached
    }
}
