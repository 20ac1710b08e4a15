/*
 * Extension methods that sort a list with a chosen ISortAlgorithm, by natural order or by
 * comparer, and forward directly to it.
 */
using System.Collections.Generic;

namespace Sytazo.Algorithm.Sorting
{
    public static class SortExtensions
    {
        /// <typeparam name="T">T must implement IComparable</typeparam>
        public static void Sort<T>(this IList<T> list, ISortAlgorithm algorithm) where T : System.IComparable<T>
        {
            algorithm.Sort(list);
        }

        public static void Sort<T>(this IList<T> list, IComparer<T> comparer, ISortAlgorithm algorithm)
        {
            algorithm.Sort(list, comparer);
        }
    }
}
