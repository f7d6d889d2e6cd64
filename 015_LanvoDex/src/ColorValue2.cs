using System.Drawing;

internal class ColorValue2 : SimpleTextureBrush
{
    #region member variable

    /// <summary>
    /// The wrapped color.
    /// </summary>
    private Color color;

    #endregion

    #region construct function

    /// <summary>
    /// Creates a new color value based on the given RGB values.
    /// </summary>
    /// <param name="r"></param>
    /// <param name="g"></param>
    /// <param name="b"></param>
    public ColorValue2(byte r, byte g, byte b)
    {
        color = System.Drawing.Color.FromArgb(r, g, b);
    }


    /// <summary>
    /// Creates a new color value with the given color.
    /// </summary>
    /// <param name="color"></param>
    public ColorValue2(System.Drawing.Color color)
    {
        this.color = color;
    }

    /// <summary>
    /// Creates a new color value with the default color.
    /// </summary>
    public ColorValue2()
    {
        this.color = System.Drawing.Color.Empty;
    }

    #endregion

    #region property

    /// <summary>
    /// Returns the red color-component.
    /// </summary>
    public byte Red
    {
        get
        {
            return this.color.R;
        }
    }

    /// <summary>
    /// Returns the green color-component.
    /// </summary>
    public byte Green
    {
        get
        {
            return this.color.G;
        }
    }

    /// <summary>
    /// Returns the blue color-component.
    /// </summary>
    public byte Blue
    {
        get
        {
            return this.color.B;
        }
    }

    /// <summary>
    /// Gets or sets the wrapped color.
    /// Currently, this can be an instance of Color.
    /// </summary>
    public object Value
    {
        get
        {
            return this.color;
        }
        set
        {
            this.color = (Color)value;
        }
    }

    /// <summary>
    /// Gets or sets the alpha-component.
    /// </summary>
    public byte Alpha
    {
        get
        {
            return this.color.A;
        }
        set
        {
            this.color = System.Drawing.Color.FromArgb(value, this.color);
        }
    }

    #endregion

    #region common mothod

    /// <summary>
    /// Creates and returns an exact copy of this object.
    /// </summary>
    public SimpleTextureBrush CopyColor()
    {
        ColorValue2 newBrush = new ColorValue2(Red, Green, Blue);
        newBrush.Alpha = Alpha;
        return newBrush;
    }

    #endregion
}
