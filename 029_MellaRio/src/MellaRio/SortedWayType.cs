/*
 * Sort algorithm choices 0 to 2, QuickSort first and default.
 */
namespace MellaRio
{
    public enum SortedWayType
    {
        QuickSort,
        HeapSort,
        InsertionSort
    }
}
