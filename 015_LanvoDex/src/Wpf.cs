/*
 * Renders a single-color alpha mask into a bitmap and holds view settings for a dictionary-backed
 * owner. ImageRenderer takes one color from its source and scales it so its largest channel is
 * 255. It then rewrites every pixel as that color, with an alpha taken from a dot product raised
 * to an exponent. Which vectors feed that dot product depends on the source: a per-row normal fill
 * for non-uniform sources, one fixed light vector for other sources, or a per-pixel weighted shade
 * for ShadedSource. ViewSettings derives bounds, spectrum and refresh interval from the owner's
 * descriptor on first request, with fixed defaults for an IDesignTimeHost owner.
 */
using System;
using System.Drawing;

#pragma warning disable 1591

/// <summary>
/// Holds the parameters for Render passes: intensity and exponent shape the alpha, the two steps
/// space the sample coordinates, and useAlternate picks the base color.
/// </summary>
internal class ImageRenderer
{
    private const float HalfUnit = 0.5f;

    private Bitmap bitmap;

    /// <summary>
    /// Horizontal distance in source coordinates between neighboring columns, handed to FillRow and
    /// FillShadedRow as their per-column step.
    /// </summary>
    private double stepX;

    /// <summary>
    /// Vertical distance per row: row r is sampled at originY + r * stepY.
    /// </summary>
    private double stepY;

    /// <summary>
    /// Multiplied into alphaScale, so alpha grows linearly with it until the 0..255 clamp.
    /// </summary>
    private double intensity;

    /// <summary>
    /// Power applied to the normalized dot product; for dot values below 1, a larger exponent
    /// lowers the alpha faster.
    /// </summary>
    private double exponent;

    private RenderSource2 source;

    private Rectangle bounds;

    /// <summary>
    /// Passed to GetBaseColor to choose which base color the source returns.
    /// </summary>
    private bool useAlternate = false;

    public ImageRenderer(Bitmap bitmap, Rectangle bounds, double intensity, double exponent, RenderSource2 source, double stepX, double stepY, bool useAlternate)
    {
        this.bitmap = bitmap;
        this.bounds = bounds;
        this.stepX = stepX;
        this.intensity = intensity;
        this.exponent = exponent;
        this.source = source;
        this.stepY = stepY;
        this.useAlternate = useAlternate;
    }

    /// <summary>
    /// The loop copies the image pixels into pixels, but every lit branch below overwrites each
    /// entry with a computed alpha and the same rgb. The array is written back to the image
    /// before the method returns.
    /// </summary>
    public void Render(Bitmap image)
    {
        // Read once; its three components fix the RGB shared by every output pixel.
        float[] baseColor = this.source.GetBaseColor(this.useAlternate);
        int width = image.Width;
        int height = image.Height;
        double stepX = this.stepX;
        double stepY = this.stepY;
        int startColumn = 0;
        int startRow = 0;
        // Row-major buffer of width * height packed ARGB values, index y * width + x, the same
        // layout WritePixels reads.
        int[] pixels = new int[(width * height)];
        for (int y = 0; (y < height); y = (y + 1))
        {
            for (int x = 0; (x < width); x = (x + 1))
            {
                pixels[((y * width) + x)] = ColorPacker.Pack(image.GetPixel(x, y));
            }
        }
        // index walks pixels sequentially in every branch; rowPadding is image.Width minus width,
        // which is 0 here, so it adds nothing between rows.
        int index = 0;
        int rowPadding = (image.Width - width);
        // startColumn and startRow are 0, so both origins are 0 and row r samples at y = r *
        // stepY.
        double originX = (stepX * startColumn);
        double originY = (stepY * startRow);
        // maxComponent ends as the largest of the three base components, found in two comparisons.
        double maxComponent = ((baseColor[0] > baseColor[1]) ? baseColor[0] : baseColor[1]);
        maxComponent = ((maxComponent > baseColor[2]) ? maxComponent : baseColor[2]);
        // Scales the color so its largest channel becomes 255: base (0.2, 0.4, 0.8) gives scale
        // 318.75 and channels 64, 128, 255.
        double scale = (255.0 / maxComponent);
        // Channels are rounded by adding 0.5 and truncating, then packed as 0xRRGGBB by shifting 8
        // bits before each OR; the example above packs to 0x4080FF.
        int rgb = ((int)(((baseColor[0] * scale)
                        + 0.5)));
        int component = ((int)(((baseColor[1] * scale)
                        + 0.5)));
        rgb = ((rgb << 8)
                    | component);
        component = ((int)(((baseColor[2] * scale)
                        + 0.5)));
        rgb = ((rgb << 8)
                    | component);
        // Because rgb was normalized by maxComponent, the color's brightness moves into alpha
        // instead: max 0.8 with intensity 1 gives alphaScale 204, so a factor of 1 yields alpha
        // 204.
        double alphaScale = (maxComponent
                    * (255.0 * this.intensity));
        // Zero-filled height by width grid of 3-float vectors, one per pixel.
        float[][][] rows = new float[height][][];
        for (int row = 0; (row < height); row = (row + 1))
        {
            rows[row] = new float[width][];
            for (int column = 0; (column < width); column = (column + 1))
            {
                rows[row][column] = new float[3];
            }
        }
        if (!this.source.IsUniform())
        {
            // One 4-float normal per column, reused for every row; FillRow receives the same
            // arrays each time.
            float[][] normals = new float[width][];
            for (int column = 0; (column < width); column = (column + 1))
            {
                normals[column] = new float[4];
            }
            for (int row = 0; (row < height); row = (row + 1))
            {
                float[][] points = rows[row];
                for (int column = 0; (column < width); column = (column + 1))
                {
                    // Each row's point vectors are replaced with fresh 4-float arrays before
                    // FillRow receives them.
                    points[column] = new float[4];
                }
                this.source.FillRow(((float)(originX)), ((float)((originY + (row * stepY)))), ((float)(stepX)), width, points, normals);
                for (int column = 0; (column < width); column = (column + 1))
                {
                    float[] point = points[column];
                    float[] normal = normals[column];
                    // The vector used is (n0, n1, n2 + 1); a zero normal therefore becomes (0, 0,
                    // 1) with length 1.
                    normal[2] = (normal[2] + 1);
                    float length = ((normal[0] * normal[0])
                                + ((normal[1] * normal[1])
                                + (normal[2] * normal[2])));
                    length = ((float)(Math.Sqrt(((double)(length)))));
                    double dot = ((point[0] * normal[0])
                                + ((point[1] * normal[1])
                                + (point[2] * normal[2])));
                    // Dividing by length normalizes the shifted normal: point (0, 0, 1) with
                    // normal (0, 0, 0) gives dot 1, length 1 and factor 1.
                    float factor = ((float)(Math.Pow((dot / length), this.exponent)));
                    int alpha = ((int)(((alphaScale * factor)
                                    + 0.5)));
                    // Any bit outside the low byte means alpha left 0..255: -4 becomes 0 and 300
                    // becomes 255.
                    if (((alpha & ~255) != 0))
                    {
                        alpha = ((alpha < 0) ? 0 : 255);
                    }
                    // Alpha goes in the top byte above the shared 0xRRGGBB.
                    pixels[index++] = ((alpha << 24)
                                | rgb);
                }
                index = (index + rowPadding);
            }
            // Returning here keeps the later branches from overwriting pixels.
            WritePixels(image, pixels, width, height);
            return;
        }
        // Uses one light vector, computed once, for every pixel.
        if (!(this.source is ShadedSource))
        {
            float[] light = new float[3];
            // The source's transform of the origin becomes the light direction; z is raised by 1
            // and the vector is normalized.
            this.source.Transform(0f, 0f, 0f, light);
            light[2] = (light[2] + 1);
            float length = ((float)(Math.Sqrt(((double)(((light[0] * light[0])
                                    + ((light[1] * light[1])
                                    + (light[2] * light[2]))))))));
            // A zero-length vector is left as it is, so nothing is divided by zero.
            if ((length > 0f))
            {
                light[0] = (light[0] / length);
                light[1] = (light[1] / length);
                light[2] = (light[2] / length);
            }
            for (int row = 0; (row < height); row = (row + 1))
            {
                float[][] points = rows[row];
                for (int column = 0; (column < width); column = (column + 1))
                {
                    float[] point = points[column];
                    // Same rounding and clamping as the non-uniform branch, but the dot uses the
                    // single light vector with the vectors held in rows.
                    int alpha = ((int)(((alphaScale * Math.Pow(((double)(((point[0] * light[0])
                                            + ((point[1] * light[1])
                                            + (point[2] * light[2]))))), this.exponent))
                                    + 0.5)));
                    if (((alpha & ~255) != 0))
                    {
                        alpha = ((alpha < 0) ? 0 : 255);
                    }
                    pixels[index++] = ((alpha << 24)
                                | rgb);
                }
                index = (index + rowPadding);
            }
            WritePixels(image, pixels, width, height);
            return;
        }
        ShadedSource shaded = ((ShadedSource)(this.source));
        // One slot per column, handed to FillShadedRow for every row along with that row's points.
        float[][] shades = new float[width][];
        for (int row = 0; (row < height); row = (row + 1))
        {
            float[][] points = rows[row];
            shaded.FillShadedRow(((float)(originX)), ((float)((originY + (row * stepY)))), ((float)(stepX)), width, points, shades);
            for (int column = 0; (column < width); column = (column + 1))
            {
                float[] point = points[column];
                float[] shade = shades[column];
                // shade[3] is a weight that multiplies the lit factor; the first three components
                // form the direction.
                double weight = shade[3];
                int alpha;
                // A zero weight short-circuits to alpha 0 without the square root or power.
                if ((weight != 0))
                {
                    shade[2] = (shade[2] + 1);
                    float length = ((shade[0] * shade[0])
                                + ((shade[1] * shade[1])
                                + (shade[2] * shade[2])));
                    length = ((float)(Math.Sqrt(((double)(length)))));
                    double dot = ((point[0] * shade[0])
                                + ((point[1] * shade[1])
                                + (point[2] * shade[2])));
                    // Weight 0.5 with dot / length of 1 stays 0.5; with alphaScale 204 that gives
                    // alpha 102.
                    weight = (weight * Math.Pow((dot / length), this.exponent));
                    alpha = ((int)(((alphaScale * weight)
                                    + 0.5)));
                    if (((alpha & ~255) != 0))
                    {
                        alpha = ((alpha < 0) ? 0 : 255);
                    }
                }
                else
                {
                    alpha = 0;
                }
                pixels[index++] = ((alpha << 24)
                            | rgb);
            }
            index = (index + rowPadding);
        }
        WritePixels(image, pixels, width, height);
    }

    /// <summary>
    /// Copies the buffer back pixel by pixel in the same row-major order; Color.FromArgb(int) takes
    /// the top byte as alpha.
    /// </summary>
    private static void WritePixels(Bitmap image, int[] pixels, int width, int height)
    {
        for (int y = 0; (y < height); y = (y + 1))
        {
            for (int x = 0; (x < width); x = (x + 1))
            {
                image.SetPixel(x, y, Color.FromArgb(pixels[((y * width) + x)]));
            }
        }
    }
}

#pragma warning restore 1591

/// <summary>
/// Settings for one DictObject owner: plain values use getter and setter method pairs, while
/// geometry, spectrum and refresh interval are built lazily from the owner's descriptor.
/// </summary>
internal class ViewSettings : SettingsBase
{
    private DictObject owner;
    private uint refreshInterval;
    private Quad cachedRect;
    private Spectrum cachedSpectrum;

    /// <summary>
    /// Guards the first build of cachedRect and also of refreshInterval.
    /// </summary>
    private object rectLock = new object();

    private object spectrumLock = new object();

    /// <summary>
    /// double.MinValue means not yet computed; Ceiling fills it from CachedRect().Top, and storing
    /// MinValue again forces a recompute.
    /// </summary>
    internal double ceilingValue = double.MinValue;

    /// <summary>
    /// Same sentinel scheme as ceilingValue, filled from CachedRect().Bottom.
    /// </summary>
    internal double floorValue = double.MinValue;

    private string title;

    private string subtitle;

    private string caption;

    private double threshold;

    private double offset;

    private double radius;

    private double brightness;

    private double contrast;

    private double saturation;

    private double tint;

    public ViewSettings(DictObject owner)
    {
        this.owner = owner;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public string Title()
    {
        return this.title;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Title(string value)
    {
        this.title = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public string Subtitle()
    {
        return this.subtitle;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Subtitle(string value)
    {
        this.subtitle = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public string Caption()
    {
        return this.caption;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Caption(string value)
    {
        this.caption = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double Threshold()
    {
        return this.threshold;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Threshold(double value)
    {
        this.threshold = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double Offset()
    {
        return this.offset;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Offset(double value)
    {
        this.offset = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double Radius()
    {
        return this.radius;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Radius(double value)
    {
        this.radius = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double Brightness()
    {
        return this.brightness;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Brightness(double value)
    {
        this.brightness = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double Contrast()
    {
        return this.contrast;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Contrast(double value)
    {
        this.contrast = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override double Ceiling()
    {
        if ((this.ceilingValue == double.MinValue))
        {
            this.ceilingValue = this.CachedRect().Top;
        }
        return this.ceilingValue;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override double Floor()
    {
        if ((this.floorValue == double.MinValue))
        {
            this.floorValue = this.CachedRect().Bottom;
        }
        return this.floorValue;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double Saturation()
    {
        return this.saturation;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Saturation(double value)
    {
        this.saturation = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public double Tint()
    {
        return this.tint;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Tint(double value)
    {
        this.tint = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override Quad CachedRect()
    {
        // Double-checked: the outer test skips the lock once a value exists, and the inner test
        // stops a thread that waited on the lock from building a second Quad.
        if ((this.cachedRect == null))
        {
            lock (this.rectLock)
            {
                if ((this.cachedRect == null))
                {
                    // Design-time owners get a default Quad and the descriptor is never read.
                    if ((this.owner is IDesignTimeHost))
                    {
                        this.cachedRect = new Quad();
                    }
                    else
                    {
                        // The four Bounds values are passed to Quad in index order 0 to 3.
                        this.cachedRect = new Quad(owner.Descriptor().Bounds().Values()[0], owner.Descriptor().Bounds().Values()[1], owner.Descriptor().Bounds().Values()[2], owner.Descriptor().Bounds().Values()[3]);
                    }
                }
            }
        }
        return this.cachedRect;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override void CachedRect(Quad value)
    {
        // Stored without the lock; setting null makes the next getter rebuild from the descriptor.
        this.cachedRect = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override Spectrum CachedSpectrum()
    {
        if ((this.cachedSpectrum == null))
        {
            lock (this.spectrumLock)
            {
                if ((this.cachedSpectrum == null))
                {
                    // Design-time owners get a default Spectrum; otherwise it is built from the
                    // descriptor's Matrix values.
                    if ((this.owner is IDesignTimeHost))
                    {
                        this.cachedSpectrum = new Spectrum();
                    }
                    else
                    {
                        this.cachedSpectrum = new Spectrum(owner.Descriptor().Matrix().Values());
                    }
                }
            }
        }
        return this.cachedSpectrum;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override void CachedSpectrum(Spectrum value)
    {
        this.cachedSpectrum = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override uint RefreshInterval()
    {
        // 0 means not computed; this uses rectLock rather than spectrumLock.
        if ((this.refreshInterval == 0u))
        {
            lock (this.rectLock)
            {
                if ((this.refreshInterval == 0u))
                {
                    if ((this.owner is IDesignTimeHost))
                    {
                        this.refreshInterval = 1000u;
                    }
                    else
                    {
                        // Reciprocal of the first Matrix value, truncated: 0.001 gives 1000 and
                        // 0.3 gives 3. A value above 1 truncates to 0, so the next call computes
                        // it again.
                        refreshInterval = ((uint)((1d / owner.Descriptor().Matrix().Values()[0])));
                    }
                }
            }
        }
        return this.refreshInterval;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public override void RefreshInterval(uint value)
    {
        this.refreshInterval = value;
    }

    /// <summary>
    /// A GlyphName hashes by its name, so two glyphs with equal names get equal hashes; any other
    /// value uses its own hash.
    /// </summary>
    public override int ComputeHash(ComparableValue value)
    {
        GlyphName glyph = (value as GlyphName);
        if (ComparableValue.AreNotEqual(glyph, null))
        {
            return glyph.GetName().GetHashCode();
        }
        return value.GetHashCode();
    }

    /// <summary>
    /// Only an exact 0 from the base evaluation falls back to the width of the owner's matching
    /// entry, and never for a design-time owner; if Lookup returns null the 0 stands.
    /// </summary>
    public override double Evaluate(ComparableValue value)
    {
        double result = base.Evaluate(value);
        if (((result == 0)
                    && !(owner is IDesignTimeHost)))
        {
            Canvas2 entry = owner.Lookup(value);
            if ((entry != null))
            {
                return entry.Width();
            }
        }
        return result;
    }
}

/// <summary>
/// Holds two ushort values; the constructor sets them through the same setters callers use.
/// </summary>
internal class UShortPair : PairBase
{
    private ushort firstValue;

    private ushort secondValue;

    public UShortPair(ushort first, ushort second)
    {
        this.First(first);
        this.Second(second);
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public ushort First()
    {
        return this.firstValue;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void First(ushort value)
    {
        this.firstValue = value;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public ushort Second()
    {
        return this.secondValue;
    }

    [System.Runtime.CompilerServices.SpecialName()]
    public void Second(ushort value)
    {
        this.secondValue = value;
    }
}
