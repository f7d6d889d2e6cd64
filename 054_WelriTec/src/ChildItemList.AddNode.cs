// Child blocks of a laid-out block (or header/footer blocks of a page calculator), in layout order.
using System.Collections.Generic;

/// <summary>
/// The blocks laid out inside a <see cref="LayoutBlock"/>; header and footer lists of a
/// <see cref="PageLayoutCalculator"/> have no owner block and the calculator as owner.
/// </summary>
internal partial class ChildItemList : List<LayoutBlock>
{
    private readonly LayoutBlock owner;

    private readonly PageLayoutCalculator calculator;

    internal ChildItemList()
    {
    }

    internal ChildItemList(LayoutBlock owner)
    {
        this.owner = owner;
    }

    internal ChildItemList(LayoutBlock owner, PageLayoutCalculator calculator)
    {
        this.owner = owner;
        this.calculator = calculator;
    }

    // A page's list (header/footer/body and the note stacks of PageLayoutCalculator): no owner block.
    internal ChildItemList(PageLayoutCalculator calculator)
    {
        this.calculator = calculator;
    }

    // Adds a block with the owner as its parent and the page as its page (the paginator's and page renderer's add;
    // twin LayoutNodeCollection.ius of the LayoutNode rendering).
    internal void AddNode(LayoutBlock block)
    {
        if (this.owner != null)
        {
            block.SetParent(this.owner);
        }
        if (this.calculator != null)
        {
            block.SetContainer(this.calculator);
        }
        base.Add(block);
    }

    internal LayoutBlock ItemAt(int index)
    {
        return this[index];
    }

    internal LayoutBlock GetItem(int index)
    {
        return this[index];
    }

    internal LayoutBlock ᜀ(int index)
    {
        return this[index];
    }

    // Takes a block out of the list (the name the renderings call Remove by; twin ParagraphLayouter.7).
    internal bool ᜁ(LayoutBlock item)
    {
        return this.Remove(item);
    }

    internal LayoutBlock GetAt(int index)
    {
        return this[index];
    }

    // First block, or null when there is none.
    internal LayoutBlock FirstItem()
    {
        return this.Count > 0 ? this[0] : null;
    }

    // Last block, or null when there is none.
    internal LayoutBlock GetLast()
    {
        return this.Count > 0 ? this[this.Count - 1] : null;
    }

    internal void ClearItems()
    {
        this.Clear();
    }
}
