/// <summary>
/// Produces no color of its own: handling passes the context to the linked source with null options
/// and gives ColorValue.None when nothing is linked, and cloning clones that link before copying
/// base state.
/// </summary>
internal class ChainedBrush : Brush, IChainable
{
    public ColorSource Next
    {
        get
        {
            return nextLink;
        }
        set
        {
            nextLink = value;
        }
    }

    protected override ColorValue Handle(RenderContext context)
    {
        if (Next != null)
        {
            return Next.Handle(context, (RenderOptions)null);
        }
        return ColorValue.None;
    }

    public override ColorSource Clone()
    {
        ChainedBrush copy = new ChainedBrush();
        if (Next != null)
        {
            // Skipped when unlinked, so the copy's link stays unset.
            copy.Next = Next.Clone();
        }
        base.CopyTo(copy);
        return copy;
    }

    public override void SetNext(ColorSource next)
    {
        Next = next;
    }
}
