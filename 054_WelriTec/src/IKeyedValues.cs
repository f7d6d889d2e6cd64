/*
 * Gives positional access to keys and values, and exposes the whole SortedList through Items.
 */
using System.Collections;

internal interface IKeyedValues
{
    object GetValue(int index);
    object GetKey(int index);
    void SetValue(int index, object value);
    SortedList Items();
}
