/// <summary>
/// Holds four BorderPainter edges and writes them, plus a shadow entry when an edge has a shadowed
/// border. CheckEdges has to run before Write, because it sets HasShadow and maxLineWidth and
/// copies Hidden into each painter's IsEnabled.
/// </summary>
internal class LineStyle3
{
    internal bool HasShadow;
    private float maxLineWidth;
    internal readonly BorderPainter Top;
    internal readonly BorderPainter Right;
    internal readonly BorderPainter Bottom;
    internal readonly BorderPainter Left;
    internal bool Hidden;

    internal LineStyle3()
    {
        Top = new BorderPainter();
        Right = new BorderPainter();
        Bottom = new BorderPainter();
        Left = new BorderPainter();
    }

    internal void Write(MarkupWriter writer)
    {
        Top.WriteBorderLines(writer, "");
        Right.WriteBorderLines(writer, "");
        Bottom.WriteBorderLines(writer, "");
        Left.WriteBorderLines(writer, "");
        if (HasShadow)
        {
            writer.pvq("", string.Format("", DocumentFormatHelper.FormatPointsAsInches((double)maxLineWidth), DocumentFormatHelper.FormatPointsAsInches((double)maxLineWidth)));
        }
    }

    internal bool CheckEdges(bool first, bool second)
    {
        // All four edges are checked with no early exit, so every painter gets IsEnabled set and
        // every shadow width is seen.
        bool result = false;
        if (CheckEdge(Top, first, second))
        {
            result = true;
        }

        if (CheckEdge(Right, first, second))
        {
            result = true;
        }

        if (CheckEdge(Bottom, first, second))
        {
            result = true;
        }

        if (CheckEdge(Left, first, second))
        {
            result = true;
        }

        return result;
    }

    private bool CheckEdge(BorderPainter painter, bool first, bool second)
    {
        if (painter.Border != null && painter.Border.Shadow)
        {
            HasShadow = true;
            // Keeps the widest shadowed line: edges of 1.5 and 3 give 3, which Write then uses for
            // both shadow values.
            if (painter.Border.LineWidth > maxLineWidth)
            {
                maxLineWidth = painter.Border.LineWidth;
            }
        }

        painter.IsEnabled = Hidden;
        if (painter.MeasureBorders(first, second))
        {
            return true;
        }

        // Nothing here clears HasShadow, so after one shadowed edge every later check returns true
        // even when MeasureBorders does not.
        return HasShadow;
    }
}
