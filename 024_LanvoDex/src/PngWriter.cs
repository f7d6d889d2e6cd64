/*
 * Wraps one ImageStream and applies whole-image edits to it: a background fill, a border expansion
 * with optional crop, and a banded alpha fade. Bytes come out as PNG. Each edit that goes ahead
 * first calls ReleaseOverlay, which passes any pending overlay to the image through aktq. It then
 * builds a new ImageStream, draws into it and replaces the image field. Ownership is tracked in
 * ownsImage: the ImageSource and byte-array constructors set it, and any edit sets it too, while
 * the ImageStream constructor leaves it false.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Effects;

internal class PngWriter : IDisposable
{
    /// <summary>
    /// Replaced by each edit and nulled by Release, after which ReleaseOverlay throws
    /// ObjectDisposedException.
    /// </summary>
    private ImageStream image;
    /// <summary>
    /// Created lazily by GetOverlay and held until ReleaseOverlay hands it to the image.
    /// </summary>
    private OverlayLayer overlay;
    /// <summary>
    /// Release disposes the image only while this is true.
    /// </summary>
    private bool ownsImage;

    public PngWriter(ImageSource stream) : this(new ImageStream(stream))
    {
        ownsImage = true;
    }

    public PngWriter(byte[] data) : this(new ImageStream(data))
    {
        ownsImage = true;
    }

    /// <summary>
    /// A stream passed here is not owned, so Release leaves it undisposed until an edit replaces
    /// it.
    /// </summary>
    public PngWriter(ImageStream source)
    {
        int key = 4;

        if (source == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        image = source;
    }

    public OverlayLayer GetOverlay()
    {
        if (overlay == null)
        {
            overlay = new OverlayLayer();
        }

        return overlay;
    }

    public void SetOverlay(OverlayLayer value)
    {
        overlay = value;
    }

    public void Dispose()
    {
        Release();
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Clearing the field after aktq means a second call does nothing.
    /// </summary>
    public void ReleaseOverlay()
    {
        int key = 17;

        if (image == null)
        {
            throw new ObjectDisposedException(PdfNamedAction.b("", key));
        }

        if (overlay != null)
        {
            image.aktq(overlay);
            overlay = null;
        }
    }

    public void FillBackground(Color2 color)
    {
        int key = 14;

        if (color == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", key));
        }

        ReleaseOverlay();

        // The background canvas matches the current image size; after aktg receives both images
        // and the rectangle, the old image is disposed and replaced.
        Rectangle bounds = new Rectangle(0, 0, image.akti(), image.aktj());
        ImageStream background = new ImageStream(bounds.Width, bounds.Height);

        using (DrawingSurface surface = new DrawingSurface(background))
        {
            surface.adfh(color, 0f, 0f, (float)bounds.Width, (float)bounds.Height);
        }

        image.aktg(bounds, background, bounds);
        image.Dispose();
        image = background;

        ownsImage = true;
    }

    public void ExpandBorder(int border, bool reserved, bool cropToOriginal)
    {
        ExpandBorder(border, reserved, cropToOriginal, new Color2(1, 255, 255, 255));
    }

    public void ExpandBorder(int border, bool reserved, bool cropToOriginal, Color2 color)
    {
        // A border of 0 or 1 leaves the image and any pending overlay untouched.
        if (border <= 1)
        {
            return;
        }

        ReleaseOverlay();

        // Saved before the image is replaced, so the crop rectangle uses the original size.
        int width = image.akti();
        int height = image.aktj();

        Rectangle source = new Rectangle(0, 0, image.akti(), image.aktj());
        Rectangle target = new Rectangle(border, border, source.Width, source.Height);
        // For a 100x50 image with border 10, the canvas is 120x70, with the original placed at
        // (10,10).
        ImageStream expanded = new ImageStream(image.akti() + 2 * border, image.aktj() + 2 * border);

        using (DrawingSurface surface = new DrawingSurface(expanded))
        {
            surface.adfh(color, 0f, 0f, (float)expanded.akti(), (float)expanded.aktj());
        }

        try
        {
            image.aktg(source, expanded, target);
        }
        finally
        {
            image.akth();
        }

        image = expanded;

        ImageWriter writer = new ImageWriter(border);
        writer.assh(image);

        if (cropToOriginal)
        {
            // With the example above, this takes the 100x50 region at (10,10) from the expanded
            // image.
            Rectangle inner = new Rectangle(border, border, width, height);
            ImageStream cropped = image.aktg(inner);
            image.Dispose();
            image = cropped;
        }

        ownsImage = true;
    }

    public void ApplyFade(int startLevel, int endLevel, ImageFadeDirection direction)
    {
        ReleaseOverlay();

        Rectangle bounds = new Rectangle(0, 0, image.akti(), image.aktj());
        ImageStream result = new ImageStream(image.akti(), image.aktj());

        int length;

        if (direction == ImageFadeDirection.Vertical)
        {
            length = image.aktj();
        }
        else
        {
            length = image.akti();
        }

        // Example: start 200, end 100, vertical, height 50 gives delta 100, steps min(100,50)=50,
        // stepSize 2 and bandSize 1, so band i gets alpha 100+2i. Equal levels give steps 0, so
        // the loop is skipped.
        int delta = startLevel - endLevel;
        int steps = Math.Min(Math.Abs(delta), length);
        float stepSize = steps == 0 ? 0f : (float)delta / (float)steps;
        int bandSize = steps == 0 ? length : (int)Math.Round((double)length / (double)steps);

        try
        {
            int offset = 0;
            int index = 0;

            while (index < steps)
            {
                Rectangle band;

                if (direction == ImageFadeDirection.Vertical)
                {
                    band = new Rectangle(0, offset, image.akti(), bandSize);
                }
                else
                {
                    band = new Rectangle(offset, 0, bandSize, image.aktj());
                }

                offset += bandSize;
                DrawWithAlpha(band, bounds, endLevel + (int)(stepSize * index), result);
                index++;
            }

            // Rounding can leave pixels after the last band. For example, length 250 with 100
            // steps gives bandSize Math.Round(2.5)=2, leaving 50 pixels. That strip is drawn at
            // endLevel+stepSize*steps, which equals startLevel.
            bool hasRemainder;

            if (direction == ImageFadeDirection.Vertical)
            {
                hasRemainder = offset < image.aktj();
            }
            else
            {
                // In the horizontal branch, a remainder is only drawn when direction is
                // Horizontal.
                hasRemainder = direction == ImageFadeDirection.Horizontal && offset < image.akti();
            }

            if (hasRemainder)
            {
                Rectangle rest;

                if (direction == ImageFadeDirection.Vertical)
                {
                    rest = new Rectangle(0, offset, image.akti(), image.aktj() - offset);
                }
                else
                {
                    rest = new Rectangle(offset, 0, image.akti() - offset, image.aktj());
                }

                DrawWithAlpha(rest, bounds, endLevel + (int)(stepSize * steps), result);
            }
        }
        finally
        {
            image.akth();
        }

        image = result;

        ownsImage = true;
    }

    /// <summary>
    /// Each call copies the whole current image into a fresh layer and applies an alpha overlay
    /// built from PixelFactory.rii(alpha). It then passes only the area to aktg with the shared
    /// result. The finally block disposes the layer even if a step throws.
    /// </summary>
    private void DrawWithAlpha(Rectangle area, Rectangle bounds, int alpha, ImageStream target)
    {
        ImageStream layer = new ImageStream(image.akti(), image.aktj());

        try
        {
            image.aktg(bounds, layer, bounds);

            OverlayLayer alphaOverlay = new OverlayLayer();
            alphaOverlay.aqdl(PixelFactory.rii(alpha));
            layer.aktq(alphaOverlay);

            layer.aktg(area, target, area);
        }
        finally
        {
            if (layer != null)
            {
                layer.Dispose();
            }
        }
    }

    /// <summary>
    /// Any pending overlay is not released first; the image is written to an in-memory stream as
    /// PNG and converted by StreamConverter.abcs.
    /// </summary>
    public byte[] ToPngBytes()
    {
        using (MemoryStream stream = new MemoryStream())
        {
            image.aktg(stream, FileFormat.Png);
            return StreamConverter.abcs(stream);
        }
    }

    public void Release()
    {
        // A non-owned image stays referenced, so ReleaseOverlay still works afterwards.
        if (image != null && ownsImage)
        {
            image.Dispose();
            image = null;
        }
    }
}
