/*
 * Turns an outline element read from an XML reader into an OutlineStyle2. Parse checks the current
 * element's local name, binds the reader, reads the element's own attributes (width, compound
 * type, cap, alignment), then walks its child elements. Each child is dispatched through a
 * name-to-index dictionary: fill children go to the ITransformer from Settings, dash children
 * become a PenDashStyle or a DashPattern2 of DashPoint stops, line-end children fill a line end
 * object, and the rest are skipped. The lookup dictionaries live in the shared SymbolTables and
 * are built only on first need, so later parses reuse them. Each attribute reader falls back to a
 * fixed default when its attribute is missing or unrecognized.
 */
using System.Collections.Generic;

internal class ShapeLineConverter : ActionBase, IProducer
{
    /// <summary>
    /// Fill parser used for child indices 0 to 3; null until Settings() creates one or SetSettings
    /// supplies one.
    /// </summary>
    private ITransformer settings;
    public ShapeLineConverter(ActionContext context) : base(context)
    {
    }
    /// <summary>
    /// Creates a DmlFillParser on the current context only the first time it is asked for, so a
    /// transformer given earlier through SetSettings is kept and returned instead.
    /// </summary>
    public ITransformer Settings()
    {
        if (settings == null)
        {
            settings= new DmlFillParser(GetContext());
        }
        return settings;
    }
    /// <summary>
    /// Replaces the fill transformer; passing null makes the next Settings() call build a fresh
    /// DmlFillParser.
    /// </summary>
    public void SetSettings(ITransformer value)
    {
        settings= value;
    }
    /// <summary>
    /// Returns null without binding the reader when the current element has a different local name,
    /// so the reader is left as it was for other code to handle that element.
    /// </summary>
    public OutlineStyle2 Parse(XmlContentReader reader)
    {
        if (reader.LocalName() != LanvoDex.Actions.PdfNamedAction.b("", 6))
        {
            return null;
        }

        // The reader must be bound first, because ReadAttributes, ReadChildren and every helper
        // below go through Reader.
        SetReader(reader);
        OutlineStyle2 outline= new OutlineStyle2();
        // Attributes are read before the children loop, which moves the reader through the child
        // elements.
        ReadAttributes(outline);
        ReadChildren(outline);
        return outline;
    }
    private void ReadChildren(OutlineStyle2 outline)
    {
        // Each pass must consume the current child, either by parsing it or by skipping it; a
        // branch that left the element unread would keep the loop on the same element.
        while (Reader.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("", 8)))
        {
            string name= Reader.LocalName();
            // A null name cannot be looked up, since Dictionary.TryGetValue throws on a null key,
            // so the element is skipped instead.
            if (name == null)
            {
                SkipUnknownElement();
                continue;
            }
            // The name table is shared through SymbolTables and filled once; its values 0 to 11
            // are the case labels of the switch below, so a new entry needs a matching case.
            if (SymbolTables.LineElementIndex == null)
            {
                SymbolTables.LineElementIndex= new Dictionary<string, int>(12)
                                {
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 0 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 1 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 2 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 3 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 4 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 5 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 6 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 7 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 8 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 9 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 10 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 8), 11 }
                                };
            }
            int index;
            // Names missing from the table are skipped, so an unexpected child element does not
            // stop the loop.
            if (!SymbolTables.LineElementIndex.TryGetValue(name, out index))
            {
                SkipUnknownElement();
                continue;
            }
            switch (index)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                    // Indices 0 to 3 all go to the fill transformer, which reads the element from
                    // the same reader, and each result is handed to SetFill.
                    outline.SetFill(Settings().Parse(Reader));
                    break;
                case 4:
                    // Index 4 builds a dash from the element's attributes, while index 5 builds
                    // one from its child stop elements; both results go through SetDash.
                    outline.SetDash(ReadPresetDash());
                    break;
                case 5:
                    outline.SetDash(ReadCustomDash());
                    break;
                case 6:
                    // The line end object is stored first and then fetched back through HeadEnd(),
                    // so ReadLineEnd fills the stored instance; the cast needs that object to be a
                    // LineEndStyle2.
                    outline.SetHeadEnd(new ElementNode());
                    ReadLineEnd((LineEndStyle2)outline.HeadEnd());
                    break;
                case 7:
                    outline.SetTailEnd(new PlainElement());
                    ReadLineEnd((LineEndStyle2)outline.DashPattern());
                    break;
                case 8:
                case 9:
                case 10:
                case 11:
                    // Indices 8 to 11 are recognized names whose content is not kept; SkipElement
                    // consumes them.
                    SkipElement();
                    break;
                default:
                    // No value in the current table reaches this branch, but it keeps the loop
                    // advancing if an index is added without a case.
                    SkipUnknownElement();
                    break;
            }
        }
    }
    /// <summary>
    /// Fills a line end from attributes of the current element; the two sizes come from
    /// ReadLineEndSize and the type from ReadLineEndType, so missing attributes give Medium sizes
    /// and a None type.
    /// </summary>
    private void ReadLineEnd(LineEndStyle2 lineEnd)
    {
        lineEnd.HeadSize(ReadLineEndSize(LanvoDex.Actions.PdfNamedAction.b("", 5)));
        lineEnd.HeadType(ReadLineEndType());
        lineEnd.TailSize(ReadLineEndSize(LanvoDex.Actions.PdfNamedAction.b("", 5)));
    }
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize  ReadLineEndSize(string attributeName)
    {
        // An absent attribute returns Medium, and so does any value matching none of the
        // comparisons below; only an exact string match selects a size.
        string value= Reader.GetAttribute(attributeName, string.Empty);
        if (value == null)
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Medium;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 12))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Small;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 12))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Medium;
        }
        if (value == LanvoDex.Actions.PdfNamedAction.b("", 12))
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Large;
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndSize.Medium;
    }
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndType  ReadLineEndType()
    {
        string value;
        int index;
        // A missing attribute and a value outside the six-entry table both fall through to the
        // final None.
        value= Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 5), string.Empty);
        if ((value) != null)
        {
            // Built once and shared through SymbolTables; the values 0 to 5 map one to one onto
            // the switch cases below.
            if (SymbolTables.LineEndTypeIndex == null)
            {
                SymbolTables.LineEndTypeIndex= new Dictionary<string, int>(6)
                                {
                                    { LanvoDex.Actions.PdfNamedAction.b("", 5), 0 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 5), 1 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 5), 2 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 5), 3 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 5), 4 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 5), 5 }
                                };
            }
            if (SymbolTables.LineEndTypeIndex.TryGetValue(value, out index))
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
    private DocumentHolder ReadPresetDash()
    {
        // Created before the attribute is read, so a missing or unknown value still returns a
        // PenDashStyle, just one on which DashType was never called.
        PenDashStyle dashStyle =new PenDashStyle();
        string value= Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("",12), string.Empty);
        if ((value) != null)
        {
            if (SymbolTables.PresetDashIndex== null)
            {
                // Eleven names map to values 0 to 10, one per DmlPresetDashType case below; the
                // dictionary is cached in SymbolTables after the first preset dash is read.
                SymbolTables.PresetDashIndex= new Dictionary<string, int>(11)
                                {
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 0 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 1 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 2 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 3 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 4 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 5 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 6 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 7 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 8 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 9 },
                                    { LanvoDex.Actions.PdfNamedAction.b("", 12), 10 }
                                };
            }
            int index;
            if (SymbolTables.PresetDashIndex.TryGetValue(value, out index))
            {
                switch (index)
                {
                    case 0:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Solid);
                        break;
                        
                    case 1:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Dot);
                        break;
                    case 2:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.Dash);
                        break;
                        
                    case 3:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDash);
                        break;
                        
                    case 4:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.DashDot);
                        break;
                        
                    case 5:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDashDot);
                        break;
                        
                    case 6:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.LargeDashDotDot);
                        break;
                        
                    case 7:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDash);
                        break;
                        
                    case 8:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDot);
                        break;
                        
                    case 9:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDashDot);
                        break;
                        
                    case 10:
                        dashStyle.DashType(LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPresetDashType.SystemDashDotDot);
                        break;

                 }
            }
        }
        return dashStyle;
    }
    private DocumentHolder ReadCustomDash()
    {
        // Stops are added in document order; with no matching child elements nothing is added to
        // GetPoints() and the pattern is still returned.
        DashPattern2 pattern= new DashPattern2();
        while (Reader.IsStartElement(LanvoDex.Actions.PdfNamedAction.b("",10)))
        {
            string name= Reader.LocalName();
            // Only children with the stop name become DashPoint entries; any other child is
            // skipped so the loop still advances.
            if ((name != null) && (name == LanvoDex.Actions.PdfNamedAction.b("", 10)))
            {
                pattern.GetPoints().Add(ReadDashStop());
            }
            else
            {
                SkipUnknownElement();
            }
        }
        return pattern;
    }
    private DashPoint  ReadDashStop()
    {
        DashPoint point= new DashPoint();
        // Each length defaults to 0.0 when its attribute is absent, so a stop that gives only a
        // dash length gets a space length of 0.0.
        point.SetDashLength(new ScaledValue(Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 12), 0.0)));
        point.SetSpaceLength(new ScaledValue(Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 12), 0.0)));
        return point;
    }
    private void ReadAttributes(OutlineStyle2 outline)
    {
        // Every setter receives a value even when its attribute is missing, because each reader
        // below supplies its own default.
        outline.SetWidth(ReadWidth());
        outline.SetCompoundType(ReadCompoundType());
        outline.SetCapType(ReadCapType());
        outline.SetAlignment(ReadAlignment());
    }
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment  ReadAlignment()
    {
        // A missing or unmatched value gives CenterAlignment; InsetAlignment comes only from the
        // second comparison.
        string value= Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 3), string.Empty);
        if ((value) != null)
        {
            if ((value==LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.CenterAlignment;
            }
            if ((value==LanvoDex.Actions.PdfNamedAction.b("", 3)))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.InsetAlignment;
            }
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlPenAlignment.CenterAlignment;
    }
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType  ReadCapType()
    {
        // FlatLineCap is the result both for a missing attribute and for any value matching none
        // of the three comparisons.
        string value= Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 12), string.Empty);
        if ((value) != null)
        {
            if ((value== LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.RoundLineCap;
            }
            if ((value== LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.SquareLineCap;
            }
            if ((value==LanvoDex.Actions.PdfNamedAction.b("", 12)))
            {
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap;
            }
        }
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlLineEndingCapType.FlatLineCap;
    }  
    private LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType  ReadCompoundType()
    {
        string value= Reader.GetAttribute(LanvoDex.Actions.PdfNamedAction.b("", 4), string.Empty);
        // Literal values choose the type: "tri" returns ThinThickThinTripleLines, "thinThick"
        // returns ThinThickDoubleLines, "dbl" breaks out to the DoubleLines return after the
        // switch, and null or any unlisted string returns SingleLine.
        switch(value)
        {
            case null:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.SingleLine;
            case "dbl":
                break;
            case "tri":
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickThinTripleLines;
            case "thinThick":
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThinThickDoubleLines;
            case "thickThin":
                 return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.ThickThinDoubleLines;
            default:
                return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.SingleLine;
        }
        // Reached only from the "dbl" case, since every other case returns inside the switch.
        return LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines.DmlCompoundLineType.DoubleLines;
    }
    private double  ReadWidth()
    {
       // Width defaults to 0.0 when the attribute is absent, and the value is returned as read,
       // with no range check.
       return Reader.GetAttributeDouble(LanvoDex.Actions.PdfNamedAction.b("", 11), 0.0);
    }
}
