/*
 * Classifies where point2 lies relative to point1 into eight directions. It uses screen
 * orientation, in which a smaller Y is Up.
 */
using System;
using System.Windows;

namespace Sytazo.Algorithm.MathLibrary
{
    public enum Direction
    {
        Nodirection,
        Up,
        Down,
        Left,
        Right,
        LeftUp,
        LeftDown,
        RightUp,
        RightDown
    }

    public class DirectionCompute
    {
        public static Direction JudgeDirection(Point point1, Point point2)
        {
            //judge direction according to the need of graph programming
            if (Math.Abs(point2.X - point1.X) < MathHelper.Zero && point2.Y < point1.Y)
            {
                return Direction.Up;
            }
            if (Math.Abs(point2.X - point1.X) < MathHelper.Zero && point2.Y > point1.Y)
            {
                return Direction.Down;
            }
            if (point2.X < point1.X && Math.Abs(point2.Y - point1.Y) < MathHelper.Zero)
            {
                return Direction.Left;
            }
            if (point2.X > point1.X && Math.Abs(point2.Y - point1.Y) < MathHelper.Zero)
            {
                return Direction.Right;
            }
            if (point2.X < point1.X && point2.Y < point1.Y)
            {
                return Direction.LeftUp;
            }
            if (point2.X < point1.X && point2.Y > point1.Y)
            {
                return Direction.LeftDown;
            }
            if (point2.X > point1.X && point2.Y < point1.Y)
            {
                return Direction.RightUp;
            }
            if (point2.X > point1.X && point2.Y > point1.Y)
            {
                return Direction.RightDown;
            }
            // Only exactly equal points reach here. Any other pair matches a check above; for
            // example, (0,0) to (0.000001,0) is Right.
            return Direction.Nodirection;
        }
    }
}
