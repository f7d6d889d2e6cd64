/*
 * Holds red, green and blue components and turns them into an ArgbColor by multiplying each
 * component's kej value by 255 and rounding it through ColorMath.giw. Clone builds a new instance,
 * sets the same three components on it and then runs the inherited helper on the copy. The
 * constructor starts every component at 0.0.
 */
using System.Drawing.Imaging;
using LanvoDex;
using LanvoDex.Utilities;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Exporting.XPS.Exceptions;

partial class ColorBuilder : Fill2
{
    public ColorComponent GetRed()
    {
        return dol;
    }

    public void SetRed(ColorComponent value)
    {
        dol = value;
    }

    public ColorComponent GetGreen()
    {
        return dok;
    }

    public void SetGreen(ColorComponent value)
    {
        dok = value;
    }

    public ColorComponent GetBlue()
    {
        return doj;
    }

    public void SetBlue(ColorComponent value)
    {
        doj = value;
    }

    protected override ArgbColor ToColor(IThemeResolver resolver)
    {
        // If kej returns a 0–1 fraction, this maps it onto the 0–255 byte range; for example, 0.5
        // becomes 127.5 before giw.
        int red = ColorMath.giw(GetRed().kej() * 255.0);
        int green = ColorMath.giw(GetGreen().kej() * 255.0);
        int blue = ColorMath.giw(GetBlue().kej() * 255.0);
        return new ArgbColor(red, green, blue);
    }

    public override ColorValue2 Clone()
    {
        ColorBuilder copy = new ColorBuilder();
        copy.SetRed(GetRed());
        copy.SetGreen(GetGreen());
        copy.SetBlue(GetBlue());
        // Runs after all three setters, so the inherited step sees the finished copy.
        __nef2d127de37b942baad06145(copy);
        return copy;
    }

    public ColorBuilder()
    {
        // The components are set here so that ToColor always has something to read, even when no
        // setter has been called.
        doj = new ColorComponent(0.0);
        dok = new ColorComponent(0.0);
        dol = new ColorComponent(0.0);
    }
}
