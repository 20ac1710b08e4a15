/*
 * Extension helpers for WPF geometry structs: rotating a Vector by degrees, rescaling a Size or
 * Rect to a new width or height while keeping its aspect ratio, bounding a set of points and
 * measuring a Size's diagonal. Each method changes its own copy of the struct and returns it. A
 * small adapter turns a comparison delegate into an IComparer.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace Sytazo.Algorithm
{
    public static class GeographyExtensions
    {
        /// <summary>
        /// Rotate the specified vector.
        /// </summary>
        /// <param name="angle">Degree</param>
        public static Vector Rotate(this Vector v, double angle)
        {
            var r = v.Length;
            if (r == 0)
            {
                return v;
            }
            // k is the signed angle in degrees from v to the x axis, which is minus v's polar
            // angle, so the result's polar angle atan2(Y,X) is v's minus angle: (1,0) rotated by
            // 90 gives about (0,-1).
            var k = Vector.AngleBetween(v, new Vector(1, 0));
            var x = r * Math.Cos((k + angle) * Math.PI / 180);
            var y = -r * Math.Sin((k + angle) * Math.PI / 180);
            return new Vector(x, y);
        }

        public static Size UniformSetWidth(this Size size, double width)
        {
            // Height scales by the same factor as width, so 200x100 set to width 50 gives 50x25.
            var height = width / size.Width * size.Height;
            size.Width = width;
            size.Height = height;
            return size;
        }

        public static Rect UniformSetWidth(this Rect rect, double width)
        {
            var height = width / rect.Width * rect.Height;
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        public static Size UniformSetHeight(this Size size, double height)
        {
            var width = height / size.Height * size.Width;
            size.Width = width;
            size.Height = height;
            return size;
        }

        public static Rect UniformSetHeight(this Rect rect, double height)
        {
            var width = height / rect.Height * rect.Width;
            rect.Width = width;
            rect.Height = height;
            return rect;
        }

        public static Rect GetBounds(this IEnumerable<Point> points)
        {
            // Starting from Rect.Empty means an empty sequence returns Rect.Empty, and the first
            // Union makes a zero-size rect at that point.
            var bounds = Rect.Empty;
            foreach (var point in points)
            {
                bounds.Union(point);
            }
            return bounds;
        }

        public static double GetLength(this Size size)
        {
            var v = new Vector(size.Width, size.Height);
            return v.Length;
        }
    }

    public class DelegatedComparer<T> : IComparer<T>
    {
        private readonly Func<T, T, int> _compare;

        public DelegatedComparer(Func<T, T, int> func)
        {
            this._compare = func;
        }
        public int Compare(T x, T y)
        {
            return _compare.Invoke(x, y);
        }
    }

}
