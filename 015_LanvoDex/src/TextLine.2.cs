/*
 * Holds a list of items with a size and an enabled flag. It renders as the concatenation of each
 * item's string form, in list order.
 */
using System;
using System.Text;
using System.Collections;

internal class TextLine
{
    private ArrayList items = new ArrayList();

    private float size;

    private Boolean isEnabled;

    public float GetSize()
    {
        return size;
    }

    public void SetSize(float value)
    {
        size = value;
    }

    public void SetIsEnabled(bool value)
    {
        isEnabled = value;
    }

    public System.Collections.ArrayList GetItems()
    {
        return items;
    }

    // Methods
    public override string ToString()
    {
        StringBuilder s = new StringBuilder();
        foreach (object item in GetItems())
        {
            // A null entry throws NullReferenceException; an empty list gives an empty string.
            s.Append(item.ToString());
        }
        return s.ToString();
    }
}
