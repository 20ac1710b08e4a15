/*
 * A base sort that implements natural-order Sort by wrapping each element's CompareTo in a private
 * comparer. It then passes that comparer to the subclass's comparer-based Sort.
 */
using System;
using System.Collections.Generic;

namespace Sytazo.Algorithm.Sorting
{
    public abstract class SortAlgorithm : ISortAlgorithm
    {
        public abstract void Sort<T>(IList<T> list, IComparer<T> comparer);
        public void Sort<T>(IList<T> list) where T : IComparable<T>
        {
            // Each call creates a new comparer.
            Sort(list, new DefaultComparer<T>());
        }

        /// <summary>
        /// create default comparer instance that will invoke element's compareTo method when compare
        /// </summary>
        private class DefaultComparer<TElement> : IComparer<TElement>
            where TElement : IComparable<TElement>
        {
            public int Compare(TElement x, TElement y)
            {
                return x.CompareTo(y);
            }
        }
    }
}
