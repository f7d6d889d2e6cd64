// The parts of a CSS shorthand property (margin, border, font, background, ...): the longhand
// properties it sets, in the order they were added. Written from its callers (the shorthand parsers'
// ParseValues/CreateItems and ValueListFormatter); the DOM node list is another class.
using System.Collections;
using System.Collections.Generic;
using LanvoDex.General.Paper.Css.Model;

internal class DeclarationList : IEnumerable<CssProperty>
{
    private readonly List<CssProperty> items = new List<CssProperty>();

    public void Add(CssProperty property)
    {
        items.Add(property);
    }

    /// <summary>The part setting the given property, or null.</summary>
    public CssProperty GetProperty(PropertyType type)
    {
        foreach (CssProperty item in items)
        {
            if (item.GetPropertyType() == type)
                return item;
        }
        return null;
    }

    public CssProperty Find(PropertyType type)
    {
        return GetProperty(type);
    }

    public int ItemCount()
    {
        return items.Count;
    }

    public int GetCount()
    {
        return items.Count;
    }

    public IEnumerator<CssProperty> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
