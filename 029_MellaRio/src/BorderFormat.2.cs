// The shape border set (twin of CellStyleSet over a shape's TextBody edges), not the single edge BorderFormat.
internal class ShapeBorderSet
{
    internal int Index;

    internal TextStyle2 LeftEdge;

    internal TextStyle2 TopEdge;

    internal TextStyle2 RightEdge;

    internal TextStyle2 BottomEdge;

    internal TextStyle2 DiagonalEdge;

    internal TextStyle2 Outline;

    internal TextStyle2 Inside;

    internal bool IsVisible;

    internal bool IsCompact;

#if MELLARIO_SHEETSHAPE_UNUSED // the shape border set to/from the cell format SheetShape (out, reached by nothing built); called by no file
    private void ApplyEdge(TextStyle2 edge, ShapeBorderEdge format)
    {
        if (edge.FontName != null && edge.FontName.Length > 0)
        {
            format.Pattern(CellTokenMapper.ParseKind(edge.FontName));
        }
        format.aybo.fnq(edge.Formatting);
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

    internal static ShapeBorderSet FromContext(SheetShape shape)
    {
        ShapeBorderSet format = new ShapeBorderSet();
        format.LeftEdge = TextStyle2.FromItem(shape, BorderEdge.Left);
        format.TopEdge = TextStyle2.FromItem(shape, BorderEdge.Top);
        format.RightEdge = TextStyle2.FromItem(shape, BorderEdge.Right);
        format.BottomEdge = TextStyle2.FromItem(shape, BorderEdge.Bottom);
        if (shape.TextBody().ypj() != null)
        {
            format.Outline = TextStyle2.FromSummary(shape.TextBody().ypj());
        }
        if (shape.TextBody().ypl() != null)
        {
            format.Inside = TextStyle2.FromSummary(shape.TextBody().ypl());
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
            format.DiagonalEdge = TextStyle2.FromItem(shape, BorderEdge.DiagonalDown);
        }
        else if (format.IsCompact)
        {
            format.DiagonalEdge = TextStyle2.FromItem(shape, BorderEdge.DiagonalUp);
        }
        return format;
    }
#endif

    internal static bool AreEqual(ShapeBorderSet first, ShapeBorderSet second)
    {
        if (first != null ^ second != null)
        {
            return false;
        }
        if (first == null)
        {
            return true;
        }
        if (!TextStyle2.MatchesStyle(first.RightEdge, second.RightEdge) || !TextStyle2.MatchesStyle(first.LeftEdge, second.LeftEdge) || !TextStyle2.MatchesStyle(first.TopEdge, second.TopEdge) || !TextStyle2.MatchesStyle(first.BottomEdge, second.BottomEdge) || !TextStyle2.MatchesStyle(first.DiagonalEdge, second.DiagonalEdge) || !TextStyle2.MatchesStyle(first.Outline, second.Outline) || !TextStyle2.MatchesStyle(first.Inside, second.Inside) || first.IsVisible != second.IsVisible || first.IsCompact != second.IsCompact)
        {
            return false;
        }
        return true;
    }
}
