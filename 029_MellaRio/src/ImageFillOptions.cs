/// <summary>
/// Holds the settings of a picture fill and turns them into a GDI+ brush. The double-valued setters
/// clamp their input into fixed ranges, so stored values stay in range unless NaN is passed,
/// because NaN fails every comparison. IsSameAs compares only the settings that matter for the
/// current layout. CreateBrush reads the tiled flag, the fill mode and the aspect ratio to choose
/// between the image repeated as is and a texture prescaled to the target bounds.
/// </summary>
internal class ImageFillOptions
{
    // Fields
    private System.Drawing.Image picture;
    private int alpha;
    private bool tiled;
    private double offsetX;
    private double offsetY;
    private double scaleX;
    private double scaleY;
    private FillStyle mode;
    private TextureWrap wrap;
    private ImageAlignment fillMode;
    private double shear;
    private double skewX;
    private double skewY;
    private double tilt;
    private double aspectRatio;

    // Methods
    public ImageFillOptions()
    {
        // Scale, offset, shear, skew and tilt keep the default 0.0, so a new instance stretches
        // the picture over the bounds until tiled is set.
        this.alpha = 0;
        this.tiled = false;
        this.mode = FillStyle.Picture;
        this.wrap = TextureWrap.Tile;
        this.fillMode = ImageAlignment.Stretch;
        // With the ratio at 1.0, the last branch of CreateBrush sizes its tile exactly as Stack
        // does.
        this.aspectRatio = 1.0;
    }

    public System.Drawing.Image GetPicture()
    {
        return this.picture;
    }

    public void SetPicture(System.Drawing.Image value)
    {
        this.picture = value;
    }

    public int GetAlpha()
    {
        return this.alpha;
    }

    public void SetAlpha(int value)
    {
        this.alpha = value;
    }

    public bool GetTiled()
    {
        return this.tiled;
    }

    public void SetTiled(bool value)
    {
        this.tiled = value;
    }

    public double GetOffsetX()
    {
        return this.offsetX;
    }

    public void SetOffsetX(double value)
    {
        // Offsets are kept within ±2112, so SetOffsetX(3000) stores 2112 and SetOffsetX(-5000)
        // stores -2112.
        this.offsetX = this.Clamp(value, -2112.0, 2112.0);
    }

    public double GetOffsetY()
    {
        return this.offsetY;
    }

    public void SetOffsetY(double value)
    {
        this.offsetY = this.Clamp(value, -2112.0, 2112.0);
    }

    public double GetScaleX()
    {
        return this.scaleX;
    }

    public void SetScaleX(double value)
    {
        // Scale is kept within 0 to 100, so a request of -3 is stored as 0.
        this.scaleX = this.Clamp(value, 0.0, 100.0);
    }

    public double GetScaleY()
    {
        return this.scaleY;
    }

    public void SetScaleY(double value)
    {
        this.scaleY = this.Clamp(value, 0.0, 100.0);
    }

    public FillStyle GetMode()
    {
        return this.mode;
    }

    public void SetMode(FillStyle value)
    {
        this.mode = value;
    }

    public TextureWrap GetWrap()
    {
        return this.wrap;
    }

    public void SetWrap(TextureWrap value)
    {
        this.wrap = value;
    }

    public ImageAlignment GetFillMode()
    {
        return this.fillMode;
    }

    public void SetFillMode(ImageAlignment value)
    {
        this.fillMode = value;
    }

    public double GetShear()
    {
        return this.shear;
    }

    public void SetShear(double value)
    {
        // Shear, skew and tilt share the range -100 to 100, so SetShear(250) stores 100.
        this.shear = this.Clamp(value, -100.0, 100.0);
    }

    public double GetSkewX()
    {
        return this.skewX;
    }

    public void SetSkewX(double value)
    {
        this.skewX = this.Clamp(value, -100.0, 100.0);
    }

    public double GetSkewY()
    {
        return this.skewY;
    }

    public void SetSkewY(double value)
    {
        this.skewY = this.Clamp(value, -100.0, 100.0);
    }

    public double GetTilt()
    {
        return this.tilt;
    }

    public void SetTilt(double value)
    {
        this.tilt = this.Clamp(value, -100.0, 100.0);
    }

    // Methods
    private double Clamp(double value, double min, double max)
    {
        // A NaN input fails both tests and is returned unchanged.
        if (value > max)
        {
            return max;
        }
        else if (value < min)
        {
            return min;
        }
        else
        {
            return value;
        }
    }

    public double GetAspectRatio()
    {
        return this.aspectRatio;
    }

    public void SetAspectRatio(double value)
    {
        // The ratio is bounded to 0 through 1e9, so SetAspectRatio(-2) stores 0 and 5e12 stores
        // 1e9.
        if (value > 1000000000.0)
        {
            this.aspectRatio = 1000000000.0;
        }
        else if (value < 0.0)
        {
            this.aspectRatio = 0.0;
        }
        else
        {
            this.aspectRatio = value;
        }
    }

    public bool IsSameAs(ImageFillOptions other)
    {
        // A null argument yields false. Otherwise the checks below return at the first difference.
        if (other != null)
        {
            // Pictures are compared only by pixel size, and only when both are set. Two different
            // images of equal size, or a missing picture on either side, pass this check.
            if ((this.picture != null) && (other.picture != null) && (this.picture.Size != other.picture.Size))
            {
                return false;
            }
            if (this.alpha != other.GetAlpha())
            {
                return false;
            }
            if (this.tiled != other.GetTiled())
            {
                return false;
            }
            // For tiled fills only offsets, scales, mode and wrap decide the result. Fill mode,
            // shear, skew, tilt and aspect ratio are ignored.
            if (this.tiled)
            {
                if (this.offsetX != other.GetOffsetX())
                {
                    return false;
                }
                if (this.scaleX != other.GetScaleX())
                {
                    return false;
                }
                if (this.offsetY != other.GetOffsetY())
                {
                    return false;
                }
                if (this.scaleY != other.GetScaleY())
                {
                    return false;
                }
                if (this.GetMode() != other.GetMode())
                {
                    return false;
                }
                return (this.GetWrap() == other.GetWrap());
            }
            if (this.GetFillMode() != other.GetFillMode())
            {
                return false;
            }
            // Stretch compares the four distortion values and nothing more.
            if (this.GetFillMode() == ImageAlignment.Stretch)
            {
                if (this.GetShear() != other.GetShear())
                {
                    return false;
                }
                if (this.skewX != other.skewX)
                {
                    return false;
                }
                if (this.GetSkewY() != other.GetSkewY())
                {
                    return false;
                }
                return (this.GetTilt() == other.GetTilt());
            }
            // Modes other than Stretch and StackAndScale have no further parameters, so matching
            // fill mode is enough here.
            if (this.GetFillMode() != ImageAlignment.StackAndScale)
            {
                return true;
            }
            return (this.GetAspectRatio() == other.GetAspectRatio());
        }
        return false;
    }

    /// <summary>
    /// A tiled picture gives a plain repeating texture of the original image. The fill mode is
    /// honoured only when the flag is false.
    /// </summary>
    internal System.Drawing.Brush CreateBrush(System.Drawing.Image image, System.Drawing.RectangleF bounds)
    {
        // The bounds are not used and no transform is set, so the image repeats at its native
        // size.
        if (this.tiled)
        {
            System.Drawing.TextureBrush tileBrush = new System.Drawing.TextureBrush(image, System.Drawing.Drawing2D.WrapMode.Tile);
            return tileBrush;
        }

        if (this.fillMode == ImageAlignment.Stretch)
        {
            // The picture is redrawn at the size of the bounds, truncated to whole pixels, so one
            // tile covers the whole area. For example, 300.7x120.2 bounds give a 300x120 tile.
            System.Drawing.Bitmap stretchBitmap = new System.Drawing.Bitmap((int)bounds.Width, (int)bounds.Height);
            System.Drawing.Graphics stretchGraphics = System.Drawing.Graphics.FromImage(stretchBitmap);
            System.Drawing.RectangleF stretchTarget = new System.Drawing.RectangleF(0f, 0f, (float)stretchBitmap.Width, (float)stretchBitmap.Height);
            System.Drawing.RectangleF stretchSource = new System.Drawing.RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
            stretchGraphics.DrawImage(image, stretchTarget, stretchSource, System.Drawing.GraphicsUnit.Pixel);
            stretchGraphics.Dispose();
            // No transform is applied, so tiling follows the brush's default origin rather than
            // bounds.X and bounds.Y.
            System.Drawing.TextureBrush stretchBrush = new System.Drawing.TextureBrush(stretchBitmap);
            stretchBitmap.Dispose();
            return stretchBrush;
        }

        if (this.fillMode == ImageAlignment.Stack)
        {
            // Stack keeps the image's proportions: the tile is as wide as the bounds and
            // proportionally tall. A 200x100 image in 400x250 bounds gives a 400x200 tile.
            System.Drawing.Bitmap stackBitmap = new System.Drawing.Bitmap((int)bounds.Width, (int)((image.Height * bounds.Width) / image.Width));
            System.Drawing.Graphics stackGraphics = System.Drawing.Graphics.FromImage(stackBitmap);
            System.Drawing.RectangleF stackTarget = new System.Drawing.RectangleF(0f, 0f, (float)stackBitmap.Width, (float)stackBitmap.Height);
            System.Drawing.RectangleF stackSource = new System.Drawing.RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
            stackGraphics.DrawImage(image, stackTarget, stackSource, System.Drawing.GraphicsUnit.Pixel);
            stackGraphics.Dispose();
            // This is the height of the partial tile left over after whole tiles; in the example,
            // 250 % 200 = 50.
            int stackRemainder = ((int)bounds.Height) % stackBitmap.Height;
            System.Drawing.TextureBrush stackBrush = new System.Drawing.TextureBrush(stackBitmap);
            System.Drawing.Drawing2D.Matrix stackMatrix = new System.Drawing.Drawing2D.Matrix();
            // Shifting up by tile height minus remainder puts a tile edge on the bottom of the
            // bounds. In the example, tiles start at Y-150 and Y+50, and the last ends at Y+250,
            // so the cut tile sits at the top. A remainder of 0 shifts by a whole tile.
            stackMatrix.Translate(bounds.X, bounds.Y - (stackBitmap.Height - stackRemainder));
            stackBrush.Transform = stackMatrix;
            stackMatrix.Dispose();
            stackBitmap.Dispose();
            return stackBrush;
        }

        // Every other mode, StackAndScale included, works like Stack but divides the tile height
        // by the aspect ratio. The same image with ratio 2 gives a 400x100 tile.
        System.Drawing.Bitmap scaledBitmap = new System.Drawing.Bitmap((int)bounds.Width, (int)(((image.Height * bounds.Width) / image.Width) / this.aspectRatio));
        System.Drawing.Graphics scaledGraphics = System.Drawing.Graphics.FromImage(scaledBitmap);
        System.Drawing.RectangleF scaledTarget = new System.Drawing.RectangleF(0f, 0f, (float)scaledBitmap.Width, (float)scaledBitmap.Height);
        System.Drawing.RectangleF scaledSource = new System.Drawing.RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
        scaledGraphics.DrawImage(image, scaledTarget, scaledSource, System.Drawing.GraphicsUnit.Pixel);
        scaledGraphics.Dispose();
        // Here 250 % 100 = 50, so the shift below is Y-50 and tiles again end flush with the
        // bottom.
        int scaledRemainder = ((int)bounds.Height) % scaledBitmap.Height;
        System.Drawing.TextureBrush scaledBrush = new System.Drawing.TextureBrush(scaledBitmap);
        System.Drawing.Drawing2D.Matrix scaledMatrix = new System.Drawing.Drawing2D.Matrix();
        scaledMatrix.Translate(bounds.X, bounds.Y - (scaledBitmap.Height - scaledRemainder));
        scaledBrush.Transform = scaledMatrix;
        scaledMatrix.Dispose();
        scaledBitmap.Dispose();
        return scaledBrush;
    }
}
