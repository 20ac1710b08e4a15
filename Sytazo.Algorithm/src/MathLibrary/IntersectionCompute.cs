/*
 * Finds where two circles meet, or where a line meets a circle, and returns the points or null.
 * TwoCircles first handles the no-crossing and touching cases. Otherwise it subtracts the circle
 * equations to get the line through both crossing points, then either hands that line to
 * LineAndCircle or does the same substitution inline. LineAndCircle puts y from
 * Line.LineExpression into the circle equation and solves the quadratic with
 * FormulaCompute.QuadraticsSolute.
 */
using System;
using System.Windows;

namespace Sytazo.Algorithm.MathLibrary
{
    public class IntersectionCompute
    {
        public static Point[] TwoCircles(Point center1, double radius1, Point center2, double radius2)
        {
            var d = (center1 - center2).Length;
            //judge if the two circles have any intersection points
            if (d > radius1 + radius2 || d < Math.Abs(radius1 - radius2) || (center1 == center2 && Math.Abs(radius1 - radius2) < MathHelper.Zero))
            {
                return null;
            }
            //when the circles intersect one point or two points
            if (Math.Abs(d - (radius1 + radius2)) < MathHelper.Zero || Math.Abs(d - Math.Abs(radius1 - radius2)) < MathHelper.Zero)
            {
                var middleLine = new Line(center1, center2);
                var inputData = PointsCompute.DistancePoint(middleLine, center1, radius1);
                //judge which one is intersection point
                foreach (var point in inputData)
                {
                    // Of the two candidates, the one whose squared distances match both radii
                    // within MathHelper.Zero is returned. If neither matches, null follows.
                    if (Math.Abs(Math.Pow(point.X - center1.X, 2) + Math.Pow(point.Y - center1.Y, 2) - Math.Pow(radius1, 2)) < MathHelper.Zero
                        && Math.Abs(Math.Pow(point.X - center2.X, 2) + Math.Pow(point.Y - center2.Y, 2) - Math.Pow(radius2, 2)) < MathHelper.Zero)
                    {
                        //the circles intersect at left or right
                        return new[] { point };
                    }
                }
                //the circles intersect at up or down,and return null
                return null;
            }
            //the circles have two intersection points. base circle is circle1 and freeCircle is circle2
            var a = 2 * (center2.X - center1.X);
            // a, b and c come from subtracting circle1's equation from circle2's. For example,
            // centres (0,0) and (6,0) with radius 5 give a=12, b=0, c=-36, so x=3 and the points
            // (3,4) and (3,-4).
            var b = 2 * (center2.Y - center1.Y);
            var c = Math.Pow(radius2, 2) - Math.Pow(radius1, 2) + Math.Pow(center1.X, 2) - Math.Pow(center2.X, 2) + Math.Pow(center1.Y, 2) - Math.Pow(center2.Y, 2);
            if (Math.Abs(a) < MathHelper.Zero && Math.Abs(b) < MathHelper.Zero)
            {
                return null;
            }
            if (Math.Abs(a) < MathHelper.Zero)
            {
                return LineAndCircle(new Line(new Point(1, -c / b), new Point(2, -c / b)), center1, radius1);
            }
            if (Math.Abs(b) < MathHelper.Zero)
            {
                return LineAndCircle(new Line(new Point(-c / a, 1), new Point(-c / a, 2)), center1, radius1);
            }
            //use common point formula for quadratics problems
            var divideA = 1 + Math.Pow(a, 2) / Math.Pow(b, 2);
            // Putting y = (-c - a·x)/b into circle1's equation gives this quadratic in x, whose
            // roots are the crossing points' x values.
            var divideB = 2 * a * c / Math.Pow(b, 2) + 2 * a * center1.Y / b - 2 * center1.X;
            var divideC = Math.Pow(c, 2) / Math.Pow(b, 2) + Math.Pow(center1.X, 2) + Math.Pow(center1.Y, 2) - Math.Pow(radius1, 2) + 2 * center1.Y * c / b;
            var input = FormulaCompute.QuadraticsSolute(divideA, divideB, divideC);
            var point1 = new Point(input[0], ((-c) - a * input[0]) / b);
            var point2 = new Point(input[1], ((-c) - a * input[1]) / b);
            return new[] { point1, point2 };
        }

        public static Point[] LineAndCircle(Line line, Point center, double radius)
        {
            var abc = line.LineExpression();
            var a = abc[0];
            var b = abc[1];
            var c = abc[2];
            if (Math.Abs(a - 0) < MathHelper.Zero && Math.Abs(b - 0) < MathHelper.Zero)
            {
                return null;
            }
            if (Math.Abs(a - 0) < MathHelper.Zero && Math.Abs(b - 0) > MathHelper.Zero)
            {
                var y = -c / b;
                // x is the centre ± the half-chord. If the line misses the circle, the square
                // root's argument is negative and the coordinates are NaN, while the general case
                // below throws ArgumentException.
                var x1 = center.X + Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(y - center.Y, 2));
                var x2 = center.X - Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(y - center.Y, 2));
                return new[] { new Point(x1, y), new Point(x2, y) };
            }
            if (Math.Abs(b - 0) < MathHelper.Zero && Math.Abs(a - 0) > MathHelper.Zero)
            {
                var x = -c / a;
                var y1 = center.Y + Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(x - center.X, 2));
                var y2 = center.Y - Math.Sqrt(Math.Pow(radius, 2) - Math.Pow(x - center.X, 2));
                return new[] { new Point(x, y1), new Point(x, y2) };
            }
            // The same substitution as in TwoCircles: y = (-c - a·x)/b in (x-cx)²+(y-cy)²=r². A
            // tangent line returns the same point twice.
            var divideA = 1 + (a * a) / (b * b);
            var divideB = 2 * a * c / (b * b) + 2 * a * center.Y / b - 2 * center.X;
            var divideC = c * c / (b * b) + 2 * c * center.Y / b - radius * radius + center.X * center.X +
                center.Y * center.Y;
            var input = FormulaCompute.QuadraticsSolute(divideA, divideB, divideC);
            var point1 = new Point(input[0], (-c - a * input[0]) / b);
            var point2 = new Point(input[1], (-c - a * input[1]) / b);
            return new[] { point1, point2 };
        }
    }
}
