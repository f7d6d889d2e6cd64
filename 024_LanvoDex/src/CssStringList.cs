/*
 * Holds a list of CSS strings with their surrounding quote characters removed. The list is built
 * either from component values, each read through wiq(), or from plain strings. Values exposes the
 * trimmed list. BuildText renders from the original component values through wir() when they
 * exist, and from the trimmed strings otherwise.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Text;

internal class CssStringList : ComponentValue
{
    private IList<string> values;
    /// <summary>
    /// Stays null when the list is built from plain strings, and BuildText uses that to choose
    /// which list to render.
    /// </summary>
    private IList<ComponentValue2> sourceValues;

    internal CssStringList(IList<ComponentValue2> items)
        : base(ComponentValue2.wiv())
    {
        values = new List<string>();
        sourceValues = items;
        foreach (ComponentValue2 item in items)
        {
            values.Add(item.wiq());
        }
        SetValues(values);
    }

    internal CssStringList(IList<string> items)
        : base(ComponentValue2.wiv())
    {
        SetValues(items);
    }

    private void SetValues(IList<string> items)
    {
        for (int i = 0; i < items.Count; i++)
        {
            // Trim strips every leading and trailing single or double quote, so 'Arial' becomes
            // Arial. The result is written back into the given list, so a caller's list passed to
            // the string constructor is changed too.
            items[i] = items[i].Trim('\'', '"');
        }
        values = items;
    }

    [SpecialName]
    public IList<string> Values()
    {
        return values;
    }

    [SpecialName]
    protected override string BuildText()
    {
        if (Values().Count == 0)
        {
            return string.Empty;
        }
        StringBuilder stringBuilder = new StringBuilder();
        if (sourceValues == null)
        {
            foreach (string current in values)
            {
                stringBuilder.AppendFormat("", current);
            }
        }
        else
        {
            foreach (ComponentValue2 item in sourceValues)
            {
                stringBuilder.AppendFormat("", item.wir());
            }
        }
        return stringBuilder.ToString(0, stringBuilder.Length - 2);
    }

    [SpecialName]
    public static CssStringList CreateEmpty()
    {
        // The cast selects the component-value constructor. That leaves sourceValues non-null but
        // empty, so BuildText returns string.Empty.
        return new CssStringList((IList<ComponentValue2>)new ComponentValue2[0]);
    }
}
