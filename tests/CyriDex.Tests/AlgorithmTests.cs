/*
 * Checks the geometry helpers of Sytazo.Algorithm and the insertion sort against hand-worked
 * cases. Each test builds points and lines, calls one group of static compute methods and compares
 * the result with a known answer. Floating results go through Near and Contains with a tolerance
 * of 1e-6 rather than exact equality, and Contains ignores the order in which a method returns its
 * points. Degenerate input is asserted to give null, such as a line given by two equal points,
 * circles that don't meet, identical circles and parallel or coincident lines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Sytazo.Algorithm;
using Sytazo.Algorithm.MathLibrary;
using Sytazo.Algorithm.Sorting;
using Xunit;

namespace CyriDex.Tests
{
    public class AlgorithmTests
    {
        /// <summary>
        /// Measures the length of the difference vector, so any two points 1e-6 or more apart fail
        /// with both shown in the message.
        /// </summary>
        private static void Near(Point expected, Point actual)
        {
            Assert.True((expected - actual).Length < 1e-6, "expected " + expected + " got " + actual);
        }

        /// <summary>
        /// True when any returned point lies within 1e-6 of expected, so the order of the returned
        /// array doesn't matter.
        /// </summary>
        private static bool Contains(IEnumerable<Point> points, Point expected)
        {
            return points.Any(p => (p - expected).Length < 1e-6);
        }

        [Fact]
        public void TwoCirclesGiveTwoPointsOneTouchingPointOrNone()
        {
            // Both answers lie 5 from each centre: (3, 4) gives 9 + 16 = 25 from the origin, and
            // (3 − 7, 4 − 1) = (−4, 3) gives 25 from (7, 1); (4, −3) works the same way.
            var two = IntersectionCompute.TwoCircles(new Point(0, 0), 5, new Point(7, 1), 5);
            Assert.Equal(2, two.Length);
            Assert.True(Contains(two, new Point(3, 4)) && Contains(two, new Point(4, -3)));

            // With both centres on the x axis, 6 apart, the common chord is the vertical line x =
            // 3, and 9 + 16 = 25 gives y = ±4.
            var vertical = IntersectionCompute.TwoCircles(new Point(0, 0), 5, new Point(6, 0), 5);
            Assert.True(Contains(vertical, new Point(3, 4)) && Contains(vertical, new Point(3, -4)));

            // The centres are 4 apart, exactly the sum of the radii, so the circles touch at one
            // point and a single-element array is expected.
            var touching = IntersectionCompute.TwoCircles(new Point(0, 0), 2, new Point(4, 0), 2);
            Assert.Single(touching);
            Near(new Point(2, 0), touching[0]);

            // Null covers three cases: circles too far apart, one circle inside the other, and two
            // identical circles, which share infinitely many points.
            Assert.Null(IntersectionCompute.TwoCircles(new Point(0, 0), 1, new Point(5, 0), 1));
            Assert.Null(IntersectionCompute.TwoCircles(new Point(0, 0), 5, new Point(1, 0), 1));
            Assert.Null(IntersectionCompute.TwoCircles(new Point(0, 0), 5, new Point(0, 0), 5));
        }

        [Fact]
        public void LineAndCircleCrossAtBothPoints()
        {
            // The line y = x meets the circle of radius √2 where 2x² = 2, at x = ±1.
            var points = IntersectionCompute.LineAndCircle(new Line(new Point(0, 0), new Point(1, 1)), new Point(0, 0), Math.Sqrt(2));
            Assert.True(Contains(points, new Point(1, 1)) && Contains(points, new Point(-1, -1)));
            Assert.Null(IntersectionCompute.LineAndCircle(new Line(new Point(1, 1), new Point(1, 1)), new Point(0, 0), 1));
            // The line y = x + 5 lies 5/√2 ≈ 3.54 from the origin, beyond the radius 1, and this
            // miss throws instead of giving null like the degenerate line above.
            Assert.Throws<ArgumentException>(() => IntersectionCompute.LineAndCircle(new Line(new Point(0, 5), new Point(1, 6)), new Point(0, 0), 1));
        }

        [Fact]
        public void PerpendicularLineAndFootPoint()
        {
            var line = new Line(new Point(0, 0), new Point(2, 2));
            // The perpendicular to y = x through (2, 0) is y = 2 − x.
            var perpendicular = LineCompute.VerticalLine(line, new Point(2, 0));
            Assert.True(LineCompute.IsVertical(line, perpendicular));
            Assert.True(PointsCompute.IsOnLine(perpendicular, new Point(2, 0)));
            Assert.Null(LineCompute.VerticalLine(new Line(new Point(1, 1), new Point(1, 1)), new Point(0, 0)));

            // The foot of (2, 0) on y = x is (1, 1); on the horizontal line y = 1 the foot of (3,
            // 7) is straight below it at (3, 1).
            Near(new Point(1, 1), PointsCompute.VerticalPointAboutLine(line, new Point(2, 0)));
            Near(new Point(3, 1), PointsCompute.VerticalPointAboutLine(new Line(new Point(0, 1), new Point(5, 1)), new Point(3, 7)));
            // The distance from (2, 0) to y = x is 2/√2 = √2, compared to 6 decimal places.
            Assert.Equal(Math.Sqrt(2), DistanceCompute.PointToLine(line, new Point(2, 0)), 6);
        }

        [Fact]
        public void ReflectionsOfPointsAndLines()
        {
            // The second argument is mirrored in the first: (2·1 − 3, 2·1 − 2) = (−1, 0); the
            // other way round would give (5, 3).
            Near(new Point(-1, 0), PointsCompute.SymmetricPointAboutPoint(new Point(1, 1), new Point(3, 2)));
            // Here the point comes first and the line second: (2, 0) mirrored in y = x swaps its
            // coordinates.
            Near(new Point(0, 2), PointsCompute.SymmetricPointAboutLine(new Point(2, 0), new Line(new Point(0, 0), new Point(1, 1))));

            // The vertical line x = 1 mirrored in the origin becomes x = −1, which holds (−1, 5).
            var mirrored = LineCompute.SymmetricLineAboutPoint(new Line(new Point(1, 0), new Point(1, 1)), new Point(0, 0));
            Assert.True(PointsCompute.IsOnLine(mirrored, new Point(-1, 5)));

            // The second line, x = 1, is mirrored in the first, y = x, giving y = 1, which holds
            // (7, 1); mirroring the other way would give y = 2 − x, which does not.
            var reflected = LineCompute.SymmetricLineAboutLine(new Line(new Point(0, 0), new Point(1, 1)), new Line(new Point(1, 0), new Point(1, 1)));
            Assert.True(PointsCompute.IsOnLine(reflected, new Point(7, 1)));
        }

        [Fact]
        public void LineRelationsAndSegmentCrossing()
        {
            var xAxis = new Line(new Point(0, 0), new Point(1, 0));
            // Vertical here means perpendicular, and CoinCide means the same line even though it
            // is given by other points.
            Assert.Equal(LineRelation.Vertical, LineCompute.Relation(xAxis, new Line(new Point(3, 0), new Point(3, 1))));
            Assert.Equal(LineRelation.Parallel, LineCompute.Relation(xAxis, new Line(new Point(0, 2), new Point(1, 2))));
            Assert.Equal(LineRelation.Intersect, LineCompute.Relation(xAxis, new Line(new Point(0, 0), new Point(1, 1))));
            Assert.Equal(LineRelation.CoinCide, LineCompute.Relation(xAxis, new Line(new Point(5, 0), new Point(9, 0))));

            var cross = LineCompute.IntersectPoint(new Line(new Point(0, 0), new Point(2, 2)), new Line(new Point(0, 2), new Point(2, 0)));
            Near(new Point(1, 1), cross.Value);
            // As infinite lines, y = x and y = 3 − x would meet at (1.5, 1.5), but that point lies
            // outside both segments, so the null shows IntersectPoint works on the segments
            // between the given points.
            Assert.Null(LineCompute.IntersectPoint(new Line(new Point(0, 0), new Point(1, 1)), new Line(new Point(3, 0), new Point(4, -1))));
            Assert.Null(LineCompute.IntersectPoint(xAxis, new Line(new Point(0, 2), new Point(1, 2))));
        }

        [Fact]
        public void DirectionUsesScreenCoordinates()
        {
            // Screen coordinates: y grows downwards, so a smaller y is Up and (1, 1) is RightDown.
            Assert.Equal(Direction.Up, DirectionCompute.JudgeDirection(new Point(0, 0), new Point(0, -1)));
            Assert.Equal(Direction.Left, DirectionCompute.JudgeDirection(new Point(0, 0), new Point(-1, 0)));
            Assert.Equal(Direction.RightDown, DirectionCompute.JudgeDirection(new Point(0, 0), new Point(1, 1)));
            Assert.Equal(Direction.LeftUp, DirectionCompute.JudgeDirection(new Point(0, 0), new Point(-1, -1)));
            Assert.Equal(Direction.Nodirection, DirectionCompute.JudgeDirection(new Point(2, 2), new Point(2, 2)));
        }

        [Fact]
        public void AnglesAreInDegreesSmallerFirst()
        {
            var compute = new AngleCompute();
            // Mono's Vector.AngleBetween gives the unsigned angle where WPF's is signed, so only
            // angles of 0 and 180 degrees, the same on both, are checked.
            Assert.Equal(new[] { 0.0, 180.0 }, compute.AngleBetweenLineAndX(new Line(new Point(1, 0), new Point(0, 0))));
            // The line along the y axis and the two horizontal lines that run in opposite
            // directions all give the pair 0, 180, smaller first, so the order of a line's points
            // doesn't change the result.
            Assert.Equal(new[] { 0.0, 180.0 }, compute.AngleBetweenLineAndY(new Line(new Point(0, 0), new Point(0, 3))));
            Assert.Equal(new[] { 0.0, 180.0 }, compute.AngleBetweenTwoLine(new Line(new Point(0, 0), new Point(1, 0)), new Line(new Point(5, 5), new Point(2, 5))));
            // Both conversions are compared to 9 decimal places.
            Assert.Equal(180, Angle.FromRadianToDegree(Math.PI), 9);
            Assert.Equal(Math.PI / 2, Angle.FromDegreeToRadian(90), 9);
        }

        [Fact]
        public void QuadraticSolverRootsAndThrows()
        {
            // x² − 3x + 2 = (x − 1)(x − 2); the roots are expected larger first.
            Assert.Equal(new[] { 2.0, 1.0 }, FormulaCompute.QuadraticsSolute(1, -3, 2));
            // With a = 0 the equation falls back to the linear 2x − 4 = 0 and gives one root; with
            // a and b both 0 it throws DivideByZeroException, and the negative discriminant of x²
            // + 1 throws ArgumentException.
            Assert.Equal(new[] { 2.0 }, FormulaCompute.QuadraticsSolute(0, 2, -4));
            Assert.Throws<DivideByZeroException>(() => FormulaCompute.QuadraticsSolute(0, 0, 1));
            Assert.Throws<ArgumentException>(() => FormulaCompute.QuadraticsSolute(1, 0, 1));
        }

        [Fact]
        public void InsertionSortIsStableAndChecksArguments()
        {
            IList<int> numbers = new List<int> { 5, 3, 9, 1, 3 };
            numbers.Sort(SortAlgorithms.Insertion);
            Assert.Equal(new[] { 1, 3, 3, 5, 9 }, numbers);

            IList<string> words = new List<string> { "bb", "a2", "cc", "a1", "b0" };
            // The comparer looks only at the first character, so a2 before a1 and bb before b0
            // keep their input order, which shows the sort is stable.
            words.Sort(new DelegatedComparer<string>((x, y) => x[0].CompareTo(y[0])), SortAlgorithms.Insertion);
            Assert.Equal(new[] { "a2", "a1", "bb", "b0", "cc" }, words);

            // The ParamName checks pin down which argument each null is reported against.
            Assert.Equal("list", Assert.Throws<ArgumentNullException>(() => SortAlgorithms.Insertion.Sort<int>(null, Comparer<int>.Default)).ParamName);
            Assert.Equal("comparer", Assert.Throws<ArgumentNullException>(() => SortAlgorithms.Insertion.Sort(new List<int>(), null)).ParamName);
        }

        [Fact]
        public void AngleBisectorThroughTheCrossingPoint()
        {
            // Neither segment reaches the crossing (3, 0), so the bisector is built from the
            // infinite lines; they meet at a right angle, giving y = x − 3 through (5, 2).
            var bisector = LineCompute.AngleBisector(new Line(new Point(1, 0), new Point(2, 0)), new Line(new Point(3, 1), new Point(3, 2)));
            Assert.True(PointsCompute.IsOnLine(bisector, new Point(3, 0)));
            Assert.True(PointsCompute.IsOnLine(bisector, new Point(5, 2)));

            // The directions (1, 0) and (−1, 1) are 135° apart; the expected point lies at 67.5°,
            // since tan 67.5° = 1 + √2, so the bisected angle is the one between the given
            // directions, not the 45° one.
            var obtuse = LineCompute.AngleBisector(new Line(new Point(0, 0), new Point(1, 0)), new Line(new Point(0, 0), new Point(-1, 1)));
            Assert.True(PointsCompute.IsOnLine(obtuse, new Point(1, 1 + Math.Sqrt(2))));

            var midway = LineCompute.AngleBisector(new Line(new Point(0, 0), new Point(1, 0)), new Line(new Point(0, 2), new Point(4, 2)));
            // For the parallel lines y = 0 and y = 2 the bisector is the midline y = 1; coincident
            // lines and a line given by two equal points give null.
            Assert.True(PointsCompute.IsOnLine(midway, new Point(10, 1)) && PointsCompute.IsOnLine(midway, new Point(-3, 1)));

            Assert.Null(LineCompute.AngleBisector(new Line(new Point(0, 0), new Point(1, 0)), new Line(new Point(2, 0), new Point(3, 0))));
            Assert.Null(LineCompute.AngleBisector(new Line(new Point(1, 1), new Point(1, 1)), new Line(new Point(2, 0), new Point(3, 0))));
        }
    }
}
