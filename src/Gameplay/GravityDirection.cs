namespace GraviJump.Gameplay
{
    /// <summary>
    /// Where gravity pulls. The order matters: GravityDirectionExtensions indexes its vector table
    /// with it and NavigabilitySolver packs it into two bits.
    /// </summary>
    public enum GravityDirection
    {
        Down,
        Up,
        Left,
        Right,
    }
}
