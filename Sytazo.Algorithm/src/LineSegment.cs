/*
 * A segment with two endpoints fixed at construction. It can give its line equation, its crossing
 * with another segment, or its crossing with a rectangle's edges. The rectangle test runs the
 * segment test on each of the four edges. Near-zero tests use MathHelper.Zero.
 */
using System;
using System.Windows;
using Sytazo.Algorithm.MathLibrary;

namespace Sytazo.Algorithm
{
    public class LineSegment
    {
        public Point P1 { get; private set; }
        public Point P2 { get; private set; }

        /// <summary>
        ///     ax+by+c=0
        /// </summary>
        /// <returns>generalized equation expression {a,b,c}</returns>
        public double[] LineExpression()
        {
            //both points are same
            if (Math.Abs(P1.X - P2.X) < MathHelper.Zero && Math.Abs(P1.Y - P2.Y) < MathHelper.Zero)
            {
                // Coincident endpoints give {0,0,0}, which describes no line.
                return new double[3];
            }
            //x=const
            if (Math.Abs(P1.X - P2.X) < MathHelper.Zero && Math.Abs(P1.Y - P2.Y) > MathHelper.Zero)
            {
                return new[] { 1, 0, -P1.X };
            }
            //y=const
            if (Math.Abs(P1.Y - P2.Y) < MathHelper.Zero && Math.Abs(P1.X - P2.X) > MathHelper.Zero)
            {
                return new[] { 0, 1, -P1.Y };
            }
            // General form through both points: (0,0)-(2,2) gives a=2, b=-2, c=0, that is 2x-2y=0.
            var a = P2.Y - P1.Y;
            var b = P1.X - P2.X;
            var c = P1.X * (P1.Y - P2.Y) + P1.Y * (P2.X - P1.X);
            return new[] { a, b, c };
        }

        public LineSegment(double x1, double y1, double x2, double y2)
            : this(new Point(x1, y1), new Point(x2, y2))
        {
        }

        public LineSegment(Point p1, Point p2)
        {
            P1 = p1;
            P2 = p2;
        }

        public Point? Intersection(LineSegment segment)
        {
            double ua, ub;
            double x1 = P1.X, x2 = P2.X, x3 = segment.P1.X, x4 = segment.P2.X;
            double y1 = P1.Y, y2 = P2.Y, y3 = segment.P1.Y, y4 = segment.P2.Y;
            // numerator is the cross product of the two directions. Near zero means parallel or
            // collinear segments, which report no crossing even when they overlap.
            double numerator = (y4 - y3) * (x2 - x1) - (x4 - x3) * (y2 - y1);
            if (Math.Abs(numerator) < MathHelper.Zero)
                return null;
            ua = ((x4 - x3) * (y1 - y3) - (y4 - y3) * (x1 - x3)) / numerator;
            ub = ((x2 - x1) * (y1 - y3) - (y2 - y1) * (x1 - x3)) / numerator;
            // ua and ub are the positions along this segment and the other one. Both must be in
            // [0,1], endpoints included. For example, (0,0)-(2,2) with (0,2)-(2,0) gives numerator
            // -8, ua=ub=0.5, and the point (1,1).
            if (ua >= 0 && ua <= 1 && ub >= 0 && ub <= 1)
            {
                // Coordinates are cast to int, truncating toward zero, so a crossing at (1.7,-0.4)
                // comes back as (1,0).
                return new Point((int)(x1 + ua * (x2 - x1)), (int)(y1 + ua * (y2 - y1)));
            }
            return null;
        }

        public Point? Intersection(Rect rect)
        {
            var topSegment = new LineSegment(rect.TopLeft, rect.TopRight);
            var leftSegment = new LineSegment(rect.TopLeft, rect.BottomLeft);
            var rightSegment = new LineSegment(rect.TopRight, rect.BottomRight);
            var bottomSegment = new LineSegment(rect.BottomLeft, rect.BottomRight);
            // Edges are tried top, left, right, bottom, and the first hit is returned, so a
            // segment crossing two edges reports the earlier one in this order, not the nearest.
            var point = Intersection(topSegment);
            if (point != null)
            {
                return point.Value;
            }
            point = Intersection(leftSegment);
            if (point != null)
            {
                return point.Value;
            }
            point = Intersection(rightSegment);
            if (point != null)
            {
                return point.Value;
            }
            point = Intersection(bottomSegment);
            if (point != null)
            {
                return point.Value;
            }
            return null;
        }
    }
}
