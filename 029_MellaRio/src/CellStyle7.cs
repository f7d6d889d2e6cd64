/*
 * Holds cell style settings for a drawing object. Four spacing values live in the property set
 * taken from the shape's context, while indent, offset, scale, locked and hidden are plain fields
 * kept only in this object. Color is stored as a pair of slots: the ResolvedColor setter fills the
 * pair, and the getter turns it back into one color when both slots agree.
 */
using MellaRio.Core.Converter.Spreadsheet.ExcelStyle;
using System.Collections;

internal partial class CellStyle7
{
    /// <summary>
    /// Leading, Trailing, Bottom and Hanging read and write through this set, keyed 256 to 259.
    /// </summary>
    private PropertySet2 properties;

    private double indent;

    private double offset;

    private bool locked;

    private bool hidden;

    private double scale;

    internal CellColorPair ColorSlots;

    internal ArrayList Items = null;

    /// <summary>
    /// The property set is looked up once here, not on each access, so shape must not be null.
    /// </summary>
    internal CellStyle7(DrawingObject shape)
    {
        this.properties = shape.get_Context().Primary();
    }

    public double Leading()
    {
        // Passes 0 as the default to GetFloat and widens the float result to double.
        return this.properties.GetFloat(256, 0f);
    }

    public void Leading(double value)
    {
        // The double is narrowed to float, so a round trip can change it; for example, 0.1 comes
        // back as about 0.100000001.
        this.properties.SetFloat(256, (float)value);
    }

    public double Trailing()
    {
        return this.properties.GetFloat(257, 0f);
    }

    public void Trailing(double value)
    {
        this.properties.SetFloat(257, (float)value);
    }

    public double Bottom()
    {
        return this.properties.GetFloat(258, 0f);
    }

    public void Bottom(double value)
    {
        this.properties.SetFloat(258, (float)value);
    }

    public double Hanging()
    {
        return this.properties.GetFloat(259, 0f);
    }

    public void Hanging(double value)
    {
        this.properties.SetFloat(259, (float)value);
    }

    public CellsColor ResolvedColor()
    {
        // A color comes back only when both slots are set, their bagm values agree on Kind and
        // fqi, and the indices are exactly -1 and 0; any other case, including a null pair, yields
        // null.
        if (this.ColorSlots != null && this.ColorSlots.FirstColor != null && this.ColorSlots.SecondColor != null && this.ColorSlots.FirstColor.bagm.Kind() == this.ColorSlots.SecondColor.bagm.Kind() && this.ColorSlots.FirstColor.bagm.fqi() == this.ColorSlots.SecondColor.bagm.fqi() && this.ColorSlots.FirstIndex == -1 && this.ColorSlots.SecondIndex == 0)
        {
            // Takes a color from the palette's adbf and gives it the first slot's bagm.
            CellsColor color = this.properties.Palette().rgl().adbf();
            color.bagm = this.ColorSlots.FirstColor.bagm;
            return color;
        }
        return null;
    }

    public void ResolvedColor(CellsColor value)
    {
        // A null value, or one whose bagm reports fqf, clears the pair, so the getter then returns
        // null.
        if (value == null || value.bagm.fqf())
        {
            this.ColorSlots = null;
        }
        else
        {
            // Both slots get the same bagm and SecondIndex becomes 0; FirstIndex is not set here,
            // so the getter returns a color only if the pair's own FirstIndex is -1.
            this.ColorSlots = new CellColorPair();
            this.ColorSlots.FirstColor = this.properties.Palette().rgl().adbf();
            this.ColorSlots.FirstColor.bagm = value.bagm;
            this.ColorSlots.SecondColor = this.properties.Palette().rgl().adbf();
            this.ColorSlots.SecondColor.bagm = value.bagm;
            this.ColorSlots.SecondIndex = 0;
        }
    }

    public double Indent()
    {
        return this.indent;
    }

    public void Indent(double value)
    {
        this.indent = value;
    }

    public double Offset()
    {
        return this.offset;
    }

    public void Offset(double value)
    {
        this.offset = value;
    }

    public bool Hidden()
    {
        return this.hidden;
    }

    public void Hidden(bool value)
    {
        this.hidden = value;
    }

    public double Scale()
    {
        return this.scale;
    }

    public void Scale(double value)
    {
        this.scale = value;
    }

    public bool Locked()
    {
        return this.locked;
    }

    public void Locked(bool value)
    {
        this.locked = value;
    }
}
