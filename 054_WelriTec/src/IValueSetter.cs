/// <summary>
/// Writes a value at an index into the given SortedObjectCollection.
/// </summary>
internal interface IValueSetter
{
    void SetValue(SortedObjectCollection collection, int index, object value);
}
