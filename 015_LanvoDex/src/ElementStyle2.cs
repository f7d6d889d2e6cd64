/*
 * A plain mutable pair of an integer index and a text label, with no checks; the label stays null
 * until it is set.
 */
using System;
using System.Drawing.Text;

class ElementStyle2
{
    private int index;

    private string label;

    internal int Index
    {
        get
        {
            return this.index;
        }
        set
        {
            this.index = value;
        }
    }

    internal string Label
    {
        get
        {
            return this.label;
        }
        set
        {
            this.label = value;
        }
    }
}
