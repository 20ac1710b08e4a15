/*
 * Point constructions in the plane: reflections through a point or across a line, the foot of a
 * perpendicular, and points at a given distance along a line. It also has tests for lying within a
 * segment or on a line.
 */
using System;
using System.Windows;

namespace Sytazo.Algorithm.MathLibrary
{
    public class PointsCompute
    {
        /// <summary>
        /// The base point is the midpoint of the free point and its mirror image: base (1,1) and
        /// free (3,0) give (-1,2).
        /// </summary>
        public static Point SymmetricPointAboutPoint(Point basePoint, Point freePoint)
        {
            //symmetric point's formula
            var pointX = 2 * basePoint.X - freePoint.X;
            var pointY = 2 * basePoint.Y - freePoint.Y;
            return new Point(pointX, pointY);
        }

        public static Point SymmetricPointAboutLine(Point freePoint, Line line)
        {
            var lineExpression = line.LineExpression();
            var a = lineExpression[0];
            var b = lineExpression[1];
            var c = lineExpression[2];
            // Reflection across ax+by+c=0: for the line {1,-1,0}, which is y=x, the point (2,0)
            // maps to (0,2).
            var pointX = ((b * b - a * a) * freePoint.X - 2 * a * b * freePoint.Y - 2 * a * c) / (a * a + b * b);
            var pointY = ((a * a - b * b) * freePoint.Y - 2 * a * b * freePoint.X - 2 * b * c) / (a * a + b * b);
            return new Point(pointX, pointY);
        }

        public static Point VerticalPointAboutLine(Line line, Point freePoint)
        {
            var middlePoint = new Point();
            // If both of the line's points coincide, this horizontal branch wins.
            if (Math.Abs(line.Point1.Y - line.Point2.Y) < MathHelper.Zero)
            {
                //line1 is horizontal,(x,y)==(x,y1)
                middlePoint = new Point(freePoint.X, line.Point1.Y);
            }
            else if (Math.Abs(line.Point1.X - line.Point2.X) < MathHelper.Zero)
            {
                //line1 is vertical,(x,y)==(x1,y)
                middlePoint = new Point(line.Point1.X, freePoint.Y);
            }
            else
            {
                //solute by regression equation
                var slope = (line.Point1.Y - line.Point2.Y) / (line.Point1.X - line.Point2.X);
                var b = line.Point1.Y - slope * line.Point1.X;
                var a = freePoint.X + slope * freePoint.Y;
                // For y = k·x + b, the foot's x is (x0 + k·(y0 - b))/(k²+1). For (0,0)-(1,1) and
                // the point (2,0), this gives (1,1).
                middlePoint.X = (a - slope * b) / (slope * slope + 1);
                middlePoint.Y = slope * middlePoint.X + b;
            }
            return middlePoint;
        }

        /// <summary>
        /// These are the points where the line meets a circle of this radius around freePoint,
        /// which need not lie on the line.
        /// </summary>
        public static Point[] DistancePoint(Line line, Point freePoint, double distance)
        {
            //the junction of freePoint around
            return IntersectionCompute.LineAndCircle(line, freePoint, distance);
        }

        public static bool IsMiddlePoint(Point startPoint, Point endPoint, Point freePoint)
        {
            // Only the coordinate along the wider extent is range-checked, inclusive and without
            // collinearity: segment (0,0)-(4,1) with point (2,100) returns true.
            if (Math.Abs(startPoint.X - endPoint.X) >= Math.Abs(startPoint.Y - endPoint.Y))
            {
                if ((freePoint.X <= endPoint.X && freePoint.X >= startPoint.X) || (freePoint.X >= endPoint.X && freePoint.X <= startPoint.X))
                {
                    return true;
                }
            }
            else
            {
                if ((freePoint.Y <= endPoint.Y && freePoint.Y >= startPoint.Y) || (freePoint.Y >= endPoint.Y && freePoint.Y <= startPoint.Y))
                {
                    return true;
                }
            }
            return false;
        }

        public static bool IsOnLine(Line line, Point freePoint)
        {
            var lineExpression = line.LineExpression();
            var a = lineExpression[0];
            var b = lineExpression[1];
            var c = lineExpression[2];
            // A degenerate line {0,0,0} passes for every point. The residual is not normalised, so
            // the tolerance scales with a and b.
            return Math.Abs((a * freePoint.X + b * freePoint.Y + c) - 0) < MathHelper.Zero;
        }

        public static Point MiddlePoint(Point startPoint, Point endPoint)
        {
            //return the middle point on the line
            return new Point((startPoint.X + endPoint.X) / 2, (startPoint.Y + endPoint.Y) / 2);
        }

    }
}
