/*
 * Keeps an ordered list of style values that can be counted, enumerated and written back as one
 * string.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal partial class CompositeValue : StyleValue, IEnumerable<StyleValue>
{
    /// <summary>
    /// Stores each value with its insertion position, so the first added value gets 0 and the third
    /// gets 2.
    /// </summary>
    public void Add(StyleValue value)
    {
        items.Add(new IndexedValue(value, items.Count));
    }

    public int Count
    {
        get { return items.Count; }
    }

    /// <summary>
    /// Joins the text of each item with no separator, so items "a" and "b" give "ab".
    /// </summary>
    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        foreach (StyleValue item in items)
        {
            builder.Append(item.ToString());
        }
        return builder.ToString();
    }

    /// <summary>
    /// Always reports Custom, whatever the items are.
    /// </summary>
    public override StyleValue.SourceType Kind
    {
        get { return StyleValue.SourceType.Custom; }
    }

    public IEnumerator<StyleValue> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
