/*
 * Describes how an image fills a shape and turns that description into a GDI+ brush. Setters clamp
 * most numeric values into fixed ranges. SameAs compares two fills using only the fields relevant
 * to the active mode. CreateBrush reads the tiled flag, the repeat mode and the zoom to size and
 * position a TextureBrush against a path's bounds. In both SameAs and CreateBrush the tiled flag
 * takes precedence over the repeat mode.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

internal class ImageFill
{
    private Image image;

    private int count;

    private bool tiled;

    private double offsetX;

    private double offsetY;

    private double opacity;

    private double quality;

    private FillKind3 kind;

    private Placement placement;

    private BrushPalette repeat;

    private double skew;

    private double shear;

    private double spread;

    private double blur;

    private double zoom;

    /// <summary>
    /// Defaults are untiled, Picture kind, TopLeft placement, Stretch repeat and a zoom of 1, which
    /// leaves the tile height in CreateBrush's last branch unscaled; the other doubles start at 0.
    /// </summary>
    public ImageFill()
    {
        count = 0;
        tiled = false;
        kind = FillKind3.Picture;
        placement = Placement.TopLeft;
        repeat = BrushPalette.Stretch;
        zoom = 1;
        return;
    }

    [SpecialName]
    public Image GetImage()
    {
        return image;
    }

    [SpecialName]
    public void SetImage(Image value)
    {
        image = value;
        return;
    }

    [SpecialName]
    public int GetCount()
    {
        return count;
    }

    [SpecialName]
    public void SetCount(int value)
    {
        // Stored without any range check, unlike the double setters.
        int num = value;
        count = num;
        return;
    }

    [SpecialName]
    public bool GetTiled()
    {
        return tiled;
    }

    [SpecialName]
    public void SetTiled(bool value)
    {
        tiled = value;
        return;
    }

    [SpecialName]
    public double GetOffsetX()
    {
        return this.offsetX;
    }

    [SpecialName]
    public void SetOffsetX(double value)
    {
        // Out-of-range offsets are pinned, so 3000 becomes 2112 and -5000 becomes -2112.
        this.offsetX = this.Clamp(value, -2112, 2112);
        return;
    }

    [SpecialName]
    public double GetOffsetY()
    {
        return this.offsetY;
    }

    [SpecialName]
    public void SetOffsetY(double value)
    {
        this.offsetY = this.Clamp(value, -2112, 2112);
        return;
    }

    [SpecialName]
    public double GetOpacity()
    {
        return this.opacity;
    }

    [SpecialName]
    public void SetOpacity(double value)
    {
        // Percent-style range, so 150 is stored as 100 and -10 as 0.
        this.opacity = this.Clamp(value, 0, 100);
        return;
    }

    [SpecialName]
    public double GetQuality()
    {
        return this.quality;
    }

    [SpecialName]
    public void SetQuality(double value)
    {
        this.quality = this.Clamp(value, 0, 100);
        return;
    }

    [SpecialName]
    public FillKind3 GetKind()
    {
        return this.kind;
    }

    [SpecialName]
    public void SetKind(FillKind3 value)
    {
        FillKind3 fillKind = value;
        this.kind = fillKind;
        return;
    }

    [SpecialName]
    public Placement GetPlacement()
    {
        return this.placement;
    }

    [SpecialName]
    public void SetPlacement(Placement value)
    {
        Placement newPlacement = value;
        this.placement = newPlacement;
        return;
    }

    [SpecialName]
    public BrushPalette GetRepeat()
    {
        return this.repeat;
    }

    [SpecialName]
    public void SetRepeat(BrushPalette value)
    {
        BrushPalette brushPalette = value;
        this.repeat = brushPalette;
        return;
    }

    [SpecialName]
    public double GetSkew()
    {
        return this.skew;
    }

    [SpecialName]
    public void SetSkew(double value)
    {
        // Skew, shear, spread and blur all share the -100 to 100 range.
        this.skew = this.Clamp(value, -100, 100);
        return;
    }

    [SpecialName]
    public double GetShear()
    {
        return this.shear;
    }

    [SpecialName]
    public void SetShear(double value)
    {
        this.shear = this.Clamp(value, -100, 100);
        return;
    }

    [SpecialName]
    public double GetSpread()
    {
        return this.spread;
    }

    [SpecialName]
    public void SetSpread(double value)
    {
        this.spread = this.Clamp(value, -100, 100);
        return;
    }

    [SpecialName]
    public double GetBlur()
    {
        return this.blur;
    }

    [SpecialName]
    public void SetBlur(double value)
    {
        this.blur = this.Clamp(value, -100, 100);
        return;
    }

    /// <summary>
    /// Pins value into the inclusive range min..max; NaN fails both comparisons and is returned
    /// unchanged.
    /// </summary>
    private double Clamp(double value, double min, double max)
    {
        double num;
        if (value < min)
        {
            num = min;
        }
        else
        {
            num = (value > max ? max : value);
        }
        return num;
    }

    [SpecialName]
    public double GetZoom()
    {
        return this.zoom;
    }

    [SpecialName]
    public void SetZoom(double value)
    {
        // Zoom is bounded here to 0..1e9 rather than through Clamp, so -1 becomes 0 while 2.5 is
        // kept.
        if (value < 0)
        {
            this.zoom = 0;
        }
        else if (value > 1000000000)
        {
            this.zoom = 1000000000;
        }
        else
        {
            this.zoom = value;
        }
        return;
    }

    public bool SameAs(ImageFill other)
    {
        if (other == null)
        {
            return false;
        }
        // Images are compared by size only, and only when both sides have one; a null image on
        // either side skips this check.
        if (this.image != null && other.image != null && this.image.Size != other.image.Size)
        {
            return false;
        }
        if (this.count != other.GetCount() || this.tiled != other.GetTiled())
        {
            return false;
        }
        // Tiled fills compare offsets, opacity, quality, kind and placement, and ignore the
        // repeat-mode fields.
        if (this.tiled)
        {
            return this.offsetX == other.GetOffsetX() && this.opacity == other.GetOpacity() && this.offsetY == other.GetOffsetY() && this.quality == other.GetQuality() && this.GetKind() == other.GetKind() && this.GetPlacement() == other.GetPlacement();
        }
        if (this.GetRepeat() != other.GetRepeat())
        {
            return false;
        }
        // Stretch fills are compared on skew, shear, spread and blur; zoom plays no part here.
        if (this.GetRepeat() == BrushPalette.Stretch)
        {
            return this.GetSkew() == other.GetSkew() && this.shear == other.shear && this.GetSpread() == other.GetSpread() && this.GetBlur() == other.GetBlur();
        }
        // Repeat modes other than Stretch and Scale need no further fields, so two such fills with
        // matching count, tiled flag and repeat are equal.
        if (this.GetRepeat() != BrushPalette.Scale)
        {
            return true;
        }
        return this.GetZoom() == other.GetZoom();
    }

    /// <summary>
    /// Builds a TextureBrush that fills path with source, picking one of four layouts from the
    /// tiled flag and the repeat mode. Every branch sizes its result from the path's bounding
    /// rectangle.
    /// </summary>
    internal Brush CreateBrush(Image source, GraphicsPath path)
    {
        RectangleF rectangleF;
        TextureBrush textureBrush;
        Matrix matrix;
        RectangleF rectangleF1;
        Bitmap bitmap;
        Graphics graphic;
        RectangleF rectangleF2;
        RectangleF rectangleF3;
        TextureBrush textureBrush1;
        RectangleF rectangleF4;
        Bitmap bitmap1;
        Graphics graphic1;
        RectangleF rectangleF5;
        RectangleF rectangleF6;
        int width;
        TextureBrush textureBrush2;
        Matrix matrix1;
        RectangleF rectangleF7;
        Bitmap bitmap2;
        Graphics graphic2;
        RectangleF rectangleF8;
        RectangleF rectangleF9;
        int height;
        TextureBrush textureBrush3;
        Matrix matrix2;
        if (this.tiled)
        {
            rectangleF = GraphicsUtilities.GetPathBounds(path);
            // Tiles source at its own size, with the pattern origin moved to the top-left of the
            // path bounds so the first tile starts at the shape's corner.
            textureBrush = new TextureBrush(source, WrapMode.Tile);
            matrix = new Matrix();
            matrix.Translate(rectangleF.X, rectangleF.Y);
            textureBrush.Transform = matrix;
            matrix.Dispose();
            return textureBrush;
        }
        else if (this.repeat == BrushPalette.Stretch)
        {
            rectangleF1 = GraphicsUtilities.GetPathBounds(path);
            // Source is redrawn to exactly the bounds width and height, truncated to whole pixels,
            // so its aspect ratio is not kept; the resulting brush carries no transform.
            bitmap = new Bitmap((int)rectangleF1.Width, (int)rectangleF1.Height);
            graphic = Graphics.FromImage(bitmap);
            rectangleF2 = new RectangleF(0, 0, (float)bitmap.Width, (float)bitmap.Height);
            rectangleF3 = new RectangleF(0, 0, (float)source.Width, (float)source.Height);
            graphic.DrawImage(source, rectangleF2, rectangleF3, GraphicsUnit.Pixel);
            graphic.Dispose();
            textureBrush1 = new TextureBrush(bitmap);
            bitmap.Dispose();
            return textureBrush1;
        }
        else if (this.repeat == BrushPalette.FitWidth)
        {
            rectangleF4 = GraphicsUtilities.GetPathBounds(path);
            // Scales source to the bounds width while keeping its aspect ratio: a 100x50 image on
            // bounds 200 wide gives a 200x100 tile.
            bitmap1 = new Bitmap((int)rectangleF4.Width, (int)(source.Height * rectangleF4.Width / source.Width));
            graphic1 = Graphics.FromImage(bitmap1);
            rectangleF5 = new RectangleF(0, 0, (float)bitmap1.Width, (float)bitmap1.Height);
            rectangleF6 = new RectangleF(0, 0, (float)source.Width, (float)source.Height);
            graphic1.DrawImage(source, rectangleF5, rectangleF6, GraphicsUnit.Pixel);
            graphic1.Dispose();
            // This is the height left over after whole tiles. Shifting the brush up by the tile
            // height minus this remainder puts a tile edge on the bottom of the bounds. With a
            // bounds height of 150 and a tile height of 100, the remainder is 50 and tiles start
            // 50 above the top, so edges fall at Y+50 and Y+150.
            width = (int)rectangleF4.Height % bitmap1.Height;
            textureBrush2 = new TextureBrush(bitmap1);
            matrix1 = new Matrix();
            matrix1.Translate(rectangleF4.X, rectangleF4.Y - (bitmap1.Height - width));
            textureBrush2.Transform = matrix1;
            matrix1.Dispose();
            bitmap1.Dispose();
            return textureBrush2;
        }
        else
        {
            rectangleF7 = GraphicsUtilities.GetPathBounds(path);
            // Works like the fit-width branch, but the tile height is also divided by zoom: a
            // 100x50 image with bounds width 200 and zoom 2 gives a 200x50 tile. This branch
            // handles every repeat value other than Stretch and FitWidth.
            bitmap2 = new Bitmap((int)rectangleF7.Width, (int)(source.Height * rectangleF7.Width / source.Width / this.zoom));
            graphic2 = Graphics.FromImage(bitmap2);
            rectangleF8 = new RectangleF(0, 0, (float)bitmap2.Width, (float)bitmap2.Height);
            rectangleF9 = new RectangleF(0, 0, (float)source.Width, (float)source.Height);
            graphic2.DrawImage(source, rectangleF8, rectangleF9, GraphicsUnit.Pixel);
            graphic2.Dispose();
            // Uses the same bottom alignment as the fit-width branch, based on the zoomed tile
            // height.
            height = (int)rectangleF7.Height % bitmap2.Height;
            textureBrush3 = new TextureBrush(bitmap2);
            matrix2 = new Matrix();
            matrix2.Translate(rectangleF7.X, rectangleF7.Y - (bitmap2.Height - height));
            textureBrush3.Transform = matrix2;
            matrix2.Dispose();
            bitmap2.Dispose();
            return textureBrush3;
        }
    }
}
