/*
 * Maps each gravity direction to a unit vector, its opposite and a z rotation in degrees; the
 * player's motor and animator build their movement frame from the vector.
 */
using UnityEngine;

namespace GraviJump.Gameplay
{
    public static class GravityDirectionExtensions
    {
        /// <summary>
        /// The table is indexed by the enum's integer value, so Down, Up, Left and Right must be 0
        /// to 3 in this order; any other value makes ToVector2 throw IndexOutOfRangeException.
        /// </summary>
        private static readonly Vector2[] Vectors =
        {
            Vector2.down,
            Vector2.up,
            Vector2.left,
            Vector2.right,
        };

        public static Vector2 ToVector2(this GravityDirection direction)
        {
            return Vectors[(int)direction];
        }

        public static GravityDirection Opposite(this GravityDirection direction)
        {
            switch (direction)
            {
                case GravityDirection.Down:
                    return GravityDirection.Up;
                case GravityDirection.Up:
                    return GravityDirection.Down;
                case GravityDirection.Left:
                    return GravityDirection.Right;
                case GravityDirection.Right:
                    return GravityDirection.Left;
                // Values outside the four named cases fall back to Down.
                default:
                    return GravityDirection.Down;
            }
        }

        public static float ToZRotation(this GravityDirection direction)
        {
            switch (direction)
            {
                case GravityDirection.Up:
                    return 180f;
                case GravityDirection.Right:
                    // Turning local down (0,-1) by 90° counterclockwise gives (1,0), which is
                    // Right gravity.
                    return 90f;
                case GravityDirection.Left:
                    return -90f;
                default:
                    return 0f;
            }
        }
    }
}
