/*
 * Reads bytes in order from a fixed array and gathers parsed numbers into keyed groups. AddValue
 * appends boxed ints or doubles to the open group, and EndGroup files that list under its key in
 * the Hashtable and opens a new one; a repeated key makes Hashtable.Add throw ArgumentException.
 */
using System;
using System.Collections;

internal class ValueGroupCollector
{
    readonly byte[] data;

    private int position;

    Hashtable groups = new Hashtable();

    private ArrayList currentValues = new ArrayList();

    public ValueGroupCollector(byte[] data)
    {
        this.data = data;

    }
    public Hashtable Groups()
    {
        return groups;

    }
    public bool IsAtEnd()
    {
        return position >= data.Length;

    }
    public byte ReadByte()
    {
        if (position >= data.Length)
        {
            throw new InvalidOperationException("");
        }
        byte[] array = data;
        return array[position++];

    }
    public void AddValue(int value)
    {
        currentValues.Add(value);

    }
    public void AddValue(double value)
    {
        currentValues.Add(value);

    }
    public void EndGroup(int key)
    {
        groups.Add(key, currentValues);
        currentValues = new ArrayList();

    }
}
