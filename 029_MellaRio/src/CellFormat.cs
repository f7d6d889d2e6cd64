/// <summary>
/// Groups the optional parts of a chart item's format: borders, fonts, patterns, protection,
/// alignment and number format, plus a size in EMUs. Each part has a property whose getter creates
/// the part on first read, and a matching Get method that returns the field as is, possibly null;
/// callers that only inspect should use the Get methods, since any read through a property makes
/// IsDefault false. IsDefault is true only when no part but fonts exists, SizeEmus is zero, and
/// fonts is null or reports no tint. CopyFrom builds a fresh part for each one the source has and
/// leaves a part unchanged when the source's is null. ClearDefaults drops just patterns, protection
/// and alignment.
/// </summary>
internal class ChartFillFormat
{
    private ChartItem chartItem;
    private TimedSwitch borders;
    private GlowFormat fonts;
    private CellStyle5 patterns;
    private CellFormat10 protection;
    private PresetShadowFormat alignment;
    private PlaybackState numberFormat;
    internal int SizeEmus;

    internal ChartFillFormat(ChartItem chartItem)
    {
        this.chartItem = chartItem;
    }

    internal bool IsDefault()
    {
        if (borders != null || patterns != null || protection != null || alignment != null || numberFormat != null)
        {
            return false;
        }
        if (SizeEmus != 0)
        {
            return false;
        }
        return fonts == null || !fonts.HasTint();
    }

    internal Workbook2 Owner
    {
        get { return chartItem.ParentSheet(); }
    }

    internal TimedSwitch Borders
    {
        get
        {
            if (borders == null)
            {
                borders = new TimedSwitch();
            }
            return borders;
        }
        set { borders = value; }
    }

    internal TimedSwitch GetBorders()
    {
        return borders;
    }

    internal GlowFormat Fonts
    {
        get
        {
            if (fonts == null)
            {
                fonts = new GlowFormat(this);
            }
            return fonts;
        }
        set { fonts = value; }
    }

    internal GlowFormat GetFonts()
    {
        return fonts;
    }

    internal void ClearDefaults()
    {
        patterns = null;
        protection = null;
        alignment = null;
    }

    internal CellStyle5 Patterns
    {
        get
        {
            if (patterns == null)
            {
                patterns = new CellStyle5(this);
            }
            return patterns;
        }
        set { patterns = value; }
    }

    internal CellStyle5 GetPatterns()
    {
        return patterns;
    }

    internal CellFormat10 Protection
    {
        get
        {
            if (protection == null)
            {
                protection = new CellFormat10(this);
            }
            return protection;
        }
        set { protection = value; }
    }

    internal CellFormat10 GetProtection()
    {
        return protection;
    }

    internal PresetShadowFormat Alignment
    {
        get
        {
            if (alignment == null)
            {
                alignment = new PresetShadowFormat(this);
            }
            return alignment;
        }
        set { alignment = value; }
    }

    internal PresetShadowFormat GetAlignment()
    {
        return alignment;
    }

    internal PlaybackState NumberFormat
    {
        get
        {
            if (numberFormat == null)
            {
                numberFormat = new PlaybackState();
            }
            return numberFormat;
        }
        set { numberFormat = value; }
    }

    internal PlaybackState GetNumberFormat()
    {
        return numberFormat;
    }

    public double SizeInches
    {
        get { return SizeEmus / ExcelConstants.EmusPerPoint; }
        set { SizeEmus = (int)(value * ExcelConstants.EmusPerPoint); }
    }

    internal void CopyFrom(ChartFillFormat other)
    {
        if (other.borders != null)
        {
            borders = new TimedSwitch();
            borders.CopyFrom(other.borders);
        }
        if (other.fonts != null)
        {
            fonts = new GlowFormat(this);
            fonts.CopyFrom(other.fonts);
        }
        if (other.patterns != null)
        {
            patterns = new CellStyle5(this);
            patterns.CopyFrom(other.patterns);
        }
        if (other.protection != null)
        {
            protection = new CellFormat10(this);
            protection.CopyFrom(other.protection);
        }
        if (other.alignment != null)
        {
            alignment = new PresetShadowFormat(this);
            alignment.CopyFrom(other.alignment);
        }
        if (other.numberFormat != null)
        {
            numberFormat = new PlaybackState();
            numberFormat.CopyFrom(other.numberFormat);
        }
        SizeEmus = other.SizeEmus;
    }
}
