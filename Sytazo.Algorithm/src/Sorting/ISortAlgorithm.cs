/*
 * A contract for sorting an IList in place, either by natural order or by a supplied comparer.
 */
using System;
using System.Collections.Generic;

namespace Sytazo.Algorithm.Sorting
{
    public interface ISortAlgorithm
    {
        void Sort<T>(IList<T> list) where T : System.IComparable<T>;
        void Sort<T>(IList<T> list, IComparer<T> comparer);
    }
}
