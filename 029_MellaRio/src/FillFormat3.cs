/*
 * Gives a fill view over a CellFormat2 whose current fill mode picks which handler stores each
 * setting: the font handler for Solid, the alignment handler for Pattern, the border handler for
 * Picture and the fill handler for Gradient. Each getter checks the mode and returns a fixed
 * default (White, 1.0 transparency, null, "", Unknown or None) when the mode has no such setting.
 * Most setters do nothing in other modes. ForeColor, ImageBytes and ApplyGradient instead switch
 * the mode first, so the value lands in the handler that the getters later read.
 */
using System;

using System.Drawing;



internal partial class FillFormat3

{

    /// <summary>
    /// Shared by every member, its mode is read again on each call, so a mode change made elsewhere
    /// takes effect at once.
    /// </summary>
    private CellFormat2 format;



    internal FillFormat3(CellFormat2 format)

    {

        this.format = format;

    }



    /// <summary>
    /// Gradient, Picture, Automatic and None fall through to White, and an empty color read from
    /// either handler is also replaced by White.
    /// </summary>
    public Color ForeColor()

    {

        Color color = Color.White;

        if (this.format.GetMode() == FillKind.Solid)

        {

            color = this.format.GetFontHandler().ForegroundColor();

        }

        else if (this.format.GetMode() == FillKind.Pattern)

        {

            color = this.format.GetAlignmentHandler().ForegroundRgb;

        }

        if (ColorHelper.IsEmptyColor(color))

        {

            color = Color.White;

        }

        return color;

    }



    /// <summary>
    /// In Gradient or Picture mode the color is dropped, while Automatic or None is first turned
    /// into Solid so the font handler keeps it.
    /// </summary>
    public void ForeColor(Color color)

    {

        if (this.format.GetMode() == FillKind.Solid)

        {

            this.format.GetFontHandler().SetForegroundColor(color);

            return;

        }

        if (this.format.GetMode() == FillKind.Pattern)

        {

            this.format.GetAlignmentHandler().ForegroundRgb = color;

            return;

        }

        if (this.format.GetMode() == FillKind.Automatic || this.format.GetMode() == FillKind.None)

        {

            this.format.SetMode(FillKind.Solid);

            this.format.GetFontHandler().SetForegroundColor(color);

        }

    }



    /// <summary>
    /// Derived from Transparency, so modes with no stored value give 1.0 - 1.0 = 0. Example: Solid
    /// with a stored opacity of 0.756 gives transparency 0.244 and returns 0.76 after rounding to
    /// two places.
    /// </summary>
    public double Opacity()

    {

        return System.Math.Round(1.0 - this.Transparency(), 2);

    }



    /// <summary>
    /// The two inversions cancel: Opacity(0.3) passes 0.7 to Transparency, which stores 1.0 - 0.7 =
    /// 0.3 in the active handler.
    /// </summary>
    public void Opacity(double value)

    {

        this.Transparency(1.0 - value);

    }



    /// <summary>
    /// Each handler keeps the complement, so it returns 1.0 minus the stored value, and 1.0 (fully
    /// transparent) for Gradient, Automatic and None.
    /// </summary>
    internal double Transparency()

    {

        double transparency = 1.0;

        if (this.format.GetMode() == FillKind.Solid)

        {

            transparency = 1.0 - this.format.GetFontHandler().Opacity();

        }

        else if (this.format.GetMode() == FillKind.Picture)

        {

            transparency = 1.0 - this.format.GetBorderHandler().GetSpinDiscount();

        }

        else if (this.format.GetMode() == FillKind.Pattern)

        {

            transparency = 1.0 - this.format.GetAlignmentHandler().TintFactor;

        }

        return transparency;

    }



    /// <summary>
    /// Gradient, Automatic and None ignore the value, and the mode is never changed here.
    /// </summary>
    internal void Transparency(double value)

    {

        if (this.format.GetMode() == FillKind.Solid)

        {

            this.format.GetFontHandler().SetOpacity(1.0 - value);

            return;

        }

        if (this.format.GetMode() == FillKind.Picture)

        {

            this.format.GetBorderHandler().SetSpinDiscount(1.0 - value);

            return;

        }

        if (this.format.GetMode() == FillKind.Pattern)

        {

            this.format.GetAlignmentHandler().TintFactor = 1.0 - value;

        }

    }



    /// <summary>
    /// Only Pattern fills keep a background color; every other mode, and an empty stored color,
    /// yields White.
    /// </summary>
    public Color BackColor()

    {

        Color color = Color.White;

        if (this.format.GetMode() == FillKind.Pattern)

        {

            color = this.format.GetAlignmentHandler().BackgroundRgb;

        }

        if (ColorHelper.IsEmptyColor(color))

        {

            color = Color.White;

        }

        return color;

    }



    public void BackColor(Color color)

    {

        if (this.format.GetMode() == FillKind.Pattern)

        {

            this.format.GetAlignmentHandler().BackgroundRgb = color;

        }

    }



    public byte[] ImageBytes()

    {

        FillKind mode = this.format.GetMode();

        if (mode == FillKind.Picture)

        {

            return this.format.GetBorderHandler().GetHeaderPayload();

        }

        return null;

    }



    /// <summary>
    /// The mode is set to Picture before loading, so ImageBytes and the other picture getters see
    /// the data afterwards.
    /// </summary>
    public void ImageBytes(byte[] data)

    {

        this.format.SetMode(FillKind.Picture);

        this.format.GetBorderHandler().LoadEncryptionHeader(data);

    }



    internal string ImagePath()

    {

        if (this.format.GetMode() == FillKind.Picture)

        {

            return this.format.GetBorderHandler().Password;

        }

        return "";

    }



    /// <summary>
    /// Ignored unless the fill is already a picture, unlike ImageBytes(byte[]), which switches the
    /// mode itself.
    /// </summary>
    internal void ImagePath(string path)

    {

        if (this.format.GetMode() == FillKind.Picture)

        {

            this.format.GetBorderHandler().Password = path;

        }

    }



    public void ApplyGradient(Color color, double degree, Orientation3 orientation, int variant)

    {

        // The mode must become Gradient before the fill handler is set up, because every other
        // getter here reads the handler chosen by the mode.
        this.format.SetMode(FillKind.Gradient);

        this.format.GetFillHandler().SetSingleColor(color, degree, orientation, variant);

    }



    public ChannelKind ImageInfo()

    {

        ChannelKind channel = ChannelKind.Unknown;

        if (this.format.GetMode() == FillKind.Picture)

        {

            channel = this.format.GetBorderHandler().GetEncryptionType();

        }

        return channel;

    }



    internal CellFlags3 Crop()

    {

        if (this.format.GetMode() == FillKind.Picture)

        {

            return this.format.GetBorderHandler().Options;

        }

        return CellFlags3.None;

    }



    internal void Crop(CellFlags3 crop)

    {

        if (this.format.GetMode() == FillKind.Picture)

        {

            this.format.GetBorderHandler().Options = crop;

        }

    }



    /// <summary>
    /// None always hides and the four concrete fill kinds always show. Any other mode, such as
    /// Automatic, ends up true unless the source is a DrawingObject whose own mode is
    /// ShapeKind.Picture.
    /// </summary>
    public bool IsVisible()

    {

        bool visible = true;

        if (this.format.GetSource() is DrawingObject && ((DrawingObject)this.format.GetSource()).Mode() == ShapeKind.Picture)

        {

            visible = false;

        }

        switch (this.format.GetMode())

        {

            case FillKind.None:

                return false;

            case FillKind.Solid:

            case FillKind.Gradient:

            case FillKind.Picture:

            case FillKind.Pattern:

                return true;

        }

        return visible;

    }



    public void IsVisible(bool visible)

    {

        // Turning visibility on only lifts None to Automatic and keeps an existing concrete fill,
        // while turning it off always forces None.
        if (visible)

        {

            if (this.format.GetMode() == FillKind.None)

            {

                this.format.SetMode(FillKind.Automatic);

            }

        }

        else

        {

            this.format.SetMode(FillKind.None);

        }

    }

}
