#nullable disable
using System.Collections;

internal interface IIndexedMap
{
    /// <summary>
    /// <para>Gets an element associated with the specified index.</para>
    /// </summary>
    /// <param name="index"><para>
    /// The element's index.
    /// </para></param>
    /// <returns><para>
    /// The correspond element.
    /// </para></returns>
    object GetByIndex(int index);

    /// <summary>
    /// <para>Gets an element with the specified key.</para>
    /// </summary>
    /// <param name="key"><para>
    /// The element's key.
    /// </para></param>
    /// <returns><para>
    /// The correspond element.
    /// </para></returns>
    object Peek(int key);

    /// <summary>
    /// <para>Sets an element to the entry at the specified index.</para>
    /// </summary>
    /// <param name="index"><para>
    /// The entry's index.
    /// </para></param>
    /// <param name="value"><para>
    /// The element's value.
    /// </para></param>
    void SetByIndex(int index, object value);

    /// <summary>
    /// <para>Gets a collection whose values are sorted by the key and are parallel to the
    /// entries.</para>
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    System.Collections.SortedList SortedValues();
}
