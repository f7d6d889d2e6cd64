using System;
using System.Drawing;

internal class StyleSource2
{
    protected object Content;

    private Worksheet2 m_Sheet;

    private EntryCollection5 m_Entries;

    internal ColorValue2 Colors;

    /// <summary>
    /// Line width in EMU
    /// </summary>
    private int m_LineWidth;

    private int m_Flags;

    private GradientFill m_Fill;

    internal object CurrValue
    {
        get
        {
            return Content;
        }
        set
        {
            Content = value;
        }
    }

    internal StyleSource2(Worksheet2 Sheet, object Value)
    {
        Content = Value;
        m_Sheet = Sheet;
        Colors = new ColorValue2(true);
    }

    internal EntryCollection5 ExistingEntries()
    {
        return m_Entries;
    }

    internal EntryCollection5 Entries
    {
        get
        {
            if (m_Entries == null)
            {
                m_Entries = new EntryCollection5();
            }
            return m_Entries;
        }
    }

    internal FlagKind Compound
    {
        get
        {
            if (m_Entries == null)
            {
                return FlagKind.Single;
            }
            object value = m_Entries.GetValue(PropertyKey.DashStyle);
            if (value == null)
            {
                return FlagKind.Single;
            }
            return (FlagKind)value;
        }
        set
        {
            Entries.Put(PropertyKey.DashStyle, value);
            Invalidate();
        }
    }

    internal ChartMarkerKind DashType
    {
        get
        {
            object value = Entries.GetValue(PropertyKey.PresetDash);
            if (value != null)
            {
                return (ChartMarkerKind)value;
            }
            return ChartMarkerKind.Default;
        }
        set
        {
            Entries.Put(PropertyKey.PresetDash, value);
            Invalidate();
        }
    }

    internal ModeKind JoinType
    {
        get
        {
            object value = Entries.GetValue(PropertyKey.JoinType);
            if (value != null)
            {
                return (ModeKind)value;
            }
            return ModeKind.Round;
        }
        set
        {
            Entries.Put(PropertyKey.JoinType, value);
            Invalidate();
        }
    }

    internal ColorValue CapType
    {
        get
        {
            object value = Entries.GetValue(PropertyKey.CapType);
            if (value == null)
            {
                return ColorValue.Default;
            }
            return (ColorValue)value;
        }
        set
        {
            Entries.Put(PropertyKey.CapType, value);
            Invalidate();
        }
    }

#if MELLARIO_LINE_ARROWS // the head/tail arrow properties are named by no other file
    internal AlignmentKind7 HeadArrowType
    {
        get
        {
            object value = Entries.GetValue(LookupKey.HeadArrowType);
            if (value != null)
            {
                return (AlignmentKind7)value;
            }
            return AlignmentKind7.None;
        }
        set
        {
            Entries.Put(LookupKey.HeadArrowType, value);
        }
    }

    internal AlignmentKind7 TailArrowType
    {
        get
        {
            object value = Entries.GetValue(LookupKey.TailArrowType);
            if (value != null)
            {
                return (AlignmentKind7)value;
            }
            return AlignmentKind7.None;
        }
        set
        {
            Entries.Put(LookupKey.TailArrowType, value);
        }
    }

    internal AngleValue HeadArrowLength
    {
        get
        {
            object value = Entries.GetValue(LookupKey.HeadArrowLength);
            if (value == null)
            {
                return AngleValue.Short;
            }
            return (AngleValue)value;
        }
        set
        {
            Entries.Put(LookupKey.HeadArrowLength, value);
        }
    }

    internal AngleValue TailArrowLength
    {
        get
        {
            object value = Entries.GetValue(LookupKey.TailArrowLength);
            if (value == null)
            {
                return AngleValue.Short;
            }
            return (AngleValue)value;
        }
        set
        {
            Entries.Put(LookupKey.TailArrowLength, value);
        }
    }

    internal ArrowWidth HeadArrowWidth
    {
        get
        {
            object value = Entries.GetValue(LookupKey.HeadArrowWidth);
            if (value != null)
            {
                return (ArrowWidth)value;
            }
            return ArrowWidth.Narrow;
        }
        set
        {
            Entries.Put(LookupKey.HeadArrowWidth, value);
        }
    }

    internal ArrowWidth TailArrowWidth
    {
        get
        {
            object value = Entries.GetValue(LookupKey.TailArrowWidth);
            if (value != null)
            {
                return (ArrowWidth)value;
            }
            return ArrowWidth.Narrow;
        }
        set
        {
            Entries.Put(LookupKey.TailArrowWidth, value);
        }
    }
#endif

    public Color LineColor
    {
        get
        {
            return Colors.ResolveColor(m_Sheet.Document().rdq());
        }
        set
        {
            if (value.IsEmpty)
            {
                Colors.SetColor(FormulaErrorKind.Auto, 0);
            }
            else
            {
                Colors.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
                if (LineColorType == ColorType.None || LineColorType == ColorType.Automatic)
                {
                    LineColorType = ColorType.Solid;
                }
            }
            Invalidate();
            m_Flags |= 1024;
        }
    }

    internal void SetColorValue(Color value)
    {
        if (value.IsEmpty)
        {
            Colors.SetColor(FormulaErrorKind.Auto, 0);
        }
        else
        {
            Colors.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
        }
        Invalidate();
        m_Flags |= 1024;
    }

    /// <summary>
    /// Opacity in percent
    /// </summary>
    internal int Alpha
    {
        get
        {
            object value = Entries.GetValue(PropertyKey.Alpha);
            if (value != null)
            {
                return (int)value / 1000;
            }
            return 100;
        }
        set
        {
            TaggedValue entry = Entries.FindEntry(PropertyKey.Alpha);
            if (entry == null)
            {
                Entries.Put(PropertyKey.Alpha, value * 1000);
                return;
            }
            entry.Tag = value * 1000;
        }
    }

    public double Transparency
    {
        get
        {
            return Math.Round((100 - Alpha) / 100d, 2);
        }
        set
        {
            if (value < 0d || value > 1d)
            {
                throw new RecordException(ErrorCode.InvalidArgument, "");
            }
            Alpha = 100 - (int)(value * 100d);
        }
    }

    internal void Invalidate()
    {
        if (Content != null)
        {
            if (Content is LayerState)
            {
                ((LayerState)Content).ResetLoaded(null);
            }
            else if (Content is CellFormat12)
            {
                ((CellFormat12)Content).mwm((object)null);
            }
        }
        if (LineColorType == ColorType.Automatic)
        {
            LineColorType = ColorType.Solid;
        }
    }

    public BorderSide2 DashStyle
    {
        get
        {
            if (ExistingEntries() != null && DashType != ChartMarkerKind.Default)
            {
                switch (DashType)
                {
                    case ChartMarkerKind.Solid:
                    case ChartMarkerKind.Thin:
                    case ChartMarkerKind.Thick:
                        return BorderSide2.Solid;
                    case ChartMarkerKind.RoundDot:
                        return BorderSide2.RoundDot;
                    case ChartMarkerKind.Dash:
                        return BorderSide2.Dash;
                    case ChartMarkerKind.SquareDot:
                    case ChartMarkerKind.LongSquareDot:
                        return BorderSide2.SquareDot;
                }
            }
            switch ((m_Flags & 240) >> 4)
            {
                case 1:
                    return BorderSide2.Solid;
                case 2:
                    return BorderSide2.SquareDot;
                case 3:
                    return BorderSide2.RoundDot;
                case 4:
                    return BorderSide2.Dash;
                case 6:
                    return BorderSide2.DashDotDot;
                case 7:
                    return BorderSide2.LongDash;
                case 8:
                    return BorderSide2.LongDashDot;
                default:
                    return BorderSide2.None;
            }
        }
        set
        {
            m_Flags &= -241;
            if (ExistingEntries() != null && DashType != ChartMarkerKind.Default)
            {
                DashType = ChartMarkerKind.Default;
            }
            Visible = true;
            switch (value)
            {
                case BorderSide2.Solid:
                    m_Flags |= 16;
                    DashType = ChartMarkerKind.Solid;
                    break;
                case BorderSide2.SquareDot:
                    m_Flags |= 32;
                    DashType = ChartMarkerKind.SquareDot;
                    break;
                case BorderSide2.RoundDot:
                    m_Flags |= 48;
                    DashType = ChartMarkerKind.RoundDot;
                    break;
                case BorderSide2.Dash:
                    m_Flags |= 64;
                    DashType = ChartMarkerKind.Dash;
                    break;
                case BorderSide2.DashDotDot:
                    m_Flags |= 96;
                    break;
                case BorderSide2.LongDash:
                    m_Flags |= 112;
                    break;
                case BorderSide2.LongDashDot:
                    m_Flags |= 128;
                    break;
            }
            Invalidate();
            m_Flags |= 2048;
        }
    }

    internal void SetDashStyle(BorderSide2 value)
    {
        m_Flags &= -241;
        if (ExistingEntries() != null && DashType != ChartMarkerKind.Default)
        {
            DashType = ChartMarkerKind.Default;
        }
        switch (value)
        {
            case BorderSide2.Solid:
                m_Flags |= 16;
                DashType = ChartMarkerKind.Solid;
                break;
            case BorderSide2.SquareDot:
                m_Flags |= 32;
                DashType = ChartMarkerKind.SquareDot;
                break;
            case BorderSide2.RoundDot:
                m_Flags |= 48;
                DashType = ChartMarkerKind.RoundDot;
                break;
            case BorderSide2.Dash:
                m_Flags |= 64;
                DashType = ChartMarkerKind.Dash;
                break;
            case BorderSide2.DashDotDot:
                m_Flags |= 96;
                break;
            case BorderSide2.LongDash:
                m_Flags |= 112;
                break;
            case BorderSide2.LongDashDot:
                m_Flags |= 128;
                break;
        }
        m_Flags |= 2048;
    }

    public SortOrder3 Weight
    {
        get
        {
            if (m_LineWidth <= 3175)
            {
                return SortOrder3.Hairline;
            }
            if (m_LineWidth <= 12700)
            {
                return SortOrder3.Narrow;
            }
            if (m_LineWidth <= 25400)
            {
                return SortOrder3.Medium;
            }
            return SortOrder3.Wide;
        }
        set
        {
            switch (value)
            {
                case SortOrder3.Hairline:
                    m_LineWidth = 3175;
                    break;
                case SortOrder3.Narrow:
                    m_LineWidth = 12700;
                    break;
                case SortOrder3.Medium:
                    m_LineWidth = 25400;
                    break;
                case SortOrder3.Wide:
                    m_LineWidth = 38100;
                    break;
            }
            Invalidate();
            m_Flags |= 512;
        }
    }

    /// <summary>
    /// Line width in points
    /// </summary>
    public double Width
    {
        get
        {
            return m_LineWidth / SpreadsheetConstants.EmusPerPoint;
        }
        set
        {
            m_LineWidth = (int)(value * SpreadsheetConstants.EmusPerPoint + 0.5);
            Invalidate();
            m_Flags |= 512;
        }
    }

    internal ColorType LineColorType
    {
        get
        {
            switch (m_Flags & 15)
            {
                case 1:
                    return ColorType.None;
                case 2:
                    return ColorType.Solid;
                case 3:
                    return ColorType.Fill;
                default:
                    return ColorType.Automatic;
            }
        }
        set
        {
            m_Flags &= -16;
            switch (value)
            {
                case ColorType.Solid:
                    m_Flags |= 2;
                    break;
                case ColorType.None:
                    m_Flags |= 1;
                    break;
                case ColorType.Fill:
                    m_Flags |= 3;
                    break;
            }
            m_Flags |= 256;
        }
    }

    internal bool IsColorTypeSet
    {
        get
        {
            return (m_Flags & 256) != 0;
        }
    }

    internal bool IsWidthSet
    {
        get
        {
            return (m_Flags & 512) != 0;
        }
    }

    internal bool IsColorSet
    {
        get
        {
            return (m_Flags & 1024) != 0;
        }
        set
        {
            if (value)
            {
                m_Flags |= 1024;
                return;
            }
            m_Flags &= -1025;
        }
    }

    internal bool IsDashStyleSet
    {
        get
        {
            return (m_Flags & 2048) != 0;
        }
    }

    internal bool HasChanges
    {
        get
        {
            if ((m_Flags & 3840) == 0)
            {
                return false;
            }
            if (m_Entries == null)
            {
                return false;
            }
            return m_Entries.Count > 0;
        }
        set
        {
            m_Flags &= -3841;
            if (value)
            {
                m_Flags = 256;
            }
        }
    }

    public bool IsColorDefault
    {
        get
        {
            return (m_Flags & 1024) == 0;
        }
    }

    internal void ClearDashFlags()
    {
        m_Flags &= 65295;
    }

    public bool Visible
    {
        get
        {
            return LineColorType != ColorType.None;
        }
        set
        {
            LineColorType = value ? ColorType.Automatic : ColorType.None;
            Invalidate();
        }
    }

    public bool IsAutomatic
    {
        get
        {
            return LineColorType == ColorType.Automatic;
        }
        set
        {
            LineColorType = value ? ColorType.Automatic : ColorType.Solid;
        }
    }

    public GradientFill Fill
    {
        get
        {
            if (LineColorType != ColorType.Fill)
            {
                return null;
            }
            if (m_Fill == null)
            {
                m_Fill = new GradientFill(this, m_Sheet.Document().rdq());
            }
            return m_Fill;
        }
    }

    internal void CopyFrom(StyleSource2 source)
    {
        if (source.Colors.Kind() == FormulaErrorKind.Rgb && source.m_Sheet.Document() != m_Sheet.Document())
        {
            Colors.SetColor(FormulaErrorKind.Rgb, source.Colors.ResolveArgb(source.m_Sheet.Document().rdq()));
        }
        else
        {
            Colors.CopyFrom(source.Colors);
        }
        if (source.m_Entries != null)
        {
            m_Entries = new EntryCollection5();
            m_Entries.CopyFrom(source.m_Entries);
        }
        if (source.m_Fill != null)
        {
            m_Fill = new GradientFill(this, m_Sheet.Document().rdq());
            m_Fill.CopyFrom(source.m_Fill);
        }
        m_LineWidth = source.m_LineWidth;
        m_Flags = source.m_Flags;
    }
}
