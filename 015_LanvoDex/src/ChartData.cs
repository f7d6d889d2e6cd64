/*
 * Holds a color scheme and a scaled size and turns them into a pen. The scheme is created as a
 * HexColor on its first read, so Format never returns null to Clone or GetBounds.
 */
using System.Drawing;

internal class ChartData
{
    private IColorScheme format;
    private ScaledValue size = new ScaledValue();

    public IColorScheme Format
    {
        get
        {
            if (format == null)
            {
                format = new HexColor();
            }
            return format;
        }
        set
        {
            format = value;
        }
    }

    public ScaledValue Size
    {
        get
        {
            return size;
        }
        set
        {
            size = value;
        }
    }

    public ChartData Clone()
    {
        ChartData copy = new ChartData();
        copy.Format = Format.Clone();
        copy.Size = Size;
        return copy;
    }

    public PsPen GetBounds(IThemeResolver resolver, ColorModifier modifier)
    {
        // The pen width comes from Size.Value() narrowed to float. The other overload ignores Size
        // and uses the width it is given.
        return new PsPen(Format.Accumulate(resolver, modifier), (float)Size.Value());
    }

    public PsPen GetBounds(float width, IThemeResolver resolver, ColorModifier modifier)
    {
        return new PsPen(Format.Accumulate(resolver, modifier), width);
    }
}
