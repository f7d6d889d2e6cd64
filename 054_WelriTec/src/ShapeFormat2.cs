/*
 * Exposes a shape's fill settings as typed properties over a PropertyBag2, each stored under a
 * fixed integer key through GetValue and SetValue. Fractional values are stored as integers
 * through UnitConverter2.fru and read back with frq. Several setters reject out-of-range input
 * before anything is stored.
 */
using System;
using System.Drawing;
using WelriTec.Fields.Shape;

internal class ShapeFormat2
{
    private readonly PropertyBag2 properties;

    internal ShapeFormat2(PropertyBag2 properties)
    {
        this.properties = properties;
    }

    internal void SetPictureData(byte[] data)
    {
        // The data is stored before the fill type switches to Picture, so the picture key is
        // already set when the fill reports Picture.
        SetValue(4111, data);
        FillKind = FillType.Picture;
    }

    internal FillType FillKind
    {
        get { return (FillType)GetValue(384); }
        set { SetValue(384, value); }
    }

    internal bool HasDimension
    {
        // Any stored value other than Default reads as true, though the setter writes only Custom
        // or Default.
        get { return (FillDimensionType)GetValue(405) != FillDimensionType.Default; }
        set { SetValue(405, value ? FillDimensionType.Custom : FillDimensionType.Default); }
    }

    public Color ForeColor
    {
        get { return ForeColorRaw; }
        set { ForeColorRaw = value; }
    }

    internal Color ForeColorRaw
    {
        get { return (Color)GetValue(385); }
        set { SetValue(385, value); }
    }

    internal Color BackColor
    {
        get { return BackColorRaw; }
        set { BackColorRaw = value; }
    }

    internal Color BackColorRaw
    {
        get { return (Color)GetValue(387); }
        set { SetValue(387, value); }
    }

    public double Opacity
    {
        get { return UnitConverter2.frq((int)GetValue(386)); }
        set { SetFractionValue(value, 386); }
    }

    internal double SecondaryOpacity
    {
        get { return UnitConverter2.frq((int)GetValue(388)); }
        set { SetFractionValue(value, 388); }
    }

    private void SetFractionValue(double value, int key)
    {
        // The range is checked before conversion, so 1.5 throws and nothing is written; Weight has
        // no such check.
        if (value < 0.0 || value > 1.0)
        {
            throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 0));
        }

        SetValue(key, UnitConverter2.fru(value));
    }

    internal int Offset
    {
        get { return (int)GetValue(396); }
        set
        {
            // Offset is stored as a plain integer from -100 to 100, with no conversion.
            if (value < -100 || value > 100)
            {
                throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 9));
            }

            SetValue(396, value);
        }
    }

    internal double Ratio
    {
        get { return UnitConverter2.frq((int)GetValue(397)); }
        set
        {
            if (value < 0.0 || value > 1.0)
            {
                throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 15));
            }

            SetValue(397, UnitConverter2.fru(value));
        }
    }

    internal double Blend
    {
        get { return UnitConverter2.frq((int)GetValue(398)); }
        set
        {
            if (value < 0.0 || value > 1.0)
            {
                throw new ArgumentOutOfRangeException(Spire.CompoundFile.Doc.ClipboardData.b("", 16));
            }

            SetValue(398, UnitConverter2.fru(value));
        }
    }

    internal ShapeStyle[] Stops
    {
        get { return (ShapeStyle[])GetValue(407); }
    }

    internal double Weight
    {
        get { return UnitConverter2.frq((int)GetValue(395)); }
        set { SetValue(395, UnitConverter2.fru(value)); }
    }

    public bool Visible
    {
        get { return (bool)GetValue(443); }
        set { SetValue(443, value); }
    }

    public byte[] PictureData
    {
        get { return (byte[])GetValue(4111); }
    }

    private object GetValue(int key)
    {
        // Each getter casts this result directly, so the stored value must have the type that
        // getter expects or the cast throws.
        return properties.__nd4735e3a265e16eee03f5971(key);
    }

    private void SetValue(int key, object value)
    {
        properties.__n5feceb66ffc86f38d952786c(key, value);
    }
}
