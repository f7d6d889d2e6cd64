internal class FlagPair
{
    internal bool isEnabled;
    internal bool isHidden;

    internal FlagPair()
    {
        this.isEnabled = true;
        this.isHidden = false;
    }

    internal bool Matches(FlagPair other)
    {
        if (this.isEnabled == other.isEnabled)
        {
            return this.isHidden == other.isHidden;
        }

        return false;
    }

#if MELLARIO_SHEETSHAPE_UNUSED // to/from the cell format SheetShape (out, reached by nothing built); called by no file
    internal void WriteTo(SheetShape shape)
    {
        shape.IsEditable(this.isEnabled);
        shape.IsEnabled(this.isHidden);
    }

    internal static FlagPair Read(SheetShape shape)
    {
        if (!shape.IsSelected())
        {
            SheetShape parent = shape.Shape();
            if (parent == null || !parent.IsSelected())
            {
                return null;
            }
        }

        FlagPair result = new FlagPair();
        result.isEnabled = shape.IsEditable();
        result.isHidden = shape.IsEnabled();
        return result;
    }
#endif
}
