/// <summary>
/// Builds a LineFormat from one XML line element read through an XmlStreamReader. Read first checks
/// the element's local name, then stores the reader with SetReader so that every helper reads
/// through this.Reader. It reads the element's own attributes (width, compound type, cap,
/// alignment) before walking its child elements. Each child's local name is looked up in a static
/// keyword dictionary and dispatched to a helper. Some children are handed to a converter held in
/// lineStyle, which is created on first use. The three keyword tables live in KeywordTables, are
/// built the first time they are found null, and are then shared by every later call.
/// </summary>
internal class ShapeLineReader : ActionHandlerBase, IAnchorResolver
{
    /// <summary>
    /// Converter cache used for child indices 0–3 in ReadChildren. It stays null until GetLineStyle
    /// creates it or SetLineStyle assigns it.
    /// </summary>
    private IConverter lineStyle;

    public ShapeLineReader(ActionContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Creates a Catalog2 from this handler's Context() only when the cache is null. It stores that
    /// instance, so later calls get the same object until SetLineStyle replaces it.
    /// </summary>
    public IConverter GetLineStyle()
    {
        IConverter current = this.lineStyle;
        IConverter result = current;
        if (current == null)
        {
            result = (this.lineStyle = new Catalog2(this.Context()));
        }
        return result;
    }

    /// <summary>
    /// Replaces the cached converter. Passing null makes the next GetLineStyle call build a fresh
    /// Catalog2.
    /// </summary>
    public void SetLineStyle(IConverter value)
    {
        this.lineStyle = value;
    }

    public LineFormat Read(XmlStreamReader reader)
    {
        // A non-matching element returns null before SetReader runs, so the handler's reader state
        // is left untouched.
        if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 11))
        {
            return null;
        }
        // This must run first, because ReadAttributes, ReadChildren and every helper read through
        // this.Reader rather than through the parameter.
        this.SetReader(reader);
        LineFormat format = new LineFormat();
        // Attributes are read while the reader is still on this element; the child loop below
        // moves the reader forward with ReadUntilElement.
        this.ReadAttributes(format);
        this.ReadChildren(format);
        return format;
    }

    private void ReadChildren(LineFormat format)
    {
        // Each pass of this loop handles one child element. It ends when ReadUntilElement returns
        // false for the bound named by b("", 1).
        while (this.Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 1)))
        {
            string name;
            if ((name = this.Reader.LocalName()) != null)
            {
                // The table is built only when the static field is null, so every later call and
                // every instance reuses the same dictionary. The capacity of 12 equals the number
                // of entries.
                if (KeywordTables.LookupTable024 == null)
                {
                    System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(12);
                    dictionary.Add("bevel", 0);
                    dictionary.Add("blipFill", 1);
                    dictionary.Add("custGeom", 2);
                    dictionary.Add("extLst", 3);
                    dictionary.Add("gradFill", 4);
                    dictionary.Add("headEnd", 5);
                    dictionary.Add("miter", 6);
                    dictionary.Add("noFill", 7);
                    dictionary.Add("prstDash", 8);
                    dictionary.Add("round", 9);
                    dictionary.Add("solidFill", 10);
                    dictionary.Add("tailEnd", 11);
                    KeywordTables.LookupTable024 = dictionary;
                }
                int index;
                // A null name, or a name not in the table, skips the switch and reaches
                // DisposeReader below. Each matched case ends with continue, so it never reaches
                // that call.
                if (KeywordTables.LookupTable024.TryGetValue(name, out index))
                {
                    switch (index)
                    {
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            // Indices 0–3 pass the whole child, on the same reader, to the cached
                            // converter's Read. Its result is stored through FillFormat.
                            format.FillFormat(this.GetLineStyle().Read(this.Reader));
                            continue;
                        case 4:
                            // Index 4 builds its value only from the attributes of the current
                            // child. Index 5 instead loops over nested children through
                            // ReadCustomDash. Both results are stored through SolidFill.
                            format.SolidFill(this.ReadPresetDash());
                            continue;
                        case 5:
                            format.SolidFill(this.ReadCustomDash());
                            continue;
                        case 6:
                            // The object is stored first and then read back through the getter and
                            // cast to LineEndStyleBase so its attributes can be filled. The cast
                            // throws InvalidCastException if the stored object is not a
                            // LineEndStyleBase.
                            format.HeadTail(new LineEndStyle());
                            this.ReadLineEnd((LineEndStyleBase)format.HeadTail());
                            continue;
                        case 7:
                            // Index 7 follows the same store-then-fill pattern as index 6, using a
                            // CloneableNode held through DashStyle.
                            format.DashStyle(new CloneableNode());
                            this.ReadLineEnd((LineEndStyleBase)format.DashStyle());
                            continue;
                        case 8:
                            // Indices 8 and 10 only set a join style; no attributes of the child
                            // are read.
                            format.JoinStyle(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineJoinStyle.Bevel);
                            continue;
                        case 9:
                            this.ReadMiter(format);
                            continue;
                        case 10:
                            format.JoinStyle(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineJoinStyle.Round);
                            continue;
                        case 11:
                            // Index 11 calls CloseReader rather than DisposeReader.
                            this.CloseReader();
                            continue;
                    }
                }
            }
            // Reached only for null or unrecognized child names.
            this.DisposeReader();
        }
    }

    /// <summary>
    /// Sets the Miter join and then reads one double attribute, defaulting to 0.0, through
    /// CurrentReader() rather than this.Reader. The value is wrapped in FixedDecimal and stored
    /// through LineEffect, so a missing attribute gives FixedDecimal(0.0).
    /// </summary>
    private void ReadMiter(LineFormat format)
    {
        format.JoinStyle(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineJoinStyle.Miter);
        format.LineEffect(new FixedDecimal(this.CurrentReader().GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 8), 0.0)));
    }

    /// <summary>
    /// Fills three properties of the line end from attributes of the current element, in this
    /// order: head size, type, tail size. Absent or unmatched values give Medium for the sizes and
    /// None for the type.
    /// </summary>
    private void ReadLineEnd(LineEndStyleBase lineEnd)
    {
        lineEnd.HeadSize(this.ReadLineEndSize(LanvoDex.Actions.PdfNamedAction.b("", 0)));
        lineEnd.Type(this.ReadLineEndType());
        lineEnd.TailSize(this.ReadLineEndSize(LanvoDex.Actions.PdfNamedAction.b("", 0)));
    }

    /// <summary>
    /// Compares the attribute value with strings from b and returns the first enum that matches. A
    /// value that matches none of them returns Medium.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize ReadLineEndSize(string attributeName)
    {
        string value = this.Reader.GetAttribute(attributeName, string.Empty);
        if (value != null)
        {
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Small;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Medium;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 6))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Large;
            }
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Medium;
    }

    /// <summary>
    /// Maps the attribute value to a table index and then, through the switch, to a DmlLineEndType.
    /// A value missing from the table returns None.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType ReadLineEndType()
    {
        string value = this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 9), string.Empty);
        if (value != null)
        {
            int index;
            // Built lazily in the same way as LookupTable024. The capacity of 6 equals the number
            // of entries.
            if (KeywordTables.LookupTable025 == null)
            {
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(6);
                dictionary.Add("arrow", 0);
                dictionary.Add("diamond", 1);
                dictionary.Add("none", 2);
                dictionary.Add("oval", 3);
                dictionary.Add("stealth", 4);
                dictionary.Add("triangle", 5);
                KeywordTables.LookupTable025 = dictionary;
            }
            if (KeywordTables.LookupTable025.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType.None;
                    case 1:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType.TriangleArrowHead;
                    case 2:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType.StealthArrow;
                    case 3:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType.Diamond;
                    case 4:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType.Oval;
                    case 5:
                        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType.ArrowHead;
                }
            }
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType.None;
    }

    /// <summary>
    /// Always returns a new DashStyleList. SetPresetDash is called only when the attribute value is
    /// in LookupTable026; otherwise the list comes back untouched.
    /// </summary>
    private LineProperty ReadPresetDash()
    {
        DashStyleList dashes = new DashStyleList();
        string value;
        if ((value = this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 4), string.Empty)) != null)
        {
            int index;
            if (KeywordTables.LookupTable026 == null)
            {
                // The capacity of 11 equals the number of entries added.
                System.Collections.Generic.Dictionary<string, int> dictionary = new System.Collections.Generic.Dictionary<string, int>(11);
                dictionary.Add("dash", 0);
                dictionary.Add("dashDot", 1);
                dictionary.Add("lgDash", 2);
                dictionary.Add("lgDashDot", 3);
                dictionary.Add("lgDashDotDot", 4);
                dictionary.Add("solid", 5);
                dictionary.Add("sysDash", 6);
                dictionary.Add("sysDashDot", 7);
                dictionary.Add("sysDashDotDot", 8);
                dictionary.Add("sysDot", 9);
                dictionary.Add("dot", 10);
                KeywordTables.LookupTable026 = dictionary;
            }
            if (KeywordTables.LookupTable026.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Solid);
                        break;
                    case 1:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Dot);
                        break;
                    case 2:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Dash);
                        break;
                    case 3:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDash);
                        break;
                    case 4:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.DashDot);
                        break;
                    case 5:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDashDot);
                        break;
                    case 6:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDashDotDot);
                        break;
                    case 7:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDash);
                        break;
                    case 8:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDot);
                        break;
                    case 9:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDashDot);
                        break;
                    case 10:
                        dashes.SetPresetDash(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDashDotDot);
                        break;
                }
            }
        }
        return dashes;
    }

    /// <summary>
    /// Collects one LineEndPair for each nested child whose name matches b("", 9). Any other child
    /// is skipped with DisposeReader. With no matching children, an empty PropertyCollection is
    /// returned.
    /// </summary>
    private LineProperty ReadCustomDash()
    {
        PropertyCollection stops = new PropertyCollection();
        while (this.Reader.ReadUntilElement(LanvoDex.Actions.PdfNamedAction.b("", 9)))
        {
            string name;
            if ((name = this.Reader.LocalName()) != null && name == LanvoDex.Actions.PdfNamedAction.b("", 9))
            {
                stops.Items().Add(this.ReadDashStop());
            }
            else
            {
                this.DisposeReader();
            }
        }
        return stops;
    }

    /// <summary>
    /// Reads two double attributes, each defaulting to 0.0, and wraps each in FixedDecimal. SetDash
    /// receives the first and SetSpace the second.
    /// </summary>
    private LineEndPair ReadDashStop()
    {
        LineEndPair stop = new LineEndPair();
        stop.SetDash(new FixedDecimal(this.Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 10), 0.0)));
        stop.SetSpace(new FixedDecimal(this.Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 10), 0.0)));
        return stop;
    }

    /// <summary>
    /// Each reader is independent and only reads attributes of the current element. When all four
    /// attributes are absent, the defaults are a width of 0.0, SingleLine, FlatLineCap and
    /// CenterAlignment.
    /// </summary>
    private void ReadAttributes(LineFormat format)
    {
        format.Width(this.ReadWidth());
        format.CompoundType(this.ReadCompoundType());
        format.CapType(this.ReadCapType());
        format.Alignment(this.ReadAlignment());
    }

    /// <summary>
    /// Returns CenterAlignment when the value matches none of the compared strings.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment ReadAlignment()
    {
        string value = this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 12), string.Empty);
        if (value != null)
        {
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 12))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.CenterAlignment;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 12))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.InsetAlignment;
            }
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.CenterAlignment;
    }

    /// <summary>
    /// Returns FlatLineCap when the value matches none of the compared strings.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType ReadCapType()
    {
        string value = this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 10), string.Empty);
        if (value != null)
        {
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 10))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.RoundLineCap;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 10))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.SquareLineCap;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 10))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap;
            }
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap;
    }

    /// <summary>
    /// Returns SingleLine when the value matches none of the compared strings.
    /// </summary>
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType ReadCompoundType()
    {
        string value = this.Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 16), string.Empty);
        if (value != null)
        {
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.SingleLine;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.DoubleLines;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThickThinDoubleLines;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickDoubleLines;
            }
            if (value == LanvoDex.Actions.PdfNamedAction.b("", 16))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickThinTripleLines;
            }
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.SingleLine;
    }

    /// <summary>
    /// Returns the raw attribute double with no unit conversion, or 0.0 when the attribute is
    /// absent.
    /// </summary>
    private double ReadWidth()
    {
        return this.Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 4), 0.0);
    }
}
