/*
 * Holds the settings for filling a shape with an image and turns them into a GDI+ TextureBrush.
 * Setters clamp most numeric values into fixed ranges, so stored values stay within them. IsEqual
 * compares fields in stages: the visible flag, and then the mode, decide which other fields are
 * compared. CreateBrush uses the same two switches to pick one of three ways to lay the image over
 * a path's bounds. The instance owns its image and releases it through Dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

internal partial class ImageFillStyle : IChartImage
{
    private Image image;
    private int index;
    private bool visible;
    private double brightness;
    private double offsetY;
    private double foregroundOpacity;
    private double contrast;
    private ColorTheme anchor;
    private DataValidationType2 wrap;
    private FillKind5 mode;
    private double shiftX;
    private double shiftY;
    private double spacing;
    private double spread;
    private double zoom;
    private bool disposed;

    /// <summary>
    /// Defaults are index 0, not visible, Tile anchor and mode, no wrap and zoom 1.0; every other
    /// double starts at 0.
    /// </summary>
    public ImageFillStyle()
    {
        this.index = 0;
        this.visible = false;
        this.anchor = ColorTheme.Tile;
        this.wrap = DataValidationType2.None;
        this.mode = FillKind5.Tile;
        this.zoom = 1.0;
    }
    //
    // 返回和设置填充的图像。
    //
    public Image Image
    {
        get
        {
            return this.image;
        }
        set
        {
            this.image = value;
        }
    }
    public int Index()
    {
        return this.index;
    }
    public void Index(int value)
    {
        this.index = value;
    }
    public bool Visible()
    {
        return this.visible;
    }
    public void Visible(bool value)
    {
        this.visible = value;
    }
    public double Brightness()
    {
        return this.brightness;
    }
    public void Brightness(double value)
    {
        // Out-of-range values are clamped rather than rejected, e.g. 3000 is stored as 2112 and
        // -5000 as -2112.
        this.brightness = this.Clamp(value, -2112.0, 2112.0);
    }
    /// <summary>
    /// Returns offsetY, the field written by OffsetY below.
    /// </summary>
    public double Height()
    {
        return this.offsetY;
    }
    public void OffsetY(double value)
    {
        this.offsetY = this.Clamp(value, -2112.0, 2112.0);
    }
    public double ForegroundOpacity
    {
        get
        {
            return this.foregroundOpacity;
        }
        set
        {
            // The range here is 0 to 100, unlike the -100 to 100 range of the shift and spacing
            // setters.
            this.foregroundOpacity = this.Clamp(value, 0.0, 100.0);
        }
    }
    public double Contrast()
    {
        return this.contrast;
    }
    public void Contrast(double value)
    {
        this.contrast = this.Clamp(value, 0.0, 100.0);
    }
    public ColorTheme Anchor()
    {
        return this.anchor;
    }
    public void Anchor(ColorTheme value)
    {
        this.anchor = value;
    }
    public DataValidationType2 Wrap()
    {
        return this.wrap;
    }
    public void Wrap(DataValidationType2 value)
    {
        this.wrap = value;
    }
    public FillKind5 Mode()
    {
        return this.mode;
    }
    public void Mode(FillKind5 value)
    {
        this.mode = value;
    }
    public double ShiftX()
    {
        return this.shiftX;
    }
    public void ShiftX(double value)
    {
        this.shiftX = this.Clamp(value, -100.0, 100.0);
    }
    public double ShiftY()
    {
        return this.shiftY;
    }
    public void ShiftY(double value)
    {
        this.shiftY = this.Clamp(value, -100.0, 100.0);
    }
    public double Spacing()
    {
        return this.spacing;
    }
    public void Spacing(double value)
    {
        this.spacing = this.Clamp(value, -100.0, 100.0);
    }
    public double Spread()
    {
        return this.spread;
    }
    public void Spread(double value)
    {
        this.spread = this.Clamp(value, -100.0, 100.0);
    }
    /// <summary>
    /// NaN is returned unchanged because both comparisons with it are false.
    /// </summary>
    private double Clamp(double value, double min, double max)
    {
        if (value < min)
        {
            return min;
        }
        if (value > max)
        {
            return max;
        }
        return value;
    }
    public double Zoom()
    {
        return this.zoom;
    }
    /// <summary>
    /// Only a lower bound of 0 and an upper bound of 1e9 apply, so zero is accepted and stored.
    /// </summary>
    public void Zoom(double value)
    {
        if (value < 0.0)
        {
            this.zoom = 0.0;
        }
        else if (value > 1e9)
        {
            this.zoom = 1e9;
        }
        else
        {
            this.zoom = value;
        }
    }
    //
    // 检查对象是否等于另一个实例。
    //
    public bool IsEqual(ImageFillStyle other)
    {
        if (other == null)
        {
            return false;
        }
        if (this.image != null && other.image != null && this.image.Size != other.image.Size)
        {
            return false;
        }
        if (this.index != other.Index())
        {
            return false;
        }
        if (this.visible != other.Visible())
        {
            return false;
        }
        // When visible, the result depends only on these six fields, and the mode, shift, spacing,
        // spread and zoom values are not compared.
        if (this.visible)
        {
            return this.brightness == other.Brightness()
                && this.foregroundOpacity == other.ForegroundOpacity
                && this.offsetY == other.Height()
                && this.contrast == other.Contrast()
                && this.Anchor() == other.Anchor()
                && this.Wrap() == other.Wrap();
        }
        if (this.Mode() != other.Mode())
        {
            return false;
        }
        // Tile mode compares the two shifts, spacing and spread.
        if (this.Mode() == FillKind5.Tile)
        {
            return this.ShiftX() == other.ShiftX()
                && this.shiftY == other.shiftY
                && this.Spacing() == other.Spacing()
                && this.Spread() == other.Spread();
        }
        // Scale mode compares zoom; any other mode counts as equal once the modes match.
        if (this.Mode() != FillKind5.Scale)
        {
            return true;
        }
        return this.Zoom() == other.Zoom();
    }
    //
    // 获取用来绘制形状背景的画笔。
    //
    internal Brush CreateBrush(GraphicsPath path, float angle)
    {
        RectangleF bounds = GraphicsUtilities.GetPathBounds(path);
        // The image is tiled at its own size, translated so that the first tile starts at the
        // top-left corner of the bounds.
        if (this.visible)
        {
            TextureBrush tileBrush = new TextureBrush(this.image, WrapMode.Tile);
            Matrix tileMatrix = new Matrix();
            tileMatrix.Translate(bounds.X, bounds.Y);
            tileBrush.Transform = tileMatrix;
            tileMatrix.Dispose();
            return tileBrush;
        }
        // In Tile mode the whole image is drawn into one bitmap the size of the bounds, e.g.
        // bounds of 200.7 by 100.2 give a 200 by 100 bitmap.
        if (this.mode == FillKind5.Tile)
        {
            Bitmap stretched = new Bitmap((int)bounds.Width, (int)bounds.Height);
            Graphics stretchedGraphics = Graphics.FromImage(stretched);
            RectangleF stretchedDest = new RectangleF(0f, 0f, (float)stretched.Width, (float)stretched.Height);
            RectangleF stretchedSource = new RectangleF(0f, 0f, (float)this.image.Width, (float)this.image.Height);
            stretchedGraphics.DrawImage(this.image, stretchedDest, stretchedSource, GraphicsUnit.Pixel);
            stretchedGraphics.Dispose();
            TextureBrush stretchedBrush = new TextureBrush(stretched);
            Matrix stretchedMatrix = new Matrix();
            stretchedMatrix.Translate(bounds.X, bounds.Y);
            stretchedBrush.Transform = stretchedMatrix;
            stretchedMatrix.Dispose();
            stretched.Dispose();
            return stretchedBrush;
        }
        // The image is scaled to the bounds width and keeps its aspect ratio; outside Stretch mode
        // the height is also divided by zoom, e.g. a 100 by 50 image on bounds 200 wide gives
        // height 100, or 50 with zoom 2.
        int scaledHeight;
        if (this.mode == FillKind5.Stretch)
        {
            scaledHeight = (int)(this.image.Height * bounds.Width / this.image.Width);
        }
        else
        {
            scaledHeight = (int)(this.image.Height * bounds.Width / this.image.Width / this.zoom);
        }
        Bitmap bitmap = new Bitmap((int)bounds.Width, scaledHeight);
        Graphics graphics = Graphics.FromImage(bitmap);
        RectangleF dest = new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height);
        RectangleF source = new RectangleF(0f, 0f, (float)this.image.Width, (float)this.image.Height);
        graphics.DrawImage(this.image, dest, source, GraphicsUnit.Pixel);
        graphics.Dispose();
        // Shifting the tiles up by the bitmap height minus the remainder lines a tile edge up with
        // the bottom of the bounds, e.g. bounds height 250 and tile height 100 give remainder 50,
        // so the tiles start at Y-50 and one ends exactly at Y+250.
        int remainder = (int)bounds.Height % bitmap.Height;
        TextureBrush brush = new TextureBrush(bitmap);
        Matrix matrix = new Matrix();
        matrix.Translate(bounds.X, bounds.Y - (bitmap.Height - remainder));
        brush.Transform = matrix;
        matrix.Dispose();
        bitmap.Dispose();
        return brush;
    }
    /// <summary>
    /// The finalizer passes false, so it only marks the instance disposed and leaves the image
    /// alone.
    /// </summary>
    ~ImageFillStyle()
    {
        this.Dispose13(false);
    }
    //
    // 释放使用的所有资源。
    //
    public void Dispose()
    {
        this.Dispose13(true);
        GC.SuppressFinalize(this);
    }
    /// <summary>
    /// The disposed flag makes later calls do nothing; the image is released only when disposing is
    /// true.
    /// </summary>
    protected virtual void Dispose13(bool disposing)
    {
        if (this.disposed)
        {
            return;
        }
        if (disposing && this.image != null)
        {
            this.image.Dispose();
        }
        this.disposed = true;
    }
}
