/*
 * Holds a list of style items, starting empty or as a copy of a given list; Items returns the live
 * list, so callers' edits change it.
 */
using System.Collections.Generic;

internal class ColorSample
{
    private System.Collections.Generic.List<StyleItem2> items;

    public ColorSample()
    {
        items = new System.Collections.Generic.List<StyleItem2>();
    }

    public ColorSample(System.Collections.Generic.IList<StyleItem2> source)
    {
        items = new System.Collections.Generic.List<StyleItem2>(source);
    }

    public System.Collections.Generic.List<StyleItem2> Items()
    {
        return items;
    }
}
