/*
 * Declares int-keyed value access, key lookup by index, and a SortedList.
 */
using System.Collections;

internal interface BorderCollection
{
    object GetValue(int key);

    object GetKey(int index);

    void SetValue(int key, object value);

    SortedList Table { get; }
}
