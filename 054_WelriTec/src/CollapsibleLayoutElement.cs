/*
 * Layout configuration for a group of children, direction given to the base, adding a position
 * plus expanded and visible flags held as plain read-write values with no logic linking them.
 */
using Spire.Layouting;

internal class CollapsibleLayoutElement : ChildrenLayoutConfig
{
    private bool isExpanded;
    private bool isVisible;

    public int Position
    {
        get
        {
            return this.position;
        }
        set
        {
            this.position = value;
        }
    }

    public bool IsExpanded
    {
        get
        {
            return this.isExpanded;
        }
        set
        {
            this.isExpanded = value;
        }
    }

    public bool IsVisible
    {
        get
        {
            return this.isVisible;
        }
        set
        {
            this.isVisible = value;
        }
    }

    /// <summary>
    /// Position starts at -1 until set, while both flags start false.
    /// </summary>
    private int position = -1;

    public CollapsibleLayoutElement(ChildrenLayoutDirection direction)
        : base(direction)
    {
    }
}
