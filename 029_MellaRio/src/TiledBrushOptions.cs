/*
 * Holds the settings for an image fill and turns them into a GDI+ brush. Each numeric setter
 * clamps its value into a fixed range, so stored values stay bounded. IsSameAs compares only the
 * settings that matter for the current stretch flag and repeat mode. CreateTextureBrush uses the
 * stretch flag, repeat mode and scale to choose between tiling the image at its own size,
 * stretching it over the bounds, or resizing it to the bounds' width and stacking tiles
 * vertically.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TiledBrushOptions
{
    /// <summary>
    /// The defaults are an unstretched fill in Stretch repeat mode with scale 1; offsets, percents,
    /// shifts and trims stay at 0.
    /// </summary>
    public TiledBrushOptions()
    {
        this.angle = 0;
        this.isStretched = false;
        this.tileAlignment = TileAlignment.TopLeft;
        this.fitMode = FitMode.None;
        this.repeatMode = RepeatMode.Stretch;
        this.scale = 1.0;
    }

    public Image Image
    {
        get { return this.image; }
        set { this.image = value; }
    }

    public int Angle
    {
        get { return this.angle; }
        set { this.angle = value; }
    }

    public bool IsStretched
    {
        get { return this.isStretched; }
        set { this.isStretched = value; }
    }

    public double OffsetX
    {
        get { return this.offsetX; }
        // Out-of-range offsets are clamped rather than rejected, so setting 3000 stores 2112.
        set { this.offsetX = this.Clamp(value, -2112.0, 2112.0); }
    }

    public double OffsetY
    {
        get { return this.offsetY; }
        set { this.offsetY = this.Clamp(value, -2112.0, 2112.0); }
    }

    public double WidthPercent
    {
        get { return this.widthPercent; }
        // The width and height percents are kept within 0 to 100, so setting -5 stores 0.
        set { this.widthPercent = this.Clamp(value, 0.0, 100.0); }
    }

    public double HeightPercent
    {
        get { return this.heightPercent; }
        set { this.heightPercent = this.Clamp(value, 0.0, 100.0); }
    }

    public TileAlignment TileAlignment
    {
        get { return this.tileAlignment; }
        set { this.tileAlignment = value; }
    }

    public FitMode FitMode
    {
        get { return this.fitMode; }
        set { this.fitMode = value; }
    }

    public RepeatMode RepeatMode
    {
        get { return this.repeatMode; }
        set { this.repeatMode = value; }
    }

    public double ShiftX
    {
        get { return this.shiftX; }
        set { this.shiftX = this.Clamp(value, -100.0, 100.0); }
    }

    public double ShiftY
    {
        get { return this.shiftY; }
        set { this.shiftY = this.Clamp(value, -100.0, 100.0); }
    }

    public double TrimLeft
    {
        get { return this.trimLeft; }
        set { this.trimLeft = this.Clamp(value, -100.0, 100.0); }
    }

    public double TrimBottom
    {
        get { return this.trimBottom; }
        set { this.trimBottom = this.Clamp(value, -100.0, 100.0); }
    }

    /// <summary>
    /// Returns min for values below it and max for values above it. NaN fails both comparisons, so
    /// it is stored unchanged.
    /// </summary>
    private double Clamp(double value, double min, double max)
    {
        double result;
        if (value < min)
        {
            result = min;
        }
        else if (value > max)
        {
            result = max;
        }
        else
        {
            result = value;
        }
        return result;
    }

    public double Scale
    {
        get { return this.scale; }
        // Negative values become 0 and values above 1e9 become 1e9.
        set
        {
            if (value < 0.0)
            {
                this.scale = 0.0;
            }
            else if (value > 1000000000.0)
            {
                this.scale = 1E+09;
            }
            else
            {
                this.scale = value;
            }
        }
    }

    /// <summary>
    /// Images are compared only by size, and only when both sides have one. Which other fields are
    /// compared depends on this object's stretch flag and repeat mode. Once the repeat modes match,
    /// any mode other than Stretch or Scale counts as equal.
    /// </summary>
    public bool IsSameAs(TiledBrushOptions other)
    {
        if (other == null)
        {
            return false;
        }
        if (this.image != null && other.image != null && this.image.Size != other.image.Size)
        {
            return false;
        }
        if (this.angle != other.Angle || this.isStretched != other.IsStretched)
        {
            return false;
        }
        if (this.isStretched)
        {
            return this.offsetX == other.OffsetX && this.widthPercent == other.WidthPercent && this.offsetY == other.OffsetY && this.heightPercent == other.HeightPercent && this.TileAlignment == other.TileAlignment && this.FitMode == other.FitMode;
        }
        if (this.RepeatMode != other.RepeatMode)
        {
            return false;
        }
        if (this.RepeatMode == RepeatMode.Stretch)
        {
            return this.ShiftX == other.ShiftX && this.shiftY == other.shiftY && this.TrimLeft == other.TrimLeft && this.TrimBottom == other.TrimBottom;
        }
        if (this.RepeatMode == RepeatMode.Scale)
        {
            return this.Scale == other.Scale;
        }
        return true;
    }

    /// <summary>
    /// The brush is built from the source argument, not from the Image property.
    /// </summary>
    internal Brush CreateTextureBrush(Image source, RectangleF bounds)
    {
        Brush result;
        if (!this.isStretched)
        {
            // When not stretched, the image repeats at its own pixel size from the brush origin.
            TextureBrush textureBrush2 = new TextureBrush(source, WrapMode.Tile);
            result = textureBrush2;
        }
        else if (this.repeatMode == RepeatMode.Stretch)
        {
            // Draws the whole source into a bitmap of the bounds' size, with fractional sizes
            // truncated, so a single tile covers the bounds.
            Bitmap bitmap = new Bitmap((int)bounds.Width, (int)bounds.Height);
            Graphics graphics = Graphics.FromImage(bitmap);
            RectangleF destRect = new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height);
            RectangleF srcRect = new RectangleF(0f, 0f, (float)source.Width, (float)source.Height);
            graphics.DrawImage(source, destRect, srcRect, GraphicsUnit.Pixel);
            graphics.Dispose();
            TextureBrush textureBrush = new TextureBrush(bitmap);
            bitmap.Dispose();
            result = textureBrush;
        }
        else
        {
            // The tile height follows the image's aspect ratio at the bounds' width, and modes
            // other than FitWidth also divide it by scale. For a 200x100 source and a width of
            // 300, FitWidth gives 150 and a scale of 2 gives 75.
            int num = (this.repeatMode == RepeatMode.FitWidth) ? ((int)(source.Height * bounds.Width / source.Width)) : ((int)(source.Height * bounds.Width / source.Width / this.scale));
            Bitmap bitmap2 = new Bitmap((int)bounds.Width, num);
            Graphics graphics2 = Graphics.FromImage(bitmap2);
            RectangleF destRect2 = new RectangleF(0f, 0f, (float)bitmap2.Width, (float)bitmap2.Height);
            RectangleF srcRect2 = new RectangleF(0f, 0f, (float)source.Width, (float)source.Height);
            graphics2.DrawImage(source, destRect2, srcRect2, GraphicsUnit.Pixel);
            graphics2.Dispose();
            // The brush origin is moved so that a tile ends exactly at the bottom of the bounds.
            // For a height of 400 and tiles of 150, num2 is 100 and the origin is 50 above the
            // top, so tiles end at 100, 250 and 400, leaving a partial tile at the top.
            int num2 = (int)bounds.Height % bitmap2.Height;
            TextureBrush textureBrush3 = new TextureBrush(bitmap2);
            Matrix matrix = new Matrix();
            matrix.Translate(bounds.X, bounds.Y - (float)(bitmap2.Height - num2));
            textureBrush3.Transform = matrix;
            matrix.Dispose();
            bitmap2.Dispose();
            result = textureBrush3;
        }
        return result;
    }

    /// <summary>
    /// IsSameAs reads this field only for the image size.
    /// </summary>
    private Image image;

    private int angle;

    private bool isStretched;

    private double offsetX;

    private double offsetY;

    private double widthPercent;

    private double heightPercent;

    private TileAlignment tileAlignment;

    private FitMode fitMode;

    private RepeatMode repeatMode;

    private double shiftX;

    private double shiftY;

    private double trimLeft;

    private double trimBottom;

    /// <summary>
    /// Divides the tile height in repeat modes other than Stretch and FitWidth, and IsSameAs
    /// compares it only in Scale mode.
    /// </summary>
    private double scale;
}
