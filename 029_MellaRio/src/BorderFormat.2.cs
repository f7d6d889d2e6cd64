internal partial class BorderFormat
{
    internal int Index;

    internal SeriesLabel LeftEdge;

    internal SeriesLabel TopEdge;

    internal SeriesLabel RightEdge;

    internal SeriesLabel BottomEdge;

    internal SeriesLabel DiagonalEdge;

    internal SeriesLabel Outline;

    internal SeriesLabel Inside;

    internal bool IsVisible;

    internal bool IsCompact;

    private void ApplyEdge(SeriesLabel edge, ShapeBorderEdge format)
    {
        if (edge.Label != null && edge.Label.Length > 0)
        {
            format.Pattern(CellTokenMapper.ParseKind(edge.Label));
        }
        format.aybo.fnq(edge.Flags);
    }

    internal void ApplyTo(SheetShape shape)
    {
        if (LeftEdge != null)
        {
            ApplyEdge(LeftEdge, shape.TextBody()[BorderEdge.Left]);
        }
        if (RightEdge != null)
        {
            ApplyEdge(RightEdge, shape.TextBody()[BorderEdge.Right]);
        }
        if (TopEdge != null)
        {
            ApplyEdge(TopEdge, shape.TextBody()[BorderEdge.Top]);
        }
        if (BottomEdge != null)
        {
            ApplyEdge(BottomEdge, shape.TextBody()[BorderEdge.Bottom]);
        }
        if (Outline != null)
        {
            shape.TextBody().ypk(new ShapeBorderEdge(shape.TextBody(), BorderEdge.Outline));
            ApplyEdge(Outline, shape.TextBody().ypj());
        }
        if (Inside != null)
        {
            shape.TextBody().ypm(new ShapeBorderEdge(shape.TextBody(), BorderEdge.Inside));
            ApplyEdge(Inside, shape.TextBody().ypl());
        }
        if (DiagonalEdge != null)
        {
            if (IsVisible)
            {
                ApplyEdge(DiagonalEdge, shape.TextBody()[BorderEdge.DiagonalDown]);
            }
            if (IsCompact)
            {
                ApplyEdge(DiagonalEdge, shape.TextBody()[BorderEdge.DiagonalUp]);
            }
        }
    }

    internal static BorderFormat FromContext(SheetShape shape)
    {
        BorderFormat format = new BorderFormat();
        format.LeftEdge = SeriesLabel.FromItem(shape, BorderEdge.Left);
        format.TopEdge = SeriesLabel.FromItem(shape, BorderEdge.Top);
        format.RightEdge = SeriesLabel.FromItem(shape, BorderEdge.Right);
        format.BottomEdge = SeriesLabel.FromItem(shape, BorderEdge.Bottom);
        if (shape.TextBody().ypj() != null)
        {
            format.Outline = SeriesLabel.FromSummary(shape.TextBody().ypj());
        }
        if (shape.TextBody().ypl() != null)
        {
            format.Inside = SeriesLabel.FromSummary(shape.TextBody().ypl());
        }
        int borderMode = shape.TextBody().ypp();
        switch (borderMode)
        {
            case 0:
                format.IsVisible = false;
                format.IsCompact = false;
                break;
            case 1:
                format.IsVisible = true;
                format.IsCompact = false;
                break;
            case 2:
                format.IsVisible = false;
                format.IsCompact = true;
                break;
            case 3:
                format.IsVisible = true;
                format.IsCompact = true;
                break;
        }
        if (format.IsVisible)
        {
            format.DiagonalEdge = SeriesLabel.FromItem(shape, BorderEdge.DiagonalDown);
        }
        else if (format.IsCompact)
        {
            format.DiagonalEdge = SeriesLabel.FromItem(shape, BorderEdge.DiagonalUp);
        }
        return format;
    }

    internal static bool AreEqual(BorderFormat first, BorderFormat second)
    {
        if (first != null ^ second != null)
        {
            return false;
        }
        if (first == null)
        {
            return true;
        }
        if (!SeriesLabel.AreEquivalent(first.RightEdge, second.RightEdge) || !SeriesLabel.AreEquivalent(first.LeftEdge, second.LeftEdge) || !SeriesLabel.AreEquivalent(first.TopEdge, second.TopEdge) || !SeriesLabel.AreEquivalent(first.BottomEdge, second.BottomEdge) || !SeriesLabel.AreEquivalent(first.DiagonalEdge, second.DiagonalEdge) || !SeriesLabel.AreEquivalent(first.Outline, second.Outline) || !SeriesLabel.AreEquivalent(first.Inside, second.Inside) || first.IsVisible != second.IsVisible || first.IsCompact != second.IsCompact)
        {
            return false;
        }
        return true;
    }
}
