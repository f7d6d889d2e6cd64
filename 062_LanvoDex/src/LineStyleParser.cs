/*
 * Parses a line-format element from a SlimXmlReader into a new LineFormat object. ParseAction
 * checks the element's local name and attaches the reader. It then reads the width, compound, cap
 * and alignment attributes and walks the child elements. Fill children go to a lazily created fill
 * loader, dash children to preset or custom dash readers, and end children to a line-end reader.
 * Attribute values map to enums either by direct string comparison or through lookup tables in
 * LookupTables, which are built on first use and kept for later calls; unmatched values fall back
 * to a default enum value.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

/// <summary>
/// Apart from the cached fill loader, the parser keeps no state between calls, and each successful
/// ParseAction call returns a freshly built LineFormat.
/// </summary>
internal class LineStyleParser : SlimElementParser, AnnotationList
{
    /// <summary>
    /// Loader shared by all fill children and across ParseAction calls; it stays null until
    /// GetCache or SetCache assigns it.
    /// </summary>
    private IBlobLoader fillLoader;

    public LineStyleParser(ReaderContext _ReaderWrapper)
        : base(_ReaderWrapper)
    {
    }

    /// <summary>
    /// Returns the cached loader, creating a ShapeFillReader bound to this parser's context on the
    /// first call so later fill children reuse the same instance.
    /// </summary>
    public IBlobLoader GetCache()
    { 
        IBlobLoader loader = this.fillLoader;
        if (loader == null)
        {
            loader = new ShapeFillReader(this.GetContext());
            this.fillLoader = loader;
        }

        return loader;
    }

    /// <summary>
    /// Replaces the cached loader; passing null makes the next GetCache call build a new
    /// ShapeFillReader.
    /// </summary>
    public void SetCache(IBlobLoader loader)
    {
        this.fillLoader = loader;
    }
    /// <summary>
    /// Returns null when the local name differs from the name DecryptString yields with key 19;
    /// otherwise it attaches the reader to this parser before reading anything.
    /// </summary>
    public LineFormat ParseAction(SlimXmlReader reader)
    {
        if (reader.LocalName() != PdfNamedAction.DecryptString("DrawObjText", 19))
        {
            return null;
        }

        this.Attach(reader);
        LineFormat lineFormat = new LineFormat();
        // Attributes are read first, while the element reader still sits on the element itself,
        // because ReadChildren then advances the reader through the children.
        this.ReadAttributes(lineFormat);
        this.ReadChildren(lineFormat);
        return lineFormat;
    }
    /// <summary>
    /// Loops over child elements and dispatches each one by its local name through a code table.
    /// </summary>
    private void ReadChildren(LineFormat format)
    {
        while (this.ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("", 19)))
        {
            string text = this.ElementReader.LocalName();
            if (text != null)
            {
                // The 12-entry table is static in LookupTables, so it is built by the first call
                // that gets here and reused by every later call.
                if (LookupTables.StringCodeTable19 == null)
                {
                    LookupTables.StringCodeTable19 = new Dictionary<string, int>(12)
                    {
                            { PdfNamedAction.DecryptString("DrawObjText", 19), 0 },
                            { PdfNamedAction.DecryptString("DrawObjTextRectD", 19), 1 },
                            { PdfNamedAction.DecryptString("DrawObjTextRect", 19), 2 },
                            { PdfNamedAction.DecryptString("DrawObjTextParagraph", 19), 3 },
                            { PdfNamedAction.DecryptString("DrawObjTextTabs", 19), 4 },
                            { PdfNamedAction.DecryptString("DrawObjTextBreak", 19), 5 },
                            { PdfNamedAction.DecryptString("DrawObjTextParagraphProperties", 19), 6 },
                            { PdfNamedAction.DecryptString("DrawObjTextRunProperties", 19), 7 },
                            { PdfNamedAction.DecryptString("DrawObjTextDefRunProperties", 19), 8 },
                            { PdfNamedAction.DecryptString("DrawObjTextRendProperties", 19), 9 },
                            { PdfNamedAction.DecryptString("DrawObjTextBullet", 19), 10 },
                            { PdfNamedAction.DecryptString("DrawObjTextParagraphPropertiesExt", 19), 11 }
                    };
                }

                // TryGetValue turns the child name into a code; a name missing from the table
                // skips the switch and falls through to SkipElement.
                if (LookupTables.StringCodeTable19.TryGetValue(text, out var value))
                {
                    switch (value)
                    {
                        // Codes 0 to 3 are all handled the same way: the shared loader parses the
                        // current child, and each result is passed to SetFill in document order.
                        case 0:
                        case 1:
                        case 2:
                        case 3:
                            format.SetFill(this.GetCache().Load(this.ElementReader));
                            continue;
                        // Code 4 builds a PresetDash from attributes, and code 5 builds a
                        // CustomDash from nested children; both results go through SetDash.
                        case 4:
                            format.SetDash(this.ReadPresetDash());
                            continue;
                        case 5:
                            format.SetDash(this.ReadCustomDash());
                            continue;
                        // The new end object is stored first and then fetched back through the
                        // getter, so ReadLineEnd fills in the instance the format actually holds.
                        case 6:
                            format.SetHeadEnd(new StandardLineEnd());
                            this.ReadLineEnd(format.HeadEnd());
                            continue;
                        case 7:
                            format.SetTailEnd(new TailLineEnd());
                            this.ReadLineEnd(format.TailEnd());
                            continue;
                        // Codes 8 to 11 are recognized but handed to IgnoreElement, unlike unknown
                        // names, which reach SkipElement below.
                        case 8:
                        case 9:
                        case 10:
                        case 11:
                            this.IgnoreElement();
                            continue;
                        default:
                            break;
                    }
                }
            }

            // Reached for a null name, a name outside the table, or a code the switch does not
            // handle, so the reader moves past that child.
            this.SkipElement();
        }
    }
    /// <summary>
    /// Sets the start size, arrow type and end size on the given end object, all from attributes of
    /// the current element.
    /// </summary>
    private void ReadLineEnd(LineEndStyle2 lineEnd)
    { 
        lineEnd.StartSize(this.ReadEndSize(PdfNamedAction.DecryptString("", 9)));
        lineEnd.ArrowType(this.ReadEndType());
        lineEnd.EndSize(this.ReadEndSize(PdfNamedAction.DecryptString("", 9)));
    }
    /// <summary>
    /// A null or unmatched value gives Medium; otherwise the first compared value gives Small, the
    /// second Medium and the third Large.
    /// </summary>
    private DmlLineEndSize ReadEndSize(string attributeName)
    {
        var text = this.ElementReader.GetAttribute(attributeName, string.Empty);
        if (text == null)
        {
            return DmlLineEndSize.Medium;
        }

        if (text == PdfNamedAction.DecryptString("sm", 0x13))
        {
            return DmlLineEndSize.Small;
        }

        if (text == PdfNamedAction.DecryptString("med", 0x13))
        {
            return DmlLineEndSize.Medium;
        }

        if (text == PdfNamedAction.DecryptString("lg", 0x13))
        {
            return DmlLineEndSize.Large;
        }

        return DmlLineEndSize.Medium;
    }
    /// <summary>
    /// A null attribute or a value outside the table gives None; otherwise the table code selects
    /// the end type, for example code 3 gives Diamond and code 5 gives ArrowHead.
    /// </summary>
    private DmlLineEndType ReadEndType()
    {
        var text = this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("type", 17), string.Empty);
        if (text == null)
        {
            return DmlLineEndType.None;
        }

        if (LookupTables.StringCodeTable20 == null)
        {
            LookupTables.StringCodeTable20 = new Dictionary<string, int>(6)
            {
                { PdfNamedAction.DecryptString("none", 17), 0 },
                { PdfNamedAction.DecryptString("triangle", 17), 1 },
                { PdfNamedAction.DecryptString("stealth", 17), 2 },
                { PdfNamedAction.DecryptString("diamond", 17), 3 },
                { PdfNamedAction.DecryptString("oval", 17), 4 },
                { PdfNamedAction.DecryptString("arrow", 17), 5 }
            };
        }

        if (LookupTables.StringCodeTable20.TryGetValue(text, out var value))
        {
            switch (value)
            {
                case 3:
                    return DmlLineEndType.Diamond;
                case 2:
                    return DmlLineEndType.StealthArrow;
                case 0:
                    return DmlLineEndType.None;
                case 4:
                    return DmlLineEndType.Oval;
                case 1:
                    return DmlLineEndType.TriangleArrowHead;
                case 5:
                    return DmlLineEndType.ArrowHead;
                default:
                    break;
            }
        }

        return DmlLineEndType.None;
    }

    /// <summary>
    /// Builds a PresetDash; if the attribute is absent or its value is unknown, the dash keeps
    /// whatever preset type its constructor set.
    /// </summary>
    private ClonableNode ReadPresetDash()
    {
        PresetDash dash = new PresetDash();
        var text = this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("PatternType", 7), string.Empty);
        if (text != null)
        {
            if (LookupTables.StringCodeTable21 == null)
            {
                LookupTables.StringCodeTable21 = new Dictionary<string, int>(11)
                {
                    { PdfNamedAction.DecryptString("solid", 7), 0 },
                    { PdfNamedAction.DecryptString("sysDot", 7), 1 },
                    { PdfNamedAction.DecryptString("sysDash", 7), 2 },
                    { PdfNamedAction.DecryptString("lgDash", 7), 3 },
                    { PdfNamedAction.DecryptString("dot", 7), 4 },
                    { PdfNamedAction.DecryptString("sysDashDot", 7), 5 },
                    { PdfNamedAction.DecryptString("lgDashDot", 7), 6 },
                    { PdfNamedAction.DecryptString("sysDashDotDot", 7), 7 },
                    { PdfNamedAction.DecryptString("sysDot", 7), 8 },
                    { PdfNamedAction.DecryptString("dashDot", 7), 9 },
                    { PdfNamedAction.DecryptString("lgDashDotDot", 7), 10 }
                };
            }

            // The table code is an index into the switch below rather than the enum value itself;
            // for example, code 4 sets DashDot and code 7 sets SystemDash.
            if (LookupTables.StringCodeTable21.TryGetValue(text, out var value))
            {
                switch (value)
                {
                    case 0:
                        dash.SetPresetType(DmlPresetDashType.Solid);
                        break;
                    case 1:
                        dash.SetPresetType(DmlPresetDashType.Dot);
                        break;
                    case 2:
                        dash.SetPresetType(DmlPresetDashType.Dash);
                        break;
                    case 3:
                        dash.SetPresetType(DmlPresetDashType.LargeDash);
                        break;
                    case 4:
                        dash.SetPresetType(DmlPresetDashType.DashDot);
                        break;
                    case 5:
                        dash.SetPresetType(DmlPresetDashType.LargeDashDot);
                        break;
                    case 6:
                        dash.SetPresetType(DmlPresetDashType.LargeDashDotDot);
                        break;
                    case 7:
                        dash.SetPresetType(DmlPresetDashType.SystemDash);
                        break;
                    case 8:
                        dash.SetPresetType(DmlPresetDashType.SystemDot);
                        break;
                    case 9:
                        dash.SetPresetType(DmlPresetDashType.SystemDashDot);
                        break;
                    case 10:
                        dash.SetPresetType(DmlPresetDashType.SystemDashDotDot);
                        break;
                    default:
                        break;
                }
            }
        }

        return dash;
    }
    /// <summary>
    /// Adds one stop for each child whose name matches, in document order, and skips other
    /// children; an element with no matching children yields a CustomDash with an empty list.
    /// </summary>
    private ClonableNode ReadCustomDash() {
        CustomDash dash = new CustomDash();
        while (this.ElementReader.ReadToNextChild(PdfNamedAction.DecryptString("", 17)))
        {
            string text = this.ElementReader.LocalName();
            if (text == PdfNamedAction.DecryptString("custom", 17))
            {
                dash.Values().Add(this.ReadDashStop());
            }
            else
            {
                this.SkipElement();
            }
        }
        return dash;    
    }
    /// <summary>
    /// Both coordinates default to 0.0 when their attribute is missing, and each is wrapped in a
    /// ScaledValue with no further conversion here.
    /// </summary>
    private DashStop ReadDashStop()
    {
        return new DashStop
        {
            Start = new ScaledValue(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("sx", 17), 0.0)),
            End = new ScaledValue(this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("sy", 17), 0.0))
        };
    }
    /// <summary>
    /// Each reader falls back to a default when its attribute is absent: width 0.0, single line,
    /// flat cap and center alignment.
    /// </summary>
    private void ReadAttributes(LineFormat format) {
        format.SetWidth(this.ReadWidth());
        format.SetCompoundType(this.ReadCompoundType());
        format.SetCap(this.ReadCap());
        format.SetAlignment(this.ReadAlignment());
    }

    /// <summary>
    /// The first compared value, a null value and any unmatched value all give CenterAlignment;
    /// only the second compared value gives InsetAlignment.
    /// </summary>
    private DmlPenAlignment ReadAlignment()
    {
        var text = this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("algn", 4), string.Empty);
        if (text == null)
        {
            return DmlPenAlignment.CenterAlignment;
        }

        if (text == PdfNamedAction.DecryptString("ctr", 4))
        {
            return DmlPenAlignment.CenterAlignment;
        }

        if (text == PdfNamedAction.DecryptString("in", 4))
        {
            return DmlPenAlignment.InsetAlignment;
        }
        return DmlPenAlignment.CenterAlignment;
    }
    /// <summary>
    /// The three compared values give round, square and flat caps in that order; a null or
    /// unmatched value also gives FlatLineCap.
    /// </summary>
    private DmlLineEndingCapType ReadCap() 
    {
        var text = this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("cap", 4), string.Empty);
        if (text == null)
        {
            return DmlLineEndingCapType.FlatLineCap;
        }

        if (text == PdfNamedAction.DecryptString("rnd", 4))
        {
            return DmlLineEndingCapType.RoundLineCap;
        }
        if (text == PdfNamedAction.DecryptString("sq", 4))
        {
            return DmlLineEndingCapType.SquareLineCap;
        }

        if (text == PdfNamedAction.DecryptString("flat", 4))
        {
            return DmlLineEndingCapType.FlatLineCap;
        }
        return DmlLineEndingCapType.FlatLineCap;
    }

    /// <summary>
    /// The five compared values map in order to single, double, thick-thin, thin-thick and triple
    /// line types; a null or unmatched value gives SingleLine.
    /// </summary>
    private DmlCompoundLineType ReadCompoundType()
    {
        var text = this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("cmpd", 16), string.Empty);
        if (text == null)
        {
            return DmlCompoundLineType.SingleLine;
        }

        if (text == PdfNamedAction.DecryptString("sng", 16))
        {
            return DmlCompoundLineType.SingleLine;
        }

        if (text == PdfNamedAction.DecryptString("dbl", 16))
        {
            return DmlCompoundLineType.DoubleLines;
        }

        if (text == PdfNamedAction.DecryptString("thickThin", 16))
        {
            return DmlCompoundLineType.ThickThinDoubleLines;
        }

        if (text == PdfNamedAction.DecryptString("thinThick", 16))
        {
            return DmlCompoundLineType.ThinThickDoubleLines;
        }

        if (text == PdfNamedAction.DecryptString("tri", 16))
        {
            return DmlCompoundLineType.ThinThickThinTripleLines;
        }

        return DmlCompoundLineType.SingleLine;
    }

    /// <summary>
    /// Returns the attribute as read, with no unit conversion; a missing attribute gives 0.0.
    /// </summary>
    private double ReadWidth()
    {
        double number = this.ElementReader.GetAttribute(PdfNamedAction.DecryptString("w", 1), 0.0);
        return number;
    }       
}
