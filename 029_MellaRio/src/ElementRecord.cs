/*
 * Stores the formatting of a drawn line or border: color, width, dash pattern, cap and join kinds,
 * arrow heads, transparency, fill mode and an optional gradient. The state lives in four places: a
 * packed int of flags, a width in EMUs, a color value, and a keyed property collection that is
 * created only on first use. Most setters end in NotifyChanged, which tells the owner about the
 * change and turns an Automatic fill mode into Solid, so setting most properties makes the line
 * explicitly visible. The SetCellType overload that takes another ElementRecord copies that
 * record's whole state into this one.
 */
using System;
using MellaRio.Core.Spreadsheet.Collections;

internal partial class ElementRecord
{
    /// <summary>
    /// NotifyChanged tells this object about changes; only ViewNode and ViewState2 owners react,
    /// and SetCellType(object) replaces it.
    /// </summary>
    protected object owner;

    /// <summary>
    /// Supplies the workbook used to resolve colors and to build gradient fills.
    /// </summary>
    private SheetContext context;

    /// <summary>
    /// Keyed store for dash, cap, join, arrow and alpha values. It stays null until
    /// GetFormulaBuffer first runs, and most getters call that, so reading a value can create it.
    /// </summary>
    private BindingCollection properties;

    /// <summary>
    /// Line color; SetColor switches it between an empty kind and an RGB kind.
    /// </summary>
    internal ColorValue2 CellFormula;

    /// <summary>
    /// Line width in EMUs; GetWeight buckets it and GetWidth converts it to points.
    /// </summary>
    private int widthEmu;

    /// <summary>
    /// Bit field: bits 0-3 hold the fill mode (1 None, 2 Solid, 3 Gradient, 0 Automatic), bits 4-7
    /// hold a line style code, and the bits 256, 512, 1024 and 2048 record that the fill mode,
    /// width, color and line style were set.
    /// </summary>
    private int flags;

    /// <summary>
    /// GetGradient creates this lazily, and only while the fill mode is Gradient.
    /// </summary>
    private GradientFill gradient;

    internal ElementRecord(SheetContext context, object owner)
    {
        this.owner = owner;
        this.context = context;
        CellFormula = new ColorValue2(true);
    }

    /// <summary>
    /// Returns the collection without creating it, so callers can test for stored properties
    /// without side effects.
    /// </summary>
    internal BindingCollection GetPropertiesIfCreated()
    {
        return properties;
    }

    internal object GetOwner() { return owner; }

    internal void SetCellType(object value) { owner = value; }

    /// <summary>
    /// Lazily creates the property collection; every later Upsert and GetValue goes through here.
    /// </summary>
    internal BindingCollection GetFormulaBuffer()
    {
        if (properties == null)
        {
            properties = new BindingCollection();
        }

        return properties;
    }

    /// <summary>
    /// Unlike the other getters, this one never creates the collection; with no collection or no
    /// stored value it returns the default DashStyle2.
    /// </summary>
    internal DashStyle2 GetDashStyle()
    {
        if (properties == null)
        {
            return default(DashStyle2);
        }

        object value = properties.GetValue(PropertyKey.DashStyle);
        if (value == null)
        {
            return default(DashStyle2);
        }

        return (DashStyle2)value;
    }

    internal void SetCellType(DashStyle2 value)
    {
        GetFormulaBuffer().Upsert(PropertyKey.DashStyle, value);
        NotifyChanged();
    }

    /// <summary>
    /// A missing value reads as Solid, and GetLineStyle and the border style setters treat Solid as
    /// meaning that no preset dash is in force.
    /// </summary>
    internal ChartMarkerKind GetPresetDash()
    {
        object value = GetFormulaBuffer().GetValue(PropertyKey.PresetDash);
        if (value != null)
        {
            return (ChartMarkerKind)value;
        }

        return ChartMarkerKind.Solid;
    }

    internal void SetCellType(ChartMarkerKind value)
    {
        GetFormulaBuffer().Upsert(PropertyKey.PresetDash, value);
        NotifyChanged();
    }

    /// <summary>
    /// A missing value reads as ColorValue.Default.
    /// </summary>
    internal ColorValue GetCapType() { object value = GetFormulaBuffer().GetValue(PropertyKey.CapType); if (value != null) { return (ColorValue)value; } return ColorValue.Default; }

    internal void SetCellType(ColorValue value) { GetFormulaBuffer().Upsert(PropertyKey.CapType, value); NotifyChanged(); }

    internal AnchorCode GetJoinType()
    {
        object value = GetFormulaBuffer().GetValue(PropertyKey.JoinType);
        if (value != null)
        {
            return (AnchorCode)value;
        }

        return AnchorCode.Default;
    }

    internal void SetCellType(AnchorCode value)
    {
        GetFormulaBuffer().Upsert(PropertyKey.JoinType, value);
        NotifyChanged();
    }

    internal Alignment9 GetBeginArrowStyle()
    {
        object value = GetFormulaBuffer().GetValue(PropertyKey.BeginArrowStyle);
        if (value != null)
        {
            return (Alignment9)value;
        }

        return default(Alignment9);
    }

    /// <summary>
    /// The arrow setters from here on write their keys without calling NotifyChanged, so unlike the
    /// dash, cap and join setters they neither tell the owner nor change the fill mode.
    /// </summary>
    internal void SetCellType(Alignment9 value) { GetFormulaBuffer().Upsert(PropertyKey.BeginArrowStyle, value); }

    internal Alignment9 GetEndArrowStyle() { object value = GetFormulaBuffer().GetValue(PropertyKey.EndArrowStyle); if (value != null) { return (Alignment9)value; } return default(Alignment9); }

    internal void SetCellText(Alignment9 value) { GetFormulaBuffer().Upsert(PropertyKey.EndArrowStyle, value); }

    internal SummaryType GetBeginArrowLength()
    {
        object value = GetFormulaBuffer().GetValue(PropertyKey.BeginArrowLength);
        if (value != null)
        {
            return (SummaryType)value;
        }

        return default(SummaryType);
    }

    internal void SetCellType(SummaryType value) { GetFormulaBuffer().Upsert(PropertyKey.BeginArrowLength, value); }

    internal SummaryType GetEndArrowLength() { object value = GetFormulaBuffer().GetValue(PropertyKey.EndArrowLength); if (value != null) { return (SummaryType)value; } return default(SummaryType); }

    internal void SetCellText(SummaryType value) { GetFormulaBuffer().Upsert(PropertyKey.EndArrowLength, value); }

    internal ZoomLevel2 GetBeginArrowWidth()
    {
        object value = GetFormulaBuffer().GetValue(PropertyKey.BeginArrowWidth);
        if (value != null)
        {
            return (ZoomLevel2)value;
        }

        return default(ZoomLevel2);
    }

    internal void SetCellText(ZoomLevel2 value) { GetFormulaBuffer().Upsert(PropertyKey.BeginArrowWidth, value); }

    internal ZoomLevel2 GetEndArrowWidth()
    {
        object value = GetFormulaBuffer().GetValue(PropertyKey.EndArrowWidth);
        if (value != null)
        {
            return (ZoomLevel2)value;
        }

        return default(ZoomLevel2);
    }

    internal void SetCellType(ZoomLevel2 value) { GetFormulaBuffer().Upsert(PropertyKey.EndArrowWidth, value); }

    /// <summary>
    /// Resolves the stored color against the workbook from context on each call.
    /// </summary>
    public System.Drawing.Color GetColor() { return CellFormula.ResolveColor(context.GetWorkbook()); }

    /// <summary>
    /// An empty Color clears the stored color; any other color is stored as ARGB and forces a None
    /// or Automatic fill mode to Solid so the line shows. The color-set bit 1024 is raised in both
    /// cases, even when clearing.
    /// </summary>
    public void SetCellType(System.Drawing.Color value)
    {
        if (value.IsEmpty)
        {
            CellFormula.SetColor(FormulaErrorKind.Empty, 0);
        }
        else
        {
            CellFormula.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
            if (GetFillMode() == FillPatternMode.None || GetFillMode() == FillPatternMode.Automatic)
            {
                SetCellType(FillPatternMode.Solid);
            }
        }

        NotifyChanged();
        flags |= 1024;
    }

    /// <summary>
    /// Works like the public color setter but leaves a None fill mode alone; an Automatic mode
    /// still becomes Solid through NotifyChanged.
    /// </summary>
    internal void SetCellText(System.Drawing.Color value)
    {
        if (value.IsEmpty)
        {
            CellFormula.SetColor(FormulaErrorKind.Empty, 0);
        }
        else
        {
            CellFormula.SetColor(FormulaErrorKind.Rgb, value.ToArgb());
        }

        NotifyChanged();
        flags |= 1024;
    }

    /// <summary>
    /// Alpha is stored scaled by 1000, so integer division maps 75000 back to 75. With no stored
    /// value the line reads as fully opaque, 100.
    /// </summary>
    internal int GetAlpha()
    {
        object value = GetFormulaBuffer().GetValue(PropertyKey.Alpha);
        if (value != null)
        {
            return (int)value / 1000;
        }

        return 100;
    }

    /// <summary>
    /// Updates the existing slot in place when there is one and otherwise inserts value times 1000;
    /// it does not call NotifyChanged.
    /// </summary>
    internal void SetCellFlag(int value)
    {
        StyleSlot slot = GetFormulaBuffer().Find(PropertyKey.Alpha);
        if (slot != null)
        {
            slot.Value = value * 1000;
        }
        else
        {
            GetFormulaBuffer().Upsert(PropertyKey.Alpha, value * 1000);
        }
    }

    /// <summary>
    /// Example: an alpha of 75 gives (100 - 75) / 100 = 0.25.
    /// </summary>
    public double GetTransparency() { return Math.Round((100 - GetAlpha()) / 100d, 2); }

    /// <summary>
    /// Accepts values from 0 to 1 inclusive. An input of 0.25 stores alpha 75, and because the cast
    /// truncates, 0.255 (25.5) also stores alpha 75.
    /// </summary>
    public void SetTransparency(double value)
    {
        // Out-of-range values throw before anything is stored.
        if (value > 1d || value < 0)
        {
            throw new CriteriaException(StatusCode.ArgumentOutOfRange, RecordTableEnumerator.GetString("", 11));
        }
        else
        {
            SetCellFlag(100 - (int)(value * 100d));
        }
    }

    internal void NotifyChanged()
    {
        if (owner != null)
        {
            // Owners of any other type get no notification.
            if (owner is ViewNode)
            {
                ((ViewNode)owner).ResetRefreshPending(null);
            }
            else if (owner is ViewState2)
            {
                ((ViewState2)owner).Disable(null);
            }
        }

        // This step is why a setter that calls NotifyChanged turns an Automatic line into an
        // explicit Solid one; SetAutomatic(true) skips NotifyChanged and so keeps Automatic.
        if (GetFillMode() == FillPatternMode.Automatic)
        {
            SetCellType(FillPatternMode.Solid);
        }
    }

    /// <summary>
    /// A non-Solid preset dash in the property collection takes precedence over the flag bits, and
    /// GetPropertiesIfCreated is checked first so that GetPresetDash does not create the
    /// collection. LongDash and LongDashDot read as Dash, and RoundDot and SquareDot read as Dot.
    /// </summary>
    public BorderSide2 GetLineStyle()
    {
        if (GetPropertiesIfCreated() != null && GetPresetDash() != ChartMarkerKind.Solid)
        {
            switch (GetPresetDash())
            {
                case ChartMarkerKind.Dash:
                {
                    return BorderSide2.Dash;
                }

                case ChartMarkerKind.DashDot:
                {
                    return BorderSide2.DashDot;
                }

                case ChartMarkerKind.DashDotDot:
                {
                    return BorderSide2.DashDotDot;
                }

                case ChartMarkerKind.LongDash:
                {
                    return BorderSide2.Dash;
                }

                case ChartMarkerKind.LongDashDot:
                {
                    return BorderSide2.Dash;
                }

                case ChartMarkerKind.RoundDot:
                {
                    return BorderSide2.Dot;
                }

                case ChartMarkerKind.SquareDot:
                {
                    return BorderSide2.Dot;
                }
            }
        }

        // Bits 4-7 hold the code that the setters write. For example, flags 48 gives (48 & 240) >>
        // 4 = 3, which is DashDot. Codes 5 and 9 to 15 fall through to Solid.
        int style = (flags & 240) >> 4;
        switch (style)
        {
            case 0:
            {
                return BorderSide2.Solid;
            }

            case 1:
            {
                return BorderSide2.Dash;
            }

            case 2:
            {
                return BorderSide2.Dot;
            }

            case 3:
            {
                return BorderSide2.DashDot;
            }

            case 4:
            {
                return BorderSide2.DashDotDot;
            }

            case 6:
            {
                return BorderSide2.DarkGray;
            }

            case 7:
            {
                return BorderSide2.MediumGray;
            }

            case 8:
            {
                return BorderSide2.LightGray;
            }
        }

        return BorderSide2.Solid;
    }

    /// <summary>
    /// Resets a non-Solid preset dash first so that the old preset cannot hide the new flag code.
    /// Dash styles write both a code and a matching preset, the gray styles write only a code, and
    /// Solid writes neither.
    /// </summary>
    public void SetCellText(BorderSide2 value)
    {
        // -241 clears only bits 4-7.
        flags &= -241;
        if (GetPropertiesIfCreated() != null && GetPresetDash() != ChartMarkerKind.Solid)
        {
            SetCellType(ChartMarkerKind.Solid);
        }

        // Sets Automatic, which the NotifyChanged calls below turn into Solid.
        SetVisible(true);
        switch (value)
        {
            case BorderSide2.Dash:
            {
                flags |= 16;
                SetCellType(ChartMarkerKind.Dash);
                break;
            }

            case BorderSide2.Dot:
            {
                flags |= 32;
                SetCellType(ChartMarkerKind.RoundDot);
                break;
            }

            case BorderSide2.DashDot:
            {
                flags |= 48;
                SetCellType(ChartMarkerKind.DashDot);
                break;
            }

            case BorderSide2.DashDotDot:
            {
                flags |= 64;
                SetCellType(ChartMarkerKind.DashDotDot);
                break;
            }

            case BorderSide2.DarkGray:
            {
                flags |= 96;
                break;
            }

            case BorderSide2.MediumGray:
            {
                flags |= 112;
                break;
            }

            case BorderSide2.LightGray:
            {
                flags |= 128;
                break;
            }
        }

        NotifyChanged();
        flags |= 2048;
    }

    /// <summary>
    /// Uses the same encoding as SetCellText(BorderSide2) but leaves the fill mode unchanged and
    /// does not call NotifyChanged itself, although the preset dash setter it calls still does.
    /// </summary>
    internal void SetCellType(BorderSide2 value)
    {
        flags &= -241;
        if (GetPropertiesIfCreated() != null && GetPresetDash() != ChartMarkerKind.Solid)
        {
            SetCellType(ChartMarkerKind.Solid);
        }

        switch (value)
        {
            case BorderSide2.Dash:
            {
                flags |= 16;
                SetCellType(ChartMarkerKind.Dash);
                break;
            }

            case BorderSide2.Dot:
            {
                flags |= 32;
                SetCellType(ChartMarkerKind.RoundDot);
                break;
            }

            case BorderSide2.DashDot:
            {
                flags |= 48;
                SetCellType(ChartMarkerKind.DashDot);
                break;
            }

            case BorderSide2.DashDotDot:
            {
                flags |= 64;
                SetCellType(ChartMarkerKind.DashDotDot);
                break;
            }

            case BorderSide2.DarkGray:
            {
                flags |= 96;
                break;
            }

            case BorderSide2.MediumGray:
            {
                flags |= 112;
                break;
            }

            case BorderSide2.LightGray:
            {
                flags |= 128;
                break;
            }
        }

        flags |= 2048;
    }

    /// <summary>
    /// The thresholds are exclusive, so each width written below reads back as its own value: 3175
    /// is Hairline, 12700 Narrow, 25400 Medium and 38100 Wide, while 20000 would read as Medium.
    /// </summary>
    public SortOrder3 GetWeight()
    {
        if (widthEmu > 3175)
        {
            if (widthEmu > 12700)
            {
                if (widthEmu > 25400)
                {
                    return SortOrder3.Wide;
                }

                return SortOrder3.Medium;
            }

            return SortOrder3.Narrow;
        }

        return SortOrder3.Hairline;
    }

    /// <summary>
    /// Any other value leaves the width unchanged but still notifies the owner and raises the
    /// width-set bit.
    /// </summary>
    public void SetCellType(SortOrder3 value)
    {
        switch (value)
        {
            case SortOrder3.Hairline:
            {
                widthEmu = 3175;
                break;
            }

            case SortOrder3.Narrow:
            {
                widthEmu = 12700;
                break;
            }

            case SortOrder3.Medium:
            {
                widthEmu = 25400;
                break;
            }

            case SortOrder3.Wide:
            {
                widthEmu = 38100;
                break;
            }
        }

        NotifyChanged();
        flags |= 512;
    }

    public double GetWidth() { return widthEmu / ExcelConstants.EmusPerPoint; }

    /// <summary>
    /// Adding 0.5 before the cast rounds positive results to the nearest EMU; negative widths are
    /// not rejected.
    /// </summary>
    public void SetCellFlag(double value)
    {
        widthEmu = (int)(value * ExcelConstants.EmusPerPoint + 0.5);
        NotifyChanged();
        flags |= 512;
    }

    /// <summary>
    /// Any low-nibble value other than 1, 2 or 3, including 0, reads as Automatic.
    /// </summary>
    internal FillPatternMode GetFillMode() { switch (flags & 15) { case 1: { return FillPatternMode.None; } case 2: { return FillPatternMode.Solid; } case 3: { return FillPatternMode.Gradient; } } return FillPatternMode.Automatic; }

    /// <summary>
    /// -16 clears the low four bits, and Automatic writes nothing there, leaving 0. Bit 256 marks
    /// the fill mode as set for every value.
    /// </summary>
    internal void SetCellType(FillPatternMode value)
    {
        flags &= -16;
        switch (value)
        {
            case FillPatternMode.Solid:
            {
                flags |= 2;
                break;
            }

            case FillPatternMode.None:
            {
                flags |= 1;
                break;
            }

            case FillPatternMode.Gradient:
            {
                flags |= 3;
                break;
            }
        }

        flags |= 256;
    }

    internal bool IsFillModeSet() { return (flags & 256) != 0; }

    internal bool IsWidthSet() { return (flags & 512) != 0; }

    internal bool IsColorSet() { return (flags & 1024) != 0; }

    internal void SetCellFlag(bool value)
    {
        if (value)
        {
            flags |= 1024;
        }
        else
        {
            flags &= -1025;
        }
    }

    internal bool IsLineStyleSet() { return (flags & 2048) != 0; }

    /// <summary>
    /// 3840 covers the bits 256, 512, 1024 and 2048; the record counts as modified only when one of
    /// them is set and the property collection holds at least one entry.
    /// </summary>
    internal bool IsModified()
    {
        if ((flags & 3840) != 0 && properties != null)
        {
            return properties.Count > 0;
        }

        return false;
    }

    internal void SetModified(bool value)
    {
        // -3841 clears those four set-bits.
        flags &= -3841;
        if (value)
        {
            flags = 256;
        }
    }

    public bool IsColorDefault() { return (flags & 1024) == 0; }

    /// <summary>
    /// 65295 keeps bits 0-3 and 8-15, clearing the line style code in bits 4-7 and anything above
    /// bit 15; the preset dash in the collection is not touched.
    /// </summary>
    internal void ResetLineStyle() { flags &= 65295; }

    /// <summary>
    /// The line counts as visible in every fill mode except None.
    /// </summary>
    public bool IsVisible() { return GetFillMode() != FillPatternMode.None; }

    public void SetVisible(bool value)
    {
        if (value)
        {
            SetCellType(FillPatternMode.Automatic);
        }
        else
        {
            SetCellType(FillPatternMode.None);
        }

        NotifyChanged();
    }

    public bool IsAutomatic() { return GetFillMode() == FillPatternMode.Automatic; }

    /// <summary>
    /// Neither branch calls NotifyChanged, so passing true leaves the mode Automatic.
    /// </summary>
    public void SetAutomatic(bool value)
    {
        if (value)
        {
            SetCellType(FillPatternMode.Automatic);
        }
        else
        {
            SetCellType(FillPatternMode.Solid);
        }
    }

    /// <summary>
    /// Returns null outside Gradient mode; the gradient is built once and kept, even after the mode
    /// changes.
    /// </summary>
    public GradientFill GetGradient()
    {
        if (GetFillMode() == FillPatternMode.Gradient)
        {
            if (gradient == null)
            {
                gradient = new GradientFill(this, context.GetWorkbook());
            }

            return gradient;
        }

        return null;
    }

    /// <summary>
    /// An RGB color from another workbook is resolved to a plain ARGB against the source workbook;
    /// otherwise the color is copied as it is. The properties and gradient are cloned only when the
    /// source has them, and if it does not, this record keeps its own. No NotifyChanged call is
    /// made.
    /// </summary>
    internal void SetCellType(ElementRecord source)
    {
        if (source.CellFormula.Kind() == FormulaErrorKind.Rgb && !ReferenceEquals(source.context.GetWorkbook(), context.GetWorkbook()))
        {
            CellFormula.SetColor(FormulaErrorKind.Rgb, source.CellFormula.ResolveArgb(source.context.GetWorkbook()));
        }
        else
        {
            CellFormula.CopyFrom(source.CellFormula);
        }

        if (source.properties != null)
        {
            properties = new BindingCollection();
            properties.CopyFrom(source.properties);
        }

        if (source.gradient != null)
        {
            gradient = new GradientFill(this, context.GetWorkbook());
            gradient.CopyFrom(source.gradient);
        }

        // The width and every flag bit are taken over wholesale, including the fill mode and the
        // set-bits.
        widthEmu = source.widthEmu;
        flags = source.flags;
    }
}
