/*
 * Shared, ready-made sorting algorithm instances; here only insertion sort.
 */
namespace Sytazo.Algorithm.Sorting
{
    public static class SortAlgorithms
    {
        public static readonly ISortAlgorithm Insertion = new InsertionSort();
    }
}
