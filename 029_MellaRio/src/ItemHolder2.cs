/*
 * Pairs a CategoryKind owner with an ArrayList of items. The copying constructor clones the source
 * list shallowly, so later adds or removals on the source don't affect this holder.
 */
using MellaRio.Core.Spreadsheet.Collections;

internal class ItemHolder2
{
    private CategoryKind owner;
    private System.Collections.ArrayList items;

    public ItemHolder2(CategoryKind owner)
    {
        this.owner = owner;
        items = new System.Collections.ArrayList(4);
    }

    public ItemHolder2(CategoryKind owner, System.Collections.ArrayList source)
    {
        this.owner = owner;
        if (source != null)
            items = (System.Collections.ArrayList)source.Clone();
        else
            items = new System.Collections.ArrayList(4);
    }
    public CategoryKind Owner { get { return owner; } }

    /// <summary>
    /// Returns the live list, so callers change the holder's contents directly.
    /// </summary>
    public System.Collections.ArrayList Items()
    {
        return items;
    }
}
