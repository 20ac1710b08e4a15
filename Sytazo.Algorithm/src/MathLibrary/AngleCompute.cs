/*
 * Measures signed angles in degrees, in (-180,180] as Vector.AngleBetween returns them, between
 * two lines or between a line and the x or y axis. A line has two directions, so each method
 * measures from both Vector1 and Vector2 of the first line and returns the pair in ascending
 * order.
 */
using System.Windows;

namespace Sytazo.Algorithm.MathLibrary
{
    public class AngleCompute
    {
        public double[] AngleBetweenTwoLine(Line line1, Line line2)
        {
            var angle1 = Vector.AngleBetween(line1.Vector1(), line2.Vector1());
            var angle2 = Vector.AngleBetween(line1.Vector2(), line2.Vector1());
            // For example, (0,0)-(1,0) against (0,0)-(0,1) gives 90 and -90, returned as {-90,90}.
            if (angle1 <= angle2)
            {
                return new[] { angle1, angle2 };
            }
            return new[] { angle2, angle1 };

        }

        public double[] AngleBetweenLineAndX(Line line)
        {
            var xline = new Line(new Point(0, 0), new Point(1, 0));
            var angle1 = Vector.AngleBetween(line.Vector1(), xline.Vector1());
            var angle2 = Vector.AngleBetween(line.Vector2(), xline.Vector1());
            if (angle1 <= angle2)
            {
                return new[] { angle1, angle2 };
            }
            return new[] { angle2, angle1 };
        }

        public double[] AngleBetweenLineAndY(Line line)
        {
            var yline = new Line(new Point(0, 0), new Point(0, 1));
            var angle1 = Vector.AngleBetween(line.Vector1(), yline.Vector1());
            var angle2 = Vector.AngleBetween(line.Vector2(), yline.Vector1());
            if (angle1 <= angle2)
            {
                return new[] { angle1, angle2 };
            }
            return new[] { angle2, angle1 };
        }

    }
}
