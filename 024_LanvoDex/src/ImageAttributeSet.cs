/// <summary>
/// Holds attributes for drawing an image: an opacity, a ColorMapEntry array, a ColorMatricydaRel
/// and a PixelMask. Opacity starts at -1, and ResetOpacity restores that value; IsOpacityValid is
/// true only from 0 to 1 inclusive, so -1 reads as invalid. Entries and LineFormatValue create an
/// empty array or a new instance on first read and keep it, so they never return null, while
/// ExtraFormatValue can. AddEntries throws on null and ignores an empty array. Otherwise it stores
/// the given array directly when none is held, or appends it after the existing entries in a new
/// array. MergeLineFormat stores ColorMatricydaRel.ljw of the current and given formats.
/// </summary>
internal class ImageAttributeSet
{
    private float opacity = -1;
    private ColorMapEntry[] entries;
    private ColorMatricydaRel lineFormat;
    private PixelMask extraFormat;

    [System.Runtime.CompilerServices.SpecialName()]
    public bool IsOpacityValid()
    {
        if (this.opacity >= (float)0)
        {
            return this.opacity <= (float)1;
        }
        return false;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public float Opacity()
    {
        return this.opacity;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetOpacity(float value)
    {
        this.opacity = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public ColorMapEntry[] Entries()
    {
        if (this.entries == null)
        {
            this.entries = new ColorMapEntry[]{};
        }
        return this.entries;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetEntries(ColorMapEntry[] value)
    {
        this.entries = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public ColorMatricydaRel LineFormatValue()
    {
        if (this.lineFormat == null)
        {
            this.lineFormat = new ColorMatricydaRel();
        }
        return this.lineFormat;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetLineFormat(ColorMatricydaRel value)
    {
        this.lineFormat = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public PixelMask ExtraFormatValue()
    {
        return this.extraFormat;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void SetExtraFormat(PixelMask value)
    {
        this.extraFormat = value;
    }

    public void AddEntries(ColorMapEntry[] newEntries)
    {
        if (newEntries == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 10));
        }
        if (newEntries.Length == 0)
        {
            return;
        }
        if (this.Entries().Length == 0)
        {
            this.SetEntries(newEntries);
            return;
        }
        System.Collections.Generic.List<ColorMapEntry> combined = new System.Collections.Generic.List<ColorMapEntry>(this.Entries());
        combined.AddRange(newEntries);
        this.SetEntries(combined.ToArray());
    }

    public void MergeLineFormat(ColorMatricydaRel source)
    {
        if (source == null)
        {
            throw new System.ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 6));
        }
        this.SetLineFormat(ColorMatricydaRel.ljw(this.LineFormatValue(), source));
    }

    public void ResetOpacity()
    {
        this.opacity = -1;
    }
}
