/*
 * Maps a DrawingML "ln" line element from an XML reader into a LineStyle2. The public entry method
 * checks that the reader is on "ln" and calls oys on the reader. It then copies the width,
 * compound type, cap and alignment attributes, and walks the child elements: fills go to a lazily
 * created resolver, dash, line-end and join children are parsed here, and anything else goes to
 * oyt or oyu. Attribute values become enum members through switch helpers that fall back to a
 * fixed default for missing or unknown strings.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

internal class DmlLineReader : ActionBase2, IMapper
{
    /// <summary>
    /// Backing store for LineFormat; it stays null until LineFormat is first read or assigned.
    /// </summary>
    private IResolver _innerContent;
    public DmlLineReader(ActionContext context)
        : base(context)
    {
    }

    public IResolver LineFormat
    {
        get
        {
            // Built on first get from oyr(); assigning null through the setter makes the next get
            // build a fresh EffectFactory.
            if (_innerContent == null)
                _innerContent = new EffectFactory(oyr());
            return _innerContent;
        }
        set
        {
            _innerContent = value;
        }
    }

    public LineStyle2 __n5feceb66ffc86f38d952786c(XmlReaderBase document)
    {
        // Returns null without calling oys or reading anything when the current element is not
        // "ln", so callers must check for null.
        if (document.CurrentLocalName != "ln")
            return null;

        oys(document);
        LineStyle2 element = new LineStyle2();
        // Attributes are read before FillContentTo, because the child loop moves the reader off
        // the "ln" element and its attributes would no longer be current.
        SetAttributeTo(element);
        FillContentTo(element);
        return element;
    }

    private void SetAttributeTo(LineStyle2 element)
    {
        #region InnerMethod
        // A missing "w" attribute gives a width of 0.
        element.wqz(GetLineStrokeWidth());
        // The empty-string default sends a missing attribute to the default branch, so it yields
        // SingleLine.
        element.wqz(GetCompoundLineType(ReaderSource.GetAttributeOrDefault("cmpd", string.Empty)));//复合类型
        element.wrb(GetLineCapType(ReaderSource.GetAttributeOrDefault("cap", string.Empty)));
        element.wqz(GetPenAlignment(ReaderSource.GetAttributeOrDefault("algn", string.Empty)));
        #endregion
    }

    private double GetLineStrokeWidth()
    {
        return ReaderSource.GetAttributeDoubleOrDefault("w", 0d);
    }

    /// <summary>
    /// A missing or unrecognised cap value, like "flat", gives FlatLineCap.
    /// </summary>
    private DmlLineEndingCapType GetLineCapType(string val)
    {
        switch (val)
        {
            case "rnd":
                return DmlLineEndingCapType.RoundLineCap;
            case "sq":
                return DmlLineEndingCapType.SquareLineCap;
            case "flat":
            default:
                return DmlLineEndingCapType.FlatLineCap;
        }
    }

    private DmlCompoundLineType GetCompoundLineType(string val)
    {
        switch (val)
        {
            case "dbl":
                return DmlCompoundLineType.DoubleLines;
            case "thickThin":
                return DmlCompoundLineType.ThickThinDoubleLines;
            case "thinThick":
                return DmlCompoundLineType.ThinThickDoubleLines;
            case "tri":
                return DmlCompoundLineType.ThinThickThinTripleLines;
            case "sng":
            default:
                return DmlCompoundLineType.SingleLine;
        }
    }

    /// <summary>
    /// Only "in" changes the result; "ctr", an empty value and any other string all give
    /// CenterAlignment.
    /// </summary>
    private DmlPenAlignment GetPenAlignment(string val)
    {
        switch (val)
        {
            case "ctr":
                return DmlPenAlignment.CenterAlignment;
            case "in":
                return DmlPenAlignment.InsetAlignment;
            default:
                return DmlPenAlignment.CenterAlignment;
        }
    }

    private void FillContentTo(LineStyle2 element)
    {
        // Repeats for each element ReadToElement("ln") yields, dispatching on that element's local
        // name.
        while (ReaderSource.ReadToElement("ln"))
        {
            switch (ReaderSource.CurrentLocalName)
            {
                case "noFill":
                case "solidFill":
                case "gradFill":
                case "pattFill":
                    // All four fill kinds go to the same resolver, which reads the fill element
                    // from ReaderSource itself.
                    element.wqz(LineFormat.__n5feceb66ffc86f38d952786c(ReaderSource));
                    break;
                case "prstDash":
                    element.wqz(GetPresetDashType());
                    break;
                case "custDash":
                    element.wqz(GetCustomDashStyle());
                    break;
                case "headEnd":
                    // The new object is stored first and then fetched back through element.Brush,
                    // so its attributes are read from the current headEnd element.
                    element.wqz(new LineBrush());
                    SetAttributeTo((CopyableBase)element.Brush);
                    break;
                case "tailEnd":
                    // Tail ends follow the same store-then-read pattern, fetching the object back
                    // through element.Glow.
                    element.wqz(new CopyableShape());
                    SetAttributeTo((CopyableBase)element.Glow);
                    break;
                case "bevel":
                    element.wqz(DmlLineJoinStyle.Bevel);
                    break;
                case "miter":
                    element.wqz(DmlLineJoinStyle.Miter);
                    // The "lim" attribute is read through oyq() rather than ReaderSource and
                    // defaults to 0 when absent.
                    element.wqz(new FixedPointValue(oyq().GetAttributeDoubleOrDefault("lim", 0d)));
                    break;
                case "round":
                    element.wqz(DmlLineJoinStyle.Round);
                    break;
                case "extLst":
                    // Extension lists go to oyt, while any other unhandled child falls to oyu.
                    oyt();
                    break;
                default:
                    oyu();
                    break;
            }
        }
    }

    private void SetAttributeTo(CopyableBase lineEnd)
    {
        // Width comes from "w" and length from "len"; each becomes Medium when missing or unknown,
        // and a missing "type" gives None.
        lineEnd.lxt(GetLineEndSize("w"));
        lineEnd.lxv(GetLineEndType());
        lineEnd.lxv(GetLineEndSize("len"));
    }

    private DmlLineEndSize GetLineEndSize(string attributeName)
    {
        switch (ReaderSource.GetAttributeOrDefault(attributeName, string.Empty))
        {
            case "sm":
                return DmlLineEndSize.Small;
            case "lg":
                return DmlLineEndSize.Large;
            case "med":
            default:
                return DmlLineEndSize.Medium;
        }
    }

    private DmlLineEndType GetLineEndType()
    {
        switch (ReaderSource.GetAttributeOrDefault("type", string.Empty))
        {
            case "triangle":
                return DmlLineEndType.TriangleArrowHead;
            case "stealth":
                return DmlLineEndType.StealthArrow;
            case "diamond":
                return DmlLineEndType.Diamond;
            case "oval":
                return DmlLineEndType.Oval;
            case "arrow":
                return DmlLineEndType.ArrowHead;
            case "none":
            default:
                return DmlLineEndType.None;
        }
    }

    private DashSettings GetCustomDashStyle()
    {
        CustomDashStops dashStyle = new CustomDashStops();
        // Adds one DashStop for each "ds" child and hands every other child to oyu; a custDash
        // with no "ds" children returns an empty stop list.
        while (ReaderSource.ReadToElement("custDash"))
        {
            if (ReaderSource.CurrentLocalName == "ds")
                dashStyle.orc().Add(GetDashStop());
            else
                oyu();
        }
        return dashStyle;
    }

    private DashStop GetDashStop()
    {
        DashStop dashStop = new DashStop();
        // Missing "d" or "sp" attributes become 0 before being wrapped in FixedPointValue.
        dashStop.aavh(new FixedPointValue(ReaderSource.GetAttributeDoubleOrDefault("d", 0d)));
        dashStop.aavi(new FixedPointValue(ReaderSource.GetAttributeDoubleOrDefault("sp", 0d)));
        return dashStop;
    }

    private DashSettings GetPresetDashType()
    {
        DefaultLineEffectSet style = new DefaultLineEffectSet();
        // When "val" is missing or not listed, aavd is never called and the DefaultLineEffectSet
        // is returned as constructed.
        switch (ReaderSource.GetAttributeOrDefault("val", string.Empty))
        {
            case "solid":
                style.aavd(DmlPresetDashType.Solid);
                break;
            case "dot":
                style.aavd(DmlPresetDashType.Dot);
                break;
            case "dash":
                style.aavd(DmlPresetDashType.Dash);
                break;
            case "lgDash":
                style.aavd(DmlPresetDashType.LargeDash);
                break;
            case "dashDot":
                style.aavd(DmlPresetDashType.DashDot);
                break;
            case "lgDashDot":
                style.aavd(DmlPresetDashType.LargeDashDot);
                break;
            case "lgDashDotDot":
                style.aavd(DmlPresetDashType.LargeDashDotDot);
                break;
            case "sysDash":
                style.aavd(DmlPresetDashType.SystemDash);
                break;
            case "sysDot":
                style.aavd(DmlPresetDashType.SystemDot);
                break;
            case "sysDashDot":
                style.aavd(DmlPresetDashType.SystemDashDot);
                break;
            case "sysDashDotDot":
                style.aavd(DmlPresetDashType.SystemDashDotDot);
                break;
        }
        return style;
    }
}
