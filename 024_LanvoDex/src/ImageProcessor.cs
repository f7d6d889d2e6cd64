/*
 * Holds one bitmap and transforms it in place. Each transform first applies any pending color
 * attributes from Effect, builds a new bitmap with the change and swaps it in as the current
 * image. The ownsImage flag records whether this object may dispose the bitmap. It starts false
 * only for a bitmap handed in by the caller and is set to true by each transform, whose result is
 * a bitmap created here. ReleaseImage and Dispose free and clear an owned bitmap, after which
 * ApplyEffect throws ObjectDisposedException.
 */
using System;
using System.IO;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;
using System.Drawing;

internal class ImageProcessor : IDisposable
{
    /// <summary>
    /// The current bitmap. Each transform replaces it, and it becomes null once an owned image is
    /// released.
    /// </summary>
    private BitmapImage2 image;
    /// <summary>
    /// Pending attributes that have not been applied yet. Null means nothing is pending.
    /// </summary>
    private ImageAttributeSet effect;
    /// <summary>
    /// True when this object created the current bitmap and may therefore dispose it.
    /// </summary>
    private bool ownsImage;

    /// <summary>
    /// The chained constructor stores the new bitmap; ownsImage is set afterwards because this
    /// overload created that bitmap.
    /// </summary>
    public ImageProcessor(ImageSource2 source)
        : this(new BitmapImage2(source))
    {
        ownsImage = true;
    }

    public ImageProcessor(byte[] data)
        : this(new BitmapImage2(data))
    {
        ownsImage = true;
    }

    /// <summary>
    /// Keeps the caller's bitmap without taking ownership, so ReleaseImage leaves it alone until a
    /// transform replaces it.
    /// </summary>
    public ImageProcessor(BitmapImage2 source)
    {
        int a = 15;

        if (source == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", a));
        }

        image = source;
    }

    /// <summary>
    /// The getter creates an empty set on first read, so callers can change it directly. Nothing
    /// reaches the bitmap until ApplyEffect runs, either when called directly or from a transform.
    /// </summary>
    public ImageAttributeSet Effect
    {
        get
        {
            return effect != null ? effect : (effect = new ImageAttributeSet());
        }
        set
        {
            effect = value;
        }
    }

    public void Dispose()
    {
        ReleaseImage();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Applies the pending set once and then clears it, so repeated calls and later transforms do
    /// not apply the same attributes a second time.
    /// </summary>
    public void ApplyEffect()
    {
        if (image == null)
        {
            throw new ObjectDisposedException(LanvoDex.Actions.PdfNamedAction.b("", 16));
        }

        if (effect != null)
        {
            image.ApplyAttributes(effect);
            effect = null;
        }
    }

    public void FillBackground(ColorValue2 color)
    {
        int e = 1;

        // Compares through ColorValue2.aaoa rather than ==, and a null color throws before any
        // bitmap is created.
        if (ColorValue2.aaoa(color, (ColorValue2)null))
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", e));
        }

        ApplyEffect();

        Rectangle a = new Rectangle(0, 0,
             image.Width(), image.Height());

        // The new bitmap matches the current size. It is filled with the color first so that the
        // image can be drawn over it.
        BitmapImage2 b = new BitmapImage2(a.Width, a.Height);

        Canvas2 c = new Canvas2(b);

        try
        {
            c.acyq(color, 0.0f, 0.0f, (float)a.Width,
                (float)a.Height);
        }
        finally
        {
            if (c != null)
            {
                ((IDisposable)c).Dispose();
            }
        }

        // The full rectangle serves as both source and destination, so the image lands unshifted.
        // The previous bitmap is then disposed and replaced.
        image.DrawRegionTo(a, b, a);
        image.Dispose();
        image = b;
        ownsImage = true;
    }

    public void AddBorder(int width, bool unused, bool crop)
    {
        AddBorder(width, unused, crop, new ColorValue2(1, 255, 255, 255));
    }

    /// <summary>
    /// Example: a 100x50 image with width 5 becomes a 110x60 bitmap filled with color, with the
    /// original drawn at (5,5). With crop set, the 100x50 region at (5,5) is cut back out
    /// afterwards. A width of 0 or 1 returns before any work and leaves the image and any pending
    /// Effect untouched.
    /// </summary>
    public void AddBorder(int width, bool unused, bool crop, ColorValue2 color)
    {
        if (width <= 1)
        {
            return;
        }

        ApplyEffect();

        // The original size is saved here because image is replaced before the crop step needs
        // these values.
        int originalWidth = image.Width();
        int originalHeight = image.Height();
        Rectangle source = new Rectangle(0, 0, image.Width(), image.Height());
        Rectangle destination = new Rectangle(width, width, source.Width, source.Height);
        BitmapImage2 target = new BitmapImage2(image.Width() + 2 * width, image.Height() + 2 * width);
        Canvas2 canvas = new Canvas2(target);

        try
        {
            canvas.acyq(color, 0.0f, 0.0f, (float)target.Width(), (float)target.Height());
        }
        finally
        {
            if (canvas != null)
            {
                ((IDisposable)canvas).Dispose();
            }
        }

        try
        {
            image.DrawRegionTo(source, target, destination);
        }
        finally
        {
            // Releases the old bitmap's pixel data whether or not the draw succeeds.
            image.ReleaseBitmap();
        }

        image = target;

        // ShiftEffect is given the border width and runs on the new, enlarged image before any
        // crop.
        ShiftEffect shift = new ShiftEffect(width);
        shift.asky(image);

        if (crop)
        {
            Rectangle region = new Rectangle(width, width, originalWidth, originalHeight);
            BitmapImage2 cropped = image.CropToRegion(region);
            image.Dispose();
            image = cropped;
        }

        ownsImage = true;
    }

    /// <summary>
    /// Splits the image into strips along the fade direction, and each strip gets a level one step
    /// further from startLevel. Example: a vertical fade on a 100-row image from startLevel 0 to
    /// endLevel 40 gives range 40, steps min(40, 100) = 40, stepLevel 1.0 and stripSize
    /// Math.Round(2.5) = 2. The loop covers rows 0 to 79 at levels 0 to 39, and the remaining 20
    /// rows are drawn at level 40.
    /// </summary>
    public void ApplyFade(int endLevel, int startLevel, ImageFadeDirection direction)
    {
        ApplyEffect();

        Rectangle bounds = new Rectangle(0, 0, image.Width(), image.Height());
        BitmapImage2 target = new BitmapImage2(image.Width(), image.Height());

        int length = direction == ImageFadeDirection.Vertical ? image.Height() : image.Width();
        int range = endLevel - startLevel;
        // Caps the step count at the image length so that each strip is at least about one pixel.
        int steps = Math.Min(Math.Abs(range), length);
        float stepLevel = (float)range / (float)steps;
        int stripSize = (int)Math.Round((double)length / (double)steps);

        try
        {
            int offset = 0;

            for (int i = 0; i < steps; i++)
            {
                Rectangle strip = direction == ImageFadeDirection.Vertical
                    ? new Rectangle(0, offset, image.Width(), stripSize)
                    : new Rectangle(offset, 0, stripSize, image.Height());
                offset += stripSize;
                DrawFadedRegion(strip, bounds, startLevel + (int)(stepLevel * i), target);
            }

            // Rounding stripSize can leave rows or columns after the last strip. They are drawn as
            // one final piece at the level that follows the last step.
            if ((direction == ImageFadeDirection.Vertical && offset < image.Height())
                || (direction == ImageFadeDirection.Horizontal && offset < image.Width()))
            {
                Rectangle rest = direction == ImageFadeDirection.Vertical
                    ? new Rectangle(0, offset, image.Width(), image.Height() - offset)
                    : new Rectangle(offset, 0, image.Width() - offset, image.Height());
                DrawFadedRegion(rest, bounds, startLevel + (int)(stepLevel * steps), target);
            }
        }
        finally
        {
            image.ReleaseBitmap();
        }

        image = target;
        ownsImage = true;
    }

    /// <summary>
    /// Copies the whole current image into a scratch bitmap, applies the color matrix for level to
    /// it, then copies just region into target. The scratch bitmap is disposed on every call, so a
    /// fade redraws the full image once per strip.
    /// </summary>
    private void DrawFadedRegion(Rectangle region, Rectangle bounds, int level, BitmapImage2 target)
    {
        BitmapImage2 a = new BitmapImage2(image.Width(), image.Height());

        try
        {
            image.DrawRegionTo(bounds, a, bounds);

            ImageAttributeSet b = new ImageAttributeSet();
            b.apwd(ColorMatrixFactory.rdl(level));

            a.ApplyAttributes(b);
            a.DrawRegionTo(region, target, region);
        }
        finally
        {
            if (a != null)
            {
                ((IDisposable)a).Dispose();
            }
        }
    }

    /// <summary>
    /// Encodes the bitmap as it currently is. A pending Effect is applied only by ApplyEffect or by
    /// one of the transforms that call it.
    /// </summary>
    public byte[] ToPngBytes()
    {
        MemoryStream a = new MemoryStream();
        byte[] b;

        try
        {
            image.SaveToStream(a, LanvoDex.General.Paper.Base.FileFormat.Png);
            b = BitFlags.aawb(a);
        }
        finally
        {
            if (a != null)
            {
                ((IDisposable)a).Dispose();
            }
        }

        return b;
    }

    /// <summary>
    /// Disposes the bitmap only when it is owned. Setting image to null makes later operations fail
    /// with ObjectDisposedException instead of using a disposed bitmap. A bitmap that is not owned
    /// stays referenced.
    /// </summary>
    public void ReleaseImage()
    {
        if (image != null && ownsImage)
        {
            image.Dispose();
            image = null;
        }
    }
}
