/*
 * Supplies three CSS helpers: a node whose clone is always a fresh empty node, a name/title pair
 * whose color is parsed from its title, and a style source holding an ordered list of other
 * sources.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;

internal class ClonableNode : CssNodeBase, IClonableNode
{
    /// <summary>
    /// Returns a new node and copies no state from this one.
    /// </summary>
    public override IClonableNode Clone()
    {
        return new ClonableNode();
    }

    public ClonableNode()
    {
    }
}

internal partial class ValuePair : CssValueBase
{
    public string GetName()
    {
        // Both getters replace a null field with an empty string, so callers never get null.
        if (nameText == null)
        {
            nameText = string.Empty;
        }
        return nameText;
    }

    public void SetName(string value)
    {
        nameText = value;
    }

    public string GetTitle()
    {
        if (titleText == null)
        {
            titleText = string.Empty;
        }
        return titleText;
    }

    public void SetTitle(string value)
    {
        titleText = value;
    }

    protected override ArgbColor CreateValue(RenderContext context)
    {
        // An empty title yields ArgbColor.Empty without calling the color parser.
        if (GetTitle().Length == 0)
        {
            return ArgbColor.Empty;
        }
        return CssValueFactory.ParseColor(GetTitle());
    }

    public override CssValue4 Copy()
    {
        ValuePair copy = new ValuePair();
        copy.SetName(GetName());
        copy.SetTitle(GetTitle());
        CopyTo(copy);
        return copy;
    }

    public ValuePair()
    {
    }
}

internal partial class SourceList : StyleSource, IEnumerable<StyleSource>
{
    public void AddItem(StyleSource source)
    {
        // Each source is stored with the count before insertion as its index, so the first gets 0
        // and the next gets 1.
        items.Add(new IndexedSourceItem(source, items.Count));
    }

    public int GetCount()
    {
        return items.Count;
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        // The sources' strings are concatenated with no separator.
        foreach (StyleSource item in items)
        {
            builder.Append(item.ToString());
        }
        return builder.ToString();
    }

    public override StyleSource.SourceType GetSourceType()
    {
        return StyleSource.SourceType.Custom;
    }

    public IEnumerator<StyleSource> GetEnumerator()
    {
        return items.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
