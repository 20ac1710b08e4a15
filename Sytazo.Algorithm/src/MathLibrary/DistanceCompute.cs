/*
 * Plane distances: from a point to an infinite line, through the foot of the perpendicular, and
 * between two points by the Euclidean formula.
 */
using System;
using System.Windows;

namespace Sytazo.Algorithm.MathLibrary
{
    public class DistanceCompute
    {
        public static double PointToLine(Line line, Point freePoint)
        {
            var middlePoint = PointsCompute.VerticalPointAboutLine(line, freePoint);
            return (freePoint - middlePoint).Length;
        }
        public static double DistanceBetween(Point startPoint, Point endPoint)
        {
            //two point's distance
            return Math.Sqrt(Math.Pow(startPoint.X - endPoint.X, 2) + Math.Pow(startPoint.Y - endPoint.Y, 2));
        }
    }
}
