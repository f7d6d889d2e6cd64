#nullable disable

internal interface IValueBag
{
    /// <summary>
    /// <para>Gets the value of the item at the specified index.</para>
    /// </summary>
    /// <param name="index"><para>The item index.</para></param>
    /// <returns>
    /// <para>The value of the item at the specified index. If the item is not set at index,
    /// null returned.</para>
    /// </returns>
    object GetItem(int index);

    /// <summary>
    /// <para>Gets the value of the item with the specified key.</para>
    /// </summary>
    /// <param name="key"><para>
    /// The key we are looking up it's value.
    /// </para></param>
    /// <returns><para>
    /// The value. If item with specified key is not exist, null returned.
    /// </para></returns>
    object GetEntry(int key);

    /// <summary>
    /// <para>Sets the item.</para>
    /// </summary>
    /// <param name="index"><para>The index of the item.</para></param>
    /// <param name="value"><para>The value of item.</para></param>
    void SetItem(int index, object value);

    /// <summary>
    /// <para>Finds the value of the item with the specified key.</para>
    /// </summary>
    /// <param name="key"><para>
    /// The key of the item.
    /// </para></param>
    object FindValue(int key);

    /// <summary>
    /// <para>Removes the item at the specified index.</para>
    /// </summary>
    /// <param name="index"><para>The index.</para></param>
    void RemoveAt(int index);
}
