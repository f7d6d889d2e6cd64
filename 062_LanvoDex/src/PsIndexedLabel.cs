/*
 * Holds an index, a label and a value string, each set once by the constructor and read through
 * its getter. The constructor stores its arguments exactly as given, null strings included.
 */
using System;

internal class PsIndexedLabel
{
    private readonly string value;

    private readonly int index;

    private readonly string label;

    /// <summary>
    /// The parameter order is index, label, value, which differs from the order of the field
    /// declarations.
    /// </summary>
    public PsIndexedLabel(int index, string label, string value)
    {
        this.index = index;
        this.label = label;
        this.value = value;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public int Index()
    {
        return index;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Label()
    {
        return label;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public string Value()
    {
        return value;
    }
}
