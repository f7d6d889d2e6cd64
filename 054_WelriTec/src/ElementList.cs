/*
 * Lists PageLayoutCalculator items; AddElement appends one, then registers this list as its owner.
 */
using System.Collections.Generic;

internal class ElementList:List<PageLayoutCalculator>
{
    public ElementList() : base() { }


    public void AddElement(PageLayoutCalculator element)
    {
        Add(element);
        element.SetOwner(this);
    }
}
