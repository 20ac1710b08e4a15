/*
 * An infinite line through two settable points, built from two points or from the coefficients of
 * ax+by+c=0. Vector1 and Vector2 are its two opposite directions. LineExpression converts back to
 * {a,b,c}, the form most of the library works from.
 */
using System;
using System.Windows;

namespace Sytazo.Algorithm.MathLibrary
{
    public class Line
    {
        public Point Point1 { get; set; }
        public Point Point2 { get; set; }

        /// <summary>
        /// constructor define line by two point
        /// </summary>
        /// <param name="linePoint1"></param>
        /// <param name="linePoint2"></param>
        public Line(Point linePoint1, Point linePoint2)
        {
            Point1 = linePoint1;
            Point2 = linePoint2;
        }

        /// <summary>
        /// constructor define line by ax+by+c=0,select two points for creating lines
        /// </summary>
        /// <param name="paramA"></param>
        /// <param name="paramB"></param>
        /// <param name="paramC"></param>
        public Line(double paramA, double paramB, double paramC)
        {
            // Two points on the line are picked. If a is near zero, it is the horizontal y=-c/b at
            // x=0 and 1. If b is near zero, it is the vertical x=-c/a at y=0 and 1. Otherwise x=2
            // and 4 are used, so Line(1,-1,0) gives (2,2) and (4,4).
            if (Math.Abs(paramA - 0) < MathHelper.Zero && Math.Abs(paramB - 0) > MathHelper.Zero)
            {
                Point1 = new Point(0, -paramC / paramB);
                Point2 = new Point(1, -paramC / paramB);
            }
            else if (Math.Abs(paramB - 0) < MathHelper.Zero && Math.Abs(paramA - 0) > MathHelper.Zero)
            {
                Point1 = new Point(-paramC / paramA, 0);
                Point2 = new Point(-paramC / paramA, 1);
            }
            else
            {
                Point1 = new Point(2, (-paramC - 2 * paramA) / paramB);
                Point2 = new Point(4, (-paramC - 4 * paramA) / paramB);
            }
        }

        public Vector Vector1()
        {
            //define vector1
            return new Vector(Point2.X - Point1.X, Point2.Y - Point1.Y);
        }

        public Vector Vector2()
        {
            //define vector2
            return new Vector(Point1.X - Point2.X, Point1.Y - Point2.Y);
        }
        /// <summary>
        /// ax+by+c=0
        /// </summary>
        /// <returns>generalized equation expression {a,b,c}</returns>
        public double[] LineExpression()
        {
            //both points are same
            if (Math.Abs(Point1.X - Point2.X) < MathHelper.Zero && Math.Abs(Point1.Y - Point2.Y) < MathHelper.Zero)
            {
                // Identical points give {0,0,0}, which LineAndCircle answers with null.
                return new double[3];
            }
            //x=const
            if (Math.Abs(Point1.X - Point2.X) < MathHelper.Zero && Math.Abs(Point1.Y - Point2.Y) > MathHelper.Zero)
            {
                // Within MathHelper.Zero the line counts as axis aligned and is written through
                // Point1 alone, as x - Point1.X = 0.
                return new[] { 1, 0, -Point1.X };
            }
            //y=const
            if (Math.Abs(Point1.Y - Point2.Y) < MathHelper.Zero && Math.Abs(Point1.X - Point2.X) > MathHelper.Zero)
            {
                return new[] { 0, 1, -Point1.Y };
            }
            var a = Point2.Y - Point1.Y;
            var b = Point1.X - Point2.X;
            // c makes the equation vanish at Point1: (0,1)-(2,3) gives a=2, b=-2, c=2, so
            // 2x-2y+2=0, which holds at both points.
            var c = Point1.X * (Point1.Y - Point2.Y) + Point1.Y * (Point2.X - Point1.X);
            return new[] { a, b, c };
        }
    }
}
