/*
 * Builds a LineFormat from an element read through okr. The entry method checks the element name,
 * reads the line's attributes and then walks its child elements. Each child name is looked up in a
 * static table, OperatorTable.aqde, which is built on first use and then shared. The index found
 * chooses which reader runs, and each result is handed to format.vez. The readers turn attribute
 * strings into enum values through string comparisons or lazily built tables, and fall back to a
 * fixed default when nothing matches.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;
class LineFormatConverter : BaseChartWriter, IElementConverter
{
    public LineFormatConverter(ElementContext2 context) : base(context)
    { }
    /// <summary>
    /// Built from oks() on the first read of LineStyle unless a caller assigns one first; assigning
    /// null makes the next read build a new one.
    /// </summary>
    LineStyle lineStyle;
    public LineStyle LineStyle
    {
        get
        {
            if (lineStyle == null)
                lineStyle = new LineStyleImpl(oks());
            return lineStyle;
        }
        set { lineStyle = value; }
    }
    /// <summary>
    /// Returns null without reading anything when node.ofx() differs from the expected name, so
    /// callers must check for null. Otherwise okt(node) runs first, and all attribute lookups
    /// finish before the child loop starts calling okr.__ne7f6c011776e8db7cd330b54.
    /// </summary>
    public LineFormat __n5feceb66ffc86f38d952786c(ActionNode node)
    {
        if (node.ofx() != PdfNamedAction.b("", 5))
            return null;
        okt(node);
        LineFormat format = new LineFormat();
        this.ReadAttributes(format);
        this.ReadChildren(format);
        return format;
    }
    void ReadChildren(LineFormat format)
    {
        // Each pass handles one child: a name found in the table runs its reader and continues,
        // while a null or unknown name drops to okv() at the bottom.
        while (okr.__ne7f6c011776e8db7cd330b54(PdfNamedAction.b("", 9)))
        {
            string name = okr.ofx();
            int index;
            if (name != null)
            {
                // Filled only while the static field is still null, so the 12 entries are added
                // once and every instance reuses them; the capacity of 12 matches the entry count.
                if (OperatorTable.aqde == null)
                {
                    Dictionary<string, int> table = new Dictionary<string, int>(12);
                    table.Add(PdfNamedAction.b("", 9), 0);
                    table.Add(PdfNamedAction.b("", 9), 1);
                    table.Add(PdfNamedAction.b("", 9), 2);
                    table.Add(PdfNamedAction.b("", 9), 3);
                    table.Add(PdfNamedAction.b("", 9), 4);
                    table.Add(PdfNamedAction.b("", 9), 5);
                    table.Add(PdfNamedAction.b("", 9), 6);
                    table.Add(PdfNamedAction.b("", 9), 7);
                    table.Add(PdfNamedAction.b("", 9), 8);
                    table.Add(PdfNamedAction.b("", 9), 9);
                    table.Add(PdfNamedAction.b("", 9), 10);
                    table.Add(PdfNamedAction.b("", 9), 11);
                    OperatorTable.aqde = table;
                }
                if (OperatorTable.aqde.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        // Indices 0 to 3 share one reader that is given okr directly; for example,
                        // a child mapped to 2 is read exactly like one mapped to 0.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            format.vez(this.LineStyle.__n5feceb66ffc86f38d952786c(okr));
                            continue;
                        case 4:
                            format.vez(this.ReadDash());
                            continue;
                        case 5:
                            format.vez(this.ReadGradientStops());
                            continue;
                        // Index 6 stores a SolidFill and then fills the settings object from
                        // format.vff(); index 7 does the same with NoFill and format.vfe(). Each
                        // cast throws InvalidCastException if that object is not a
                        // LineEndSettings.
                        case 6:
                            format.vez(new SolidFill());
                            this.ReadLineEnd((LineEndSettings)format.vff());
                            continue;
                        case 7:
                            format.vez(new NoFill());
                            this.ReadLineEnd((LineEndSettings)format.vfe());
                            continue;
                        // Indices 8 to 11 are recognised but add nothing to the format, and they
                        // go to oku() rather than okv().
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                            oku();
                            continue;
                    }
                }
            }
            // Reached only for a null or unmapped name, because every index in the table ends in
            // continue.
            okv();
        }
    }
    void ReadLineEnd(LineEndSettings settings)
    {
        settings.lql(this.ReadLineEndSize(PdfNamedAction.b("", 2)));
        settings.lqn(this.ReadLineEndType());
        settings.lqn(this.ReadLineEndSize(PdfNamedAction.b("", 2)));
    }
    /// <summary>
    /// The first of the three comparisons that matches decides the size; for example, a value equal
    /// only to the third name gives Large, and an absent or unmatched value reaches the Medium
    /// fallback.
    /// </summary>
    DmlLineEndSize ReadLineEndSize(string attributeName)
    {
        string value = okr.ofy(attributeName, string.Empty);
        if (value != null)
        {
            if (value == PdfNamedAction.b("", 0))
                return DmlLineEndSize.Small;
            if (value == PdfNamedAction.b("", 0))
                return DmlLineEndSize.Medium;
            if (value == PdfNamedAction.b("", 0))
                return DmlLineEndSize.Large;
        }
        return DmlLineEndSize.Medium;
    }
    /// <summary>
    /// Uses a six-entry table that is built once into OperatorTable.aqdf and shared. An unmatched
    /// value gives None, the same result as index 0.
    /// </summary>
    DmlLineEndType ReadLineEndType()
    {
        string value = okr.ofy(PdfNamedAction.b("", 4), string.Empty);
        int index;
        if (value != null)
        {
            if (OperatorTable.aqdf == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(6);
                table.Add(PdfNamedAction.b("", 4), 0);
                table.Add(PdfNamedAction.b("", 4), 1);
                table.Add(PdfNamedAction.b("", 4), 2);
                table.Add(PdfNamedAction.b("", 4), 3);
                table.Add(PdfNamedAction.b("", 4), 4);
                table.Add(PdfNamedAction.b("", 4), 5);
                OperatorTable.aqdf = table;
            }
            if (OperatorTable.aqdf.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return DmlLineEndType.None;
                    case 1:
                        return DmlLineEndType.TriangleArrowHead;
                    case 2:
                        return DmlLineEndType.StealthArrow;
                    case 3:
                        return DmlLineEndType.Diamond;
                    case 4:
                        return DmlLineEndType.Oval;
                    case 5:
                        return DmlLineEndType.ArrowHead;
                }
            }
        }
        return DmlLineEndType.None;
    }
    /// <summary>
    /// The DashStyle2 is created before the lookup, so an unmatched value still returns an object,
    /// one on which ywn was never called. Each of the 11 indices selects one preset; for example,
    /// index 4 gives DashDot.
    /// </summary>
    LineProperty ReadDash()
    {
        DashStyle2 dash = new DashStyle2();
        string value = okr.ofy(PdfNamedAction.b("", 10), string.Empty);
        int index;
        if (value != null)
        {
            if (OperatorTable.aqdg == null)
            {
                Dictionary<string, int> table = new Dictionary<string, int>(11);
                table.Add(PdfNamedAction.b("", 10), 0);
                table.Add(PdfNamedAction.b("", 10), 1);
                table.Add(PdfNamedAction.b("", 10), 2);
                table.Add(PdfNamedAction.b("", 10), 3);
                table.Add(PdfNamedAction.b("", 10), 4);
                table.Add(PdfNamedAction.b("", 10), 5);
                table.Add(PdfNamedAction.b("", 10), 6);
                table.Add(PdfNamedAction.b("", 10), 7);
                table.Add(PdfNamedAction.b("", 10), 8);
                table.Add(PdfNamedAction.b("", 10), 9);
                table.Add(PdfNamedAction.b("", 10), 10);
                OperatorTable.aqdg = table;
            }
            if (OperatorTable.aqdg.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        dash.ywn(DmlPresetDashType.Solid);
                        break;
                    case 1:
                        dash.ywn(DmlPresetDashType.Dot);
                        break;
                    case 2:
                        dash.ywn(DmlPresetDashType.Dash);
                        break;
                    case 3:
                        dash.ywn(DmlPresetDashType.LargeDash);
                        break;
                    case 4:
                        dash.ywn(DmlPresetDashType.DashDot);
                        break;
                    case 5:
                        dash.ywn(DmlPresetDashType.LargeDashDot);
                        break;
                    case 6:
                        dash.ywn(DmlPresetDashType.LargeDashDotDot);
                        break;
                    case 7:
                        dash.ywn(DmlPresetDashType.SystemDash);
                        break;
                    case 8:
                        dash.ywn(DmlPresetDashType.SystemDot);
                        break;
                    case 9:
                        dash.ywn(DmlPresetDashType.SystemDashDot);
                        break;
                    case 10:
                        dash.ywn(DmlPresetDashType.SystemDashDotDot);
                        break;
                }
            }
        }
        return dash;
    }
    /// <summary>
    /// Loops while okr.__ne7f6c011776e8db7cd330b54 returns true. Only children whose name matches
    /// are read as stops, and any other child goes to okv(); for example, the children stop, other,
    /// stop yield a list of two stops.
    /// </summary>
    LineProperty ReadGradientStops()
    {
        GradientStopList stops = new GradientStopList();
        while (okr.__ne7f6c011776e8db7cd330b54(PdfNamedAction.b("", 0)))
        {
            string name = okr.ofx();
            if (name != null && name == PdfNamedAction.b("", 0))
                stops.oeb().Add(this.ReadGradientStop());
            else
                okv();
        }
        return stops;
    }
    /// <summary>
    /// Both attributes are read with 0 as the fallback argument, and each is wrapped in a
    /// GradientStopOffset.
    /// </summary>
    GradientStop ReadGradientStop()
    {
        GradientStop stop = new GradientStop();
        stop.ywr(new GradientStopOffset(okr.ofy(PdfNamedAction.b("", 17), 0d)));
        stop.yws(new GradientStopOffset(okr.ofy(PdfNamedAction.b("", 17), 0d)));
        return stop;
    }
    /// <summary>
    /// All four values come from the same element and reach format.vez in this order: width,
    /// compound type, cap, pen alignment.
    /// </summary>
    void ReadAttributes(LineFormat format)
    {
        format.vez(this.ReadWidth());
        format.vez(this.ReadCompoundType());
        format.vez(this.ReadCap());
        format.vez(this.ReadPenAlignment());
    }
    /// <summary>
    /// Only two values are recognised; anything else gives CenterAlignment, the same result as the
    /// first match.
    /// </summary>
    DmlPenAlignment ReadPenAlignment()
    {
        string value = okr.ofy(PdfNamedAction.b("", 11), string.Empty);
        if (value != null)
        {
            if (value == PdfNamedAction.b("", 11))
                return DmlPenAlignment.CenterAlignment;
            if (value == PdfNamedAction.b("", 11))
                return DmlPenAlignment.InsetAlignment;
        }
        return DmlPenAlignment.CenterAlignment;
    }
    /// <summary>
    /// An unmatched value gives FlatLineCap, the same result as the third comparison.
    /// </summary>
    DmlLineEndingCapType ReadCap()
    {
        string value = okr.ofy(PdfNamedAction.b("", 5), string.Empty);
        if (value != null)
        {
            if (value == PdfNamedAction.b("", 5))
                return DmlLineEndingCapType.RoundLineCap;
            if (value == PdfNamedAction.b("", 5))
                return DmlLineEndingCapType.SquareLineCap;
            if (value == PdfNamedAction.b("", 5))
                return DmlLineEndingCapType.FlatLineCap;
        }
        return DmlLineEndingCapType.FlatLineCap;
    }
    /// <summary>
    /// The five comparisons are tried in order; an unmatched value gives SingleLine, the same
    /// result as the first.
    /// </summary>
    DmlCompoundLineType ReadCompoundType()
    {
        string value = okr.ofy(PdfNamedAction.b("", 16), string.Empty);
        if (value != null)
        {
            if (value == PdfNamedAction.b("", 16))
                return DmlCompoundLineType.SingleLine;
            if (value == PdfNamedAction.b("", 16))
                return DmlCompoundLineType.DoubleLines;
            if (value == PdfNamedAction.b("", 16))
                return DmlCompoundLineType.ThickThinDoubleLines;
            if (value == PdfNamedAction.b("", 16))
                return DmlCompoundLineType.ThinThickDoubleLines;
            if (value == PdfNamedAction.b("", 16))
                return DmlCompoundLineType.ThinThickThinTripleLines;
        }
        return DmlCompoundLineType.SingleLine;
    }
    /// <summary>
    /// The width is passed on unchanged, with 0 as the fallback argument to ofy.
    /// </summary>
    double ReadWidth()
    {
        return okr.ofy(PdfNamedAction.b("", 5), 0d);
    }
}
