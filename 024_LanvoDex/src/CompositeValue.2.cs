/*
 * Holds an ordered collection of CSS elements. Add wraps each one with its insertion position, and
 * ToString joins their string forms. The Source is always reported as Custom.
 */
using System.Collections.Generic;
using System.Text;

internal partial class CompositeValue : CssElement,
    System.Collections.Generic.IEnumerable<CssElement>
{
    #region C/C++ methods

    public void Add(CssElement element)
    {
        // The stored position is the count before adding, so the first element gets 0 and the
        // second gets 1.
        alxc.Add(new IndexedItem(element, alxc.Count));
    }

    #endregion

    #region G/S

    public int Count()
    {
        return alxc.Count;
    }

    #endregion

    #region W/O

    public override string ToString()
    {
        var builder = new StringBuilder();

        // Element strings are concatenated with nothing between them, so any spacing must come
        // from each element's own text.
        foreach (var element in alxc)
        {
            builder.Append(element.ToString());
        }

        return builder.ToString();
    }

    public override SourceType Source()
    {
        return SourceType.Custom;
    }

    public System.Collections.Generic.IEnumerator<CssElement> GetEnumerator()
    {
        return alxc.GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    #endregion
}
