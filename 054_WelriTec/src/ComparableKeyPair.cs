/// <summary>
/// Sorted dictionary whose keys are comparable.
/// </summary>
internal class ComparableKeyPair<TKey, TValue> : SortedArrayDictionary<TKey, TValue>
    where TKey : System.IComparable
{
    #region Constructors

    public ComparableKeyPair()
    {
    }
    #endregion Constructors
}
