internal partial interface IElementSet
{
    /// <summary>
    /// Returns the element stored at the given index of the set.
    /// </summary>
    ElementBase GetItem(int index);
}
