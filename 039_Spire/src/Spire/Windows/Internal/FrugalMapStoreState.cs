/*
 * Store result states: Success or one of five storage forms, ThreeObjectMap through Hashtable.
 */
namespace Spire.Windows.Internal
{
    internal enum FrugalMapStoreState
    {
        Success,
        ThreeObjectMap,
        SixObjectMap,
        Array,
        SortedArray,
        Hashtable
    }
}
