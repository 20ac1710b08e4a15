/*
 * Solves ax²+bx+c=0 over the reals, and returns the single linear root -c/b when a is near zero.
 */
using System;

namespace Sytazo.Algorithm.MathLibrary
{
    public class FormulaCompute
    {
        public static double[] QuadraticsSolute(double a, double b, double c)
        {
            try
            {
                if (Math.Abs(a - 0) < MathHelper.Zero)
                {
                    if (Math.Abs(b - 0) < MathHelper.Zero)
                    {
                        throw new DivideByZeroException();
                    }
                    return new[] { -c / b };
                }
                var all = b * b - 4 * a * c;
                if (all >= 0)
                {
                    var result1 = (-b + Math.Sqrt(all)) / (2 * a);
                    var result2 = (-b - Math.Sqrt(all)) / (2 * a);
                    // Roots come as {+√, -√}: a=1, b=-3, c=2 gives {2,1}. A double root appears
                    // twice.
                    return new[] { result1, result2 };
                }
                // A negative discriminant throws ArgumentException, and both catch blocks below
                // rethrow unchanged.
                throw new ArgumentException();
            }
            catch (DivideByZeroException)
            {
                throw;
            }
            catch (ArgumentException)
            {
                throw;
            }
        }
    }
}
