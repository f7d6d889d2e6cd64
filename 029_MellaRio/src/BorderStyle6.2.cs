/// <summary>
/// Holds the per-edge border formats of one table-style entry and copies them between that entry
/// and a CellFormat7's border collection. ReadFrom captures the four edges and the two optional
/// extra formats. It also splits a 0–3 code into two flags and keeps one inner format based on
/// them. SaveTo writes every non-null part back through ApplyTo, and IsEquivalent compares two
/// entries field by field. Index is neither read nor written by these methods.
/// </summary>
internal class BorderTableEntry
{
    internal int Index;
    internal AddressInfo TopFormat;
    internal AddressInfo LeftFormat;
    internal AddressInfo BottomFormat;
    internal AddressInfo RightFormat;
    internal AddressInfo InnerFormat;
    internal AddressInfo FillFormat;
    internal AddressInfo PatternFormat;
    internal bool IsOutline;
    internal bool HasInner;

    /// <summary>
    /// Copies one captured format onto a border. The aawh value is converted and applied only when
    /// the array is non-null and non-empty, so an empty array leaves the border's existing setting
    /// in place. aawi is passed on in every case.
    /// </summary>
    private void ApplyTo(AddressInfo info, BorderFormat band)
    {
        if (info.aawh != null && info.aawh.Length > 0)
        {
            band.akqa(ValueConverter4.adsj(info.aawh));
        }
        band.akpx.amze(info.aawi);
    }

    /// <summary>
    /// Null fields are skipped, so only captured parts overwrite the target. Parts are written in
    /// this order: top, bottom, left, right, fill, pattern, then inner.
    /// </summary>
    internal void SaveTo(CellFormat7 format)
    {
        if (TopFormat != null)
        {
            ApplyTo(TopFormat, format.apar().arvp(BorderEdge.Top));
        }
        if (BottomFormat != null)
        {
            ApplyTo(BottomFormat, format.apar().arvp(BorderEdge.Bottom));
        }
        if (LeftFormat != null)
        {
            ApplyTo(LeftFormat, format.apar().arvp(BorderEdge.Left));
        }
        if (RightFormat != null)
        {
            ApplyTo(RightFormat, format.apar().arvp(BorderEdge.Right));
        }
        if (FillFormat != null)
        {
            // A new InsideHorizontal BorderFormat is passed to arvn before arvm() is read and
            // written by ApplyTo.
            format.apar().arvn(new BorderFormat(format.apar(), BorderEdge.InsideHorizontal));
            ApplyTo(FillFormat, format.apar().arvm());
        }
        if (PatternFormat != null)
        {
            format.apar().arvp(new BorderFormat(format.apar(), BorderEdge.InsideVertical));
            ApplyTo(PatternFormat, format.apar().arvo());
        }
        if (InnerFormat != null)
        {
            // When both flags are set (code 3), the single InnerFormat is written to both the
            // Outline and the Inner borders.
            if (IsOutline)
            {
                ApplyTo(InnerFormat, format.apar().arvp(BorderEdge.Outline));
            }
            if (HasInner)
            {
                ApplyTo(InnerFormat, format.apar().arvp(BorderEdge.Inner));
            }
        }
    }

    internal static BorderTableEntry ReadFrom(CellFormat7 format)
    {
        BorderTableEntry style = new BorderTableEntry();
        style.TopFormat = AddressInfo.aawk(format, BorderEdge.Top);
        style.LeftFormat = AddressInfo.aawk(format, BorderEdge.Left);
        style.BottomFormat = AddressInfo.aawk(format, BorderEdge.Bottom);
        style.RightFormat = AddressInfo.aawk(format, BorderEdge.Right);
        if (format.apar().arvm() != null)
        {
            style.FillFormat = AddressInfo.aawk(format.apar().arvm());
        }
        if (format.apar().arvo() != null)
        {
            style.PatternFormat = AddressInfo.aawk(format.apar().arvo());
        }
        // The code acts as two bit flags: 1 sets IsOutline, 2 sets HasInner and 3 sets both. Any
        // other value leaves both flags false, the same as 0.
        switch (format.apar().arvs())
        {
            case 0:
                style.IsOutline = false;
                style.HasInner = false;
                break;
            case 1:
                style.IsOutline = true;
                style.HasInner = false;
                break;
            case 2:
                style.IsOutline = false;
                style.HasInner = true;
                break;
            case 3:
                style.IsOutline = true;
                style.HasInner = true;
                break;
        }
        // Only one inner format is kept. For code 3 the Outline border is read and the Inner
        // border is not, so SaveTo later writes the Outline format to both borders.
        if (style.IsOutline)
        {
            style.InnerFormat = AddressInfo.aawk(format, BorderEdge.Outline);
        }
        else if (style.HasInner)
        {
            style.InnerFormat = AddressInfo.aawk(format, BorderEdge.Inner);
        }
        return style;
    }

    /// <summary>
    /// Two nulls count as equal, and exactly one null counts as unequal. Otherwise all seven
    /// formats must match through AddressInfo.aawk and both flags must be equal. Index is not
    /// compared, so entries at different positions can still be equivalent.
    /// </summary>
    internal static bool IsEquivalent(BorderTableEntry first, BorderTableEntry second)
    {
        if (first == null)
        {
            return second == null;
        }
        if (second == null)
        {
            return false;
        }
        if (!AddressInfo.aawk(first.BottomFormat, second.BottomFormat))
        {
            return false;
        }
        if (!AddressInfo.aawk(first.TopFormat, second.TopFormat))
        {
            return false;
        }
        if (!AddressInfo.aawk(first.LeftFormat, second.LeftFormat))
        {
            return false;
        }
        if (!AddressInfo.aawk(first.RightFormat, second.RightFormat))
        {
            return false;
        }
        if (!AddressInfo.aawk(first.InnerFormat, second.InnerFormat))
        {
            return false;
        }
        if (!AddressInfo.aawk(first.FillFormat, second.FillFormat))
        {
            return false;
        }
        if (!AddressInfo.aawk(first.PatternFormat, second.PatternFormat))
        {
            return false;
        }
        if (first.IsOutline != second.IsOutline)
        {
            return false;
        }
        if (first.HasInner != second.HasInner)
        {
            return false;
        }
        return true;
    }
}
