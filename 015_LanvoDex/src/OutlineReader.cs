/*
 * Reads one outline element from an element source into an OutlineProperties object. It first
 * checks the element's name. Then it reads the element's own attributes: width, compound type, cap
 * and pen alignment. After that it walks the child elements and maps each child name to an integer
 * code, using dictionaries that are built lazily and cached in static fields on
 * FontAlternateLookup. Each code selects a parser for page, dash, gradient or line-end data, and
 * unmatched children are skipped. Attributes are read before the children, because CreateStyle
 * moves the reader onto each child in turn.
 */
using System.Collections.Generic;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Outlines;

internal class OutlineReader : ElementBase2, IElementVisitor
{
    /// <summary>
    /// Backing field for Pages. It stays null until first read or until a caller assigns it.
    /// </summary>
    private PageCollection pages;

    public OutlineReader(ReaderContext doc) : base (doc)
    {
    }

    public PageCollection Pages
    {
        get
        {
            // On first access a PageIndex is built from the reader context. Assigning null makes
            // the next read build a new one.
            if (pages == null)
                pages = new PageIndex(GetContext());
            return pages;
        }
        set
        {
            pages = value;
        }
    }

    public OutlineProperties ReadElement(ElementSource shapeDataset)
    {
        // A non-matching element returns null before BeginElement runs, so the caller gets no
        // properties and nothing is started.
        if (shapeDataset.LocalName() != PdfNamedAction.b("", 1))
            return null;

        // BeginElement must come before CreatePropertie, whose getters read attributes of this
        // element.
        BeginElement(shapeDataset);

        var ds = new OutlineProperties();
        CreatePropertie(ds);
        CreateStyle(ds);

        return ds;
    }

    void CreateStyle(OutlineProperties properties)
    {
        string key;
        int value;
        // Each pass positions ValueReader2 on the next child until ReadChild returns false.
        while (ValueReader2.ReadChild(PdfNamedAction.b("", 6)))
        {
            key = ValueReader2.LocalName();
            // A child without a local name cannot be looked up, so it is skipped.
            if (key == null)
            {
                SkipElement();
                continue;
            }

            // The name-to-code table is built once and shared by every reader through the static
            // field. It holds twelve entries with codes 0 to 11, matching the initial capacity.
            if (FontAlternateLookup.StartShapeDataSetPropertiesMapping == null)
            {
                int keycount = 12;
                var dic = new Dictionary<string, int>(keycount);
                dic.Add(PdfNamedAction.b("", 6), 0);
                dic.Add(PdfNamedAction.b("", 6), 1);
                dic.Add(PdfNamedAction.b("", 6), 2);
                dic.Add(PdfNamedAction.b("", 6), 3);
                dic.Add(PdfNamedAction.b("", 6), 4);
                dic.Add(PdfNamedAction.b("", 6), 5);
                dic.Add(PdfNamedAction.b("", 6), 6);
                dic.Add(PdfNamedAction.b("", 6), 7);
                dic.Add(PdfNamedAction.b("", 6), 8);
                dic.Add(PdfNamedAction.b("", 6), 9);
                dic.Add(PdfNamedAction.b("", 6), 10);
                dic.Add(PdfNamedAction.b("", 6), 11);
                FontAlternateLookup.StartShapeDataSetPropertiesMapping = dic;
            }

            // Names missing from the table are skipped rather than failing the whole outline.
            if (!FontAlternateLookup.StartShapeDataSetPropertiesMapping.TryGetValue(key, out value))
            {
                SkipElement();
                continue;
            }

            switch (value)
            {
                // Codes 0 to 3 all hand the reader to the page collection, which reads the current
                // child.
                case 0:
                case 1:
                case 2:
                case 3:
                    properties.Set(Pages.Read(ValueReader2));
                    break;
                case 4:
                    properties.Set(Dml_DashStopsParse());
                    break;
                case 5:
                    properties.Set(Dml_FillsParse());
                    break;
                case 6:
                    properties.Set(new EmptyFill());
                    // The cast to LineEndWriter assumes GetHeadEnd returns that type, otherwise it
                    // throws InvalidCastException. The head end's width, type and length then come
                    // from this child's attributes.
                    CreateProperite((LineEndWriter)properties.GetHeadEnd());
                    break;
                case 7:
                    properties.Set(new SolidFill3());
                    // Same as code 6, but for the tail end, after a SolidFill3 is set.
                    CreateProperite((LineEndWriter)properties.GetTailEnd());
                    break;
                case 8:
                case 9:
                case 10:
                case 11:
                    // Codes 8 to 11 go to IgnoreElement, while unknown codes in the default branch
                    // go to SkipElement.
                    IgnoreElement();
                    break;
                default:
                    SkipElement();
                    break;
            }
        }
    }

    /// <summary>
    /// Fills one line end from the current child. Width and length are read through the same
    /// attribute-name call, with keycount 0 for both.
    /// </summary>
    private void CreateProperite(LineEndWriter dlp)
    {
        int keycount = 0;
        dlp.SetWidth(Dml_LineEndSize(PdfNamedAction.b("", keycount)));
        dlp.SetType(Str_LineEndType());
        dlp.SetLength(Dml_LineEndSize(PdfNamedAction.b("", keycount)));
    }

    private DmlLineEndSize Dml_LineEndSize(string endSize)
    {
        // A missing attribute yields the empty-string default, which matches none of the tests and
        // falls through to Medium.
        string w16 = ValueReader2.GetAttribute(endSize, string.Empty);         //线条属性  箭头大小  endSize
        // The tests run in order and the first match wins, so Small is checked before Medium and
        // Large.
        if (w16 == PdfNamedAction.b("", 14))
            return DmlLineEndSize.Small;
        if (w16 == PdfNamedAction.b("", 14))
            return DmlLineEndSize.Medium;
        if (w16 == PdfNamedAction.b("", 14))
            return DmlLineEndSize.Large;
        return DmlLineEndSize.Medium;
    }

    private DmlLineEndType Str_LineEndType()
    {
        var s = ValueReader2.GetAttribute(PdfNamedAction.b("", 12), string.Empty);         //线条属性  箭头样式
        // A null value gives None without building the table.
        if (s == null)
            return DmlLineEndType.None;

        // Six names map to codes 0 to 5. This table is cached statically in the same way as the
        // child-name table.
        if (FontAlternateLookup.EndShapeDataSetPropertiesMapping == null)
        {
            int k = 6;
            var dic = new Dictionary<string, int>(k);
            dic.Add(PdfNamedAction.b("", 12), 0);
            dic.Add(PdfNamedAction.b("", 12), 1);
            dic.Add(PdfNamedAction.b("", 12), 2);
            dic.Add(PdfNamedAction.b("", 12), 3);
            dic.Add(PdfNamedAction.b("", 12), 4);
            dic.Add(PdfNamedAction.b("", 12), 5);
            FontAlternateLookup.EndShapeDataSetPropertiesMapping = dic;
        }
        int pay;
        // A name not in the table returns None.
        if (!FontAlternateLookup.EndShapeDataSetPropertiesMapping.TryGetValue(s, out pay))
            return DmlLineEndType.None;

        // For example, a name mapped to code 3 returns Diamond, and code 5 returns ArrowHead.
        switch (pay)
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
            default:
                return DmlLineEndType.None;
        }
    }

    /// <summary>
    /// 解析线条虚线样式
    /// </summary>
    private OutlinePart Dml_DashStopsParse()
    {
        var key = string.Empty;
        key = ValueReader2.GetAttribute(PdfNamedAction.b("", 0), string.Empty);
        // A null value returns a builder with no preset set.
        if (key == null)
            return new DashStyleBuilder();

        // Eleven names map to codes 0 to 10, one for each preset dash type below.
        if (FontAlternateLookup.StartLinePropertyDataSetPropertiesMapping == null)
        {
            int keycount = 11;
            var dic = new Dictionary<string, int>(keycount);
            dic.Add(PdfNamedAction.b("", 0), 0);
            dic.Add(PdfNamedAction.b("", 0), 1);
            dic.Add(PdfNamedAction.b("", 0), 2);
            dic.Add(PdfNamedAction.b("", 0), 3);
            dic.Add(PdfNamedAction.b("", 0), 4);
            dic.Add(PdfNamedAction.b("", 0), 5);
            dic.Add(PdfNamedAction.b("", 0), 6);
            dic.Add(PdfNamedAction.b("", 0), 7);
            dic.Add(PdfNamedAction.b("", 0), 8);
            dic.Add(PdfNamedAction.b("", 0), 9);
            dic.Add(PdfNamedAction.b("", 0), 10);
            FontAlternateLookup.StartLinePropertyDataSetPropertiesMapping = dic;
        }
        int key1;
        var ChannelCollection = new DashStyleBuilder();
        // If the name is not found, the builder is returned unchanged with no preset.
        if (FontAlternateLookup.StartLinePropertyDataSetPropertiesMapping.TryGetValue(key, out key1))
        {
            switch (key1)
            {
                case 0:
                    ChannelCollection.SetPreset(DmlPresetDashType.Solid);
                    break;
                case 1:
                    ChannelCollection.SetPreset(DmlPresetDashType.Dot);
                    break;
                case 2:
                    ChannelCollection.SetPreset(DmlPresetDashType.Dash);
                    break;
                case 3:
                    ChannelCollection.SetPreset(DmlPresetDashType.LargeDash);
                    break;
                case 4:
                    ChannelCollection.SetPreset(DmlPresetDashType.DashDot);
                    break;
                case 5:
                    ChannelCollection.SetPreset(DmlPresetDashType.LargeDashDot);
                    break;
                case 6:
                    ChannelCollection.SetPreset(DmlPresetDashType.LargeDashDotDot);
                    break;
                case 7:
                    ChannelCollection.SetPreset(DmlPresetDashType.SystemDash);
                    break;
                case 8:
                    ChannelCollection.SetPreset(DmlPresetDashType.SystemDot);
                    break;
                case 9:
                    ChannelCollection.SetPreset(DmlPresetDashType.SystemDashDot);
                    break;
                case 10:
                    ChannelCollection.SetPreset(DmlPresetDashType.SystemDashDotDot);
                    break;
            }
        }

        return ChannelCollection;
    }

    private OutlinePart Dml_FillsParse()
    {
        // The gradient is returned even when no child matches, in which case its stop list stays
        // empty.
        var gradientCollection = new GradientFill();
        while (ValueReader2.ReadChild(PdfNamedAction.b("", 2)))
        {
            string name = ValueReader2.LocalName();
            // Only children with the expected name become stops. Others are skipped so the loop
            // can move on.
            if (name != PdfNamedAction.b("", 2))
            {
                SkipElement();
                continue;
            }
            gradientCollection.Stops().Add(CreatDmlGradientStop());
        }
        return gradientCollection;
    }

    private GradientStop2 CreatDmlGradientStop()
    {
        var channel = new GradientStop2();
        int keycount = 6;
        // Position and value each become a GradientValue, and each defaults to 0 when its
        // attribute is missing.
        channel.SetPosition(new GradientValue(ValueReader2.GetAttribute(PdfNamedAction.b("", keycount), 0d)));
        channel.SetValue(new GradientValue(ValueReader2.GetAttribute(PdfNamedAction.b("", keycount), 0d)));
        return channel;
    }

    private void CreatePropertie(OutlineProperties dlp)
    {
        // The four values come from the outline element's own attributes, in this order, before
        // any child is read.
        dlp.Set(Dml_XFRM_avLst());
        dlp.Set(Dml_CompoundLineType());
        dlp.Set(Str_DmlLineEndingCapType());
        dlp.Set(Style_PenAlignment());
    }

    private DmlPenAlignment Style_PenAlignment()
    {
        var s = ValueReader2.GetAttribute(PdfNamedAction.b("", 3), string.Empty);         //线条属性  线宽的绘制方式  PenAlignment
        // Both named values are compared in order. A missing or unmatched value gives
        // CenterAlignment, the same as the first match.
        if (s == PdfNamedAction.b("", 3))
            return DmlPenAlignment.CenterAlignment;
        if (s == PdfNamedAction.b("", 3))
            return DmlPenAlignment.InsetAlignment;
        return DmlPenAlignment.CenterAlignment;
    }

    private DmlLineEndingCapType Str_DmlLineEndingCapType()
    {
        string s = ValueReader2.GetAttribute(PdfNamedAction.b("", 14), string.Empty);         //直线的末端绘制方式
        // Unknown or missing values fall back to FlatLineCap, the same result as the third test.
        if (s == PdfNamedAction.b("", 14))
            return DmlLineEndingCapType.RoundLineCap;
        if (s == PdfNamedAction.b("", 14))
            return DmlLineEndingCapType.SquareLineCap;
        if (s == PdfNamedAction.b("", 14))
            return DmlLineEndingCapType.FlatLineCap;
        return DmlLineEndingCapType.FlatLineCap;
    }

    /// <summary>
    /// 复合线标记类型
    /// </summary>
    private DmlCompoundLineType Dml_CompoundLineType()
    {
        var s = ValueReader2.GetAttribute(PdfNamedAction.b("", 11), string.Empty);         //线条属性  复合线类型
        // The five tests run in order. Anything unmatched, including a missing attribute, gives
        // SingleLine.
        if (s == PdfNamedAction.b("", 11))
            return DmlCompoundLineType.SingleLine;
        if (s == PdfNamedAction.b("", 11))
            return DmlCompoundLineType.DoubleLines;
        if (s == PdfNamedAction.b("", 11))
            return DmlCompoundLineType.ThickThinDoubleLines;
        if (s == PdfNamedAction.b("", 11))
            return DmlCompoundLineType.ThinThickDoubleLines;
        if (s == PdfNamedAction.b("", 11))
            return DmlCompoundLineType.ThinThickThinTripleLines;
        return DmlCompoundLineType.SingleLine;
    }

    private double Dml_XFRM_avLst()
    {
        // A missing attribute gives 0.
        return ValueReader2.GetAttribute(PdfNamedAction.b("", 6), 0d);
    }
}
