/*
 * Tests and constructions on infinite lines, mostly from the {a,b,c} of Line.LineExpression. They
 * cover perpendiculars, reflections, perpendicular, parallel, coincident and crossing tests,
 * segment crossing points and angle bisectors. Tests compare coefficient products against the
 * absolute tolerance MathHelper.Zero. Since a and b are coordinate differences, their strictness
 * depends on how long the defining segments are. Relation chains the tests in a fixed order.
 */
using System;
using System.Windows;

namespace Sytazo.Algorithm.MathLibrary
{
    public enum LineRelation
    {
        Vertical,
        Parallel,
        Intersect,
        CoinCide,
        DifferentPlanes
    }

    public class LineCompute
    {
        public static Line VerticalLine(Line line, Point linePoint)
        {
            var lineExpression = line.LineExpression();

            // Only exactly equal points return null. Nearly equal ones fall into the vertical case
            // below.
            if (line.Point1 == line.Point2)
            {
                return null;
            }

            if (Math.Abs(line.Point1.X - line.Point2.X) < MathHelper.Zero)
            {
                return new Line(0, 1, -linePoint.Y);
            }
            if (Math.Abs(line.Point1.Y - line.Point2.Y) < MathHelper.Zero)
            {
                return new Line(1, 0, -linePoint.X);
            }
            var divideK = lineExpression[1] / lineExpression[0];
            // The original slope is -a/b, so the perpendicular's is b/a. The line k·x - y + (y0 -
            // k·x0) = 0 passes through linePoint. For (0,0)-(1,1) through (1,0), this gives y = -x
            // + 1.
            return new Line(divideK, -1, linePoint.Y - divideK * linePoint.X);
        }

        public static Line SymmetricLineAboutPoint(Line line, Point basePoint)
        {
            var lineExpression = line.LineExpression();
            var a = (lineExpression[0]);
            var b = (lineExpression[1]);
            var c = (lineExpression[2]);
            // Reflecting through the point maps (x,y) to (2px-x, 2py-y). Putting that into
            // ax+by+c=0 gives these coefficients.
            return new Line(-a, -b, 2 * a * basePoint.X + 2 * b * basePoint.Y + c);
        }

        public static Line SymmetricLineAboutLine(Line baseLine, Line line)
        {
            var symmetricPoint1 = PointsCompute.SymmetricPointAboutLine(line.Point1, baseLine);
            var symmetricPoint2 = PointsCompute.SymmetricPointAboutLine(line.Point2, baseLine);
            return new Line(symmetricPoint1, symmetricPoint2);
        }

        public static bool IsVertical(Line line1, Line line2)
        {
            var abc1 = line1.LineExpression();
            var a1 = abc1[0];
            var b1 = abc1[1];
            var abc2 = line2.LineExpression();
            var a2 = abc2[0];
            var b2 = abc2[1];
            // Perpendicular means the normals (a,b) have a zero dot product. A degenerate line's
            // normal (0,0) therefore tests perpendicular to any line.
            return Math.Abs(a1 * a2 + b1 * b2) < MathHelper.Zero;
        }

        public static bool IsParallel(Line line1, Line line2)
        {
            var abc1 = line1.LineExpression();
            var a1 = abc1[0];
            var b1 = abc1[1];
            var c1 = abc1[2];
            var abc2 = line2.LineExpression();
            var a2 = abc2[0];
            var b2 = abc2[1];
            var c2 = abc2[2];
            // A zero determinant a1·b2-a2·b1 plus at least one nonzero other minor separates
            // parallel lines from coincident ones.
            return Math.Abs(a1 * b2 - a2 * b1) < MathHelper.Zero &&
                (Math.Abs(a1 * c2 - a2 * c1) > MathHelper.Zero || Math.Abs(b1 * c2 - b2 * c1) > MathHelper.Zero);
        }

        public static bool IsCoinCide(Line line1, Line line2)
        {
            var abc1 = line1.LineExpression();
            var a1 = abc1[0];
            var b1 = abc1[1];
            var c1 = abc1[2];
            var abc2 = line2.LineExpression();
            var a2 = abc2[0];
            var b2 = abc2[1];
            var c2 = abc2[2];
            return Math.Abs(a1 * b2 - a2 * b1) < MathHelper.Zero &&
                Math.Abs(a1 * c2 - a2 * c1) < MathHelper.Zero && Math.Abs(b1 * c2 - b2 * c1) < MathHelper.Zero;
        }

        public static bool IsIntersect(Line line1, Line line2)
        {
            var abc1 = line1.LineExpression();
            var a1 = abc1[0];
            var b1 = abc1[1];
            var abc2 = line2.LineExpression();
            var a2 = abc2[0];
            var b2 = abc2[1];
            return Math.Abs(a1 * b2 - a2 * b1) > MathHelper.Zero;
        }

        public static Point? IntersectPoint(Line line1, Line line2)
        {
            if (!IsIntersect(line1, line2))
            {
                return null;
            }
            var abc1 = line1.LineExpression();
            var a1 = abc1[0];
            var b1 = abc1[1];
            var c1 = abc1[2];
            var abc2 = line2.LineExpression();
            var a2 = abc2[0];
            var b2 = abc2[1];
            var c2 = abc2[2];
            // Cramer's rule: (0,0)-(2,2) and (0,2)-(2,0) give {2,-2,0} and {-2,-2,4}, determinant
            // -8, and the point (1,1).
            var pointX = (b1 * c2 - b2 * c1) / (a1 * b2 - a2 * b1);
            var pointY = (c1 * a2 - c2 * a1) / (a1 * b2 - a2 * b1);
            var point = new Point(pointX, pointY);
            // The point must also lie within both segments, checked by IsMiddlePoint along each
            // segment's wider axis.
            if (PointsCompute.IsMiddlePoint(line1.Point1, line1.Point2, point) && PointsCompute.IsMiddlePoint(line2.Point1, line2.Point2, point))
            {
                return point;
            }
            return null;
        }

        public static LineRelation Relation(Line line1, Line line2)
        {
            // Order matters here: perpendicular lines also cross, so they report Vertical, not
            // Intersect.
            if (IsVertical(line1, line2))
            {
                return LineRelation.Vertical;
            }
            if (IsParallel(line1, line2))
            {
                return LineRelation.Parallel;
            }
            if (IsIntersect(line1, line2))
            {
                return LineRelation.Intersect;
            }
            if (IsCoinCide(line1, line2))
            {
                return LineRelation.CoinCide;
            }
            // For finite inputs, this is reached only when a determinant or minor equals
            // MathHelper.Zero exactly, because the tests above use strict comparisons on either
            // side of it.
            return LineRelation.DifferentPlanes;
        }

        /// <summary>
        /// Bisects the angle between line1's and line2's directions (Vector1), through the point
        /// where the lines cross. Parallel lines give the line midway between them; coincident or
        /// degenerate lines give null.
        /// </summary>
        public static Line AngleBisector(Line line1, Line line2)
        {
            var vector1 = line1.Vector1();
            var vector2 = line2.Vector1();
            if (vector1.Length < MathHelper.Zero || vector2.Length < MathHelper.Zero || IsCoinCide(line1, line2))
            {
                return null;
            }
            if (IsParallel(line1, line2))
            {
                // The midpoint of line1.Point1 and its foot on line2 lies halfway between the
                // parallels, and the result runs along vector1 from there.
                var middlePoint = PointsCompute.MiddlePoint(line1.Point1, PointsCompute.VerticalPointAboutLine(line2, line1.Point1));
                return new Line(middlePoint, middlePoint + vector1);
            }
            var abc1 = line1.LineExpression();
            var abc2 = line2.LineExpression();
            var denominator = abc1[0] * abc2[1] - abc2[0] * abc1[1];
            var crossPoint = new Point((abc1[1] * abc2[2] - abc2[1] * abc1[2]) / denominator,
                (abc1[2] * abc2[0] - abc2[2] * abc1[0]) / denominator);
            vector1.Normalize();
            vector2.Normalize();
            // The sum of the unit directions bisects the angle: (0,0)-(1,0) and (0,0)-(0,1) give
            // the line through (0,0) and (1,1). Reversing either line's points selects the other
            // bisector.
            return new Line(crossPoint, crossPoint + vector1 + vector2);
        }
    }
}
