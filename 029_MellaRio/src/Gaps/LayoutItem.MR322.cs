// The ElementBase members of the shape layout item, over what it holds under its own names: the font and colour
// accessors, and as Index its priority (the int pair its twin ShapeNode holds as Index, between the item lists in the same
// place). Dispose releases the outline path the item holds.
internal partial class LayoutItem
{
    System.Drawing.Font ElementBase.Font
    {
        set { SetFont(value); }
    }

    System.Drawing.Color ElementBase.Color
    {
        get { return Color(); }
        set { SetColor(value); }
    }

    int ElementBase.Index
    {
        get { return Priority(); }
        set { SetPriority(value); }
    }

    public void Dispose()
    {
        if (outline != null)
        {
            outline.Dispose();
        }
    }
}
