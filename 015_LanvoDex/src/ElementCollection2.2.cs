/*
 * Holds a list of document elements; the list constructor copies the given items, while
 * GetElementList returns the live internal list.
 */
using System.Collections.Generic;

internal class ElementCollection2
{
    private List<DocumentElement> elements;

    public ElementCollection2()
    {
        this.elements = new List<DocumentElement>();
    }

    public ElementCollection2(IList<DocumentElement> items)
    {
        this.elements = new List<DocumentElement>((IEnumerable<DocumentElement>)items);
    }

    public List<DocumentElement> GetElementList()
    {
        return this.elements;
    }
}
