/*
 * Adds a Label string and an Index to TextBase's text fields; Index reads int.MinValue until it is
 * set.
 */
using System;
using WelriTec.Fields;
using WelriTec.Interface;

internal class IndexedLabel : TextBase
{
    private string label;
    internal int Index
    {
        get { return index; }
        set { index = value; }
    }
    internal string Label
    {
        get { return label; }
        set { label = value; }
    }
    private int index = int.MinValue;
}
