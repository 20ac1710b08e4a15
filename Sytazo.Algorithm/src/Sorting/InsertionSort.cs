/*
 * Sorts an IList in place by insertion, using a comparer.
 */
using System;
using System.Collections.Generic;

namespace Sytazo.Algorithm.Sorting
{
    public class InsertionSort : SortAlgorithm
    {
        /// <summary>
        /// Insertion Sort run time:T(n)=Θ(n^2)
        /// </summary>
        public override void Sort<T>(IList<T> list, IComparer<T> comparer)
        {
            if (list == null)
            {
                throw new ArgumentNullException("list");
            }
            if (comparer == null)
            {
                throw new ArgumentNullException("comparer");
            }

            var length = list.Count;
            // Lists of zero or one element skip the loop.
            for (var j = 1; j < length; j++)
            {
                var current = list[j];
                var i = j - 1;
                // The strict > 0 stops at equal elements, so equal items keep their order. For
                // example, [3,1,2] becomes [1,3,2] at j=1, then [1,2,3].
                while (i >= 0 && comparer.Compare(list[i], current) > 0)
                {
                    list[i + 1] = list[i];
                    i--;
                }
                list[i + 1] = current;
            }
        }

    }
}
