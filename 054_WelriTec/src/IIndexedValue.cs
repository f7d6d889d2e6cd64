#nullable disable

internal interface IIndexedValue
{
    /// <summary>
    /// <para>Gets the value of the item at the specified index.</para>
    /// </summary>
    /// <param name="index"><para>
    /// The item index.
    /// </para></param>
    /// <returns>
    /// <para>The value of the item at the specified index. If the item is not set at index,
    /// null returned.</para>
    /// </returns>
    object GetValue(int index);
}
