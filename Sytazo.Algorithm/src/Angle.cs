/*
 * Converts angles between radians and degrees by scaling through one full turn, where 2π radians
 * equal 360 degrees.
 */
using System;

namespace Sytazo.Algorithm
{
    public static class Angle
    {
        public static double FromRadianToDegree(double angleInRadian)
        {
            return angleInRadian / 2 / Math.PI * 360;
        }

        public static double FromDegreeToRadian(double angleInDegree)
        {
            return (angleInDegree / 360) * 2 * Math.PI;
        }
    }
}
