using WelriTec;

internal class BorderFormat
{
    internal bool IsConfigured;
    float maxLineWidth;
    internal readonly BorderRenderer TopSide;
    internal readonly BorderRenderer LeftSide;
    internal readonly BorderRenderer BottomSide;
    internal readonly BorderRenderer RightSide;
    internal bool ForceVisible;

    internal BorderFormat()
    {
        this.TopSide = new BorderRenderer();
        this.LeftSide = new BorderRenderer();
        this.BottomSide = new BorderRenderer();
        this.RightSide = new BorderRenderer();
    }

#if WELRITEC_BORDERFORMAT_WRITEBORDERS_UNUSED // called by nothing built; its writer MarkupWriter2 is constructed only by files not built
    internal void WriteBorders(MarkupWriter2 writer)
    {
        this.TopSide.WriteBorderValues(writer, BookmarkStart.b("‮", 7));
        this.LeftSide.WriteBorderValues(writer, BookmarkStart.b("‮", 7));
        this.BottomSide.WriteBorderValues(writer, BookmarkStart.b("‮", 7));
        this.RightSide.WriteBorderValues(writer, BookmarkStart.b("‮", 7));

        if (this.IsConfigured)
        {
            writer.WriteStringValue(BookmarkStart.b("‫", 7), string.Format(BookmarkStart.b("", 7), DocumentFormatHelper.FormatPointsAsInches(this.maxLineWidth), DocumentFormatHelper.FormatPointsAsInches(this.maxLineWidth)));
        }
    }
#endif

    internal bool ApplyToAllSides(bool first, bool second)
    {
        bool result = false;

        if (this.ApplyToSide(this.TopSide, first, second))
        {
            result = true;
        }

        if (this.ApplyToSide(this.LeftSide, first, second))
        {
            result = true;
        }

        if (this.ApplyToSide(this.BottomSide, first, second))
        {
            result = true;
        }

        if (this.ApplyToSide(this.RightSide, first, second))
        {
            result = true;
        }

        return result;
    }

    bool ApplyToSide(BorderRenderer side, bool first, bool second)
    {
        if (side.borderFormat != null && side.borderFormat.Shadow)
        {
            IsConfigured = true;

            if (side.borderFormat.LineWidth > this.maxLineWidth)
            {
                this.maxLineWidth = side.borderFormat.LineWidth;
            }
        }

        side.useCustomSpacing = ForceVisible;

        if (side.NeedsBorderLayout(first, second))
        {
            return true;
        }

        return IsConfigured;
    }
}
