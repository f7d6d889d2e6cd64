/*
 * Builds a TextElement2 drawable for one text run inside the constructor, choosing a font
 * descriptor, colours, a measured size and a transform from the render target's state. When the
 * target is a PsContext that embeds fonts and the font is an EmbeddedFont, the owner's first child
 * stream is parsed as TrueType. The resulting descriptor is kept in a static table keyed by name,
 * size and style, which ClearCache empties. Otherwise, or when parsing fails, the descriptor comes
 * from the given font cache or the FontFactory3 singleton. Drawable hands the built element to
 * callers.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;

internal class PageImageEntity : ViewEntity, IMatrixBase
{
    private static readonly Hashtable descriptorCache;

    public PageImageEntity(IRenderTarget target, string text, ComparableElement[] elements, byte[] data, int length, double width, Hashtable properties, double scale, LanvoDex.General.Render.ViewLayer.Entities.FontFlags flags, double reserved, double rise, IMatrix textMatrix, bool visible, bool skip, FontProgram3 fontProgram, FontCache fontCache, bool asClip) : base(target, text, elements, data, length, width, properties, scale, flags, rise, textMatrix, visible, skip, fontProgram, fontCache)
    {
        // With skip set, the constructor returns right after base initialisation, so none of the
        // work below runs.
        if (skip)
        {
            return;
        }
        if (target == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        if (data == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        ITextState textState = (ITextState) target.TextState().Clone();
        // A negative horizontal scaling is written as its absolute value into WordSpacing, which
        // later becomes the x-stretch factor; for example, -50 becomes 50, an x-scale of 0.5.
        if (textState.HorizontalScaling() < 0.0)
        {
            textState.WordSpacing(Math.Abs(textState.HorizontalScaling()));
        }
        string fontName;
        if (this.Font().GetFullName() == null)
        {
            fontName = LanvoDex.Actions.PdfNamedAction.b("", 3);
        }
        else
        {
            fontName = this.Font().GetFullName();
        }
        // The size is read from the horizontal scaling, and a negative value marks the text as
        // flipped while its magnitude is used as the size.
        float fontSize = this.GetFontSize(target);
        bool flipped = fontSize < 0f;
        if (flipped)
        {
            fontSize = Math.Abs(fontSize);
        }
        FontStyle style = GraphicsConverter.ToFontStyle(this.Font().GetFontStyle());
        PsContext context = target as PsContext;
        FontDescriptor2 descriptor = null;
        if (context != null && context.EmbedFonts && this.Font().GetFullName() != null && this.Font() is EmbeddedFont)
        {
            // The key joins full name, size and style, so the same font at another size gets its
            // own cached descriptor.
            string key = string.Format(LanvoDex.Actions.PdfNamedAction.b("", 3), this.Font().GetFullName(), fontSize, this.Font().GetFontStyle());
            if (descriptorCache.ContainsKey(key))
            {
                descriptor = descriptorCache[key] as FontDescriptor2;
            }
            else
            {
                using (MemoryStream stream = new MemoryStream())
                {
                    // Any exception while copying or parsing is swallowed, which leaves descriptor
                    // null so the fallback below supplies one.
                    try
                    {
                        if ((this.Font() as EmbeddedFont).GetOwner() != null)
                        {
                            EmbeddedFont embeddedFont = this.Font() as EmbeddedFont;
                            // Only the owner's first child stream is read as the font program.
                            ChildElement2 child = embeddedFont.GetOwner().GetChildren()[0];
                            GeneralUtils.CopyStream(child.GetStream().GetData(), stream);
                            ContentElement source = new ByteArraySource2(stream.ToArray());
                            TrueTypeFontParser parser = new TrueTypeFontParser();
                            FontInfo fontInfo = parser.Load(source, this.Font().GetFullName());
                            fontInfo.IsLoaded(embeddedFont.GetReady());
                            descriptor = new FontDescriptor2(fontSize, style, fontInfo);
                            descriptorCache[key] = descriptor;
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
        }
        if (descriptor == null)
        {
            // The fallback uses the passed font cache when there is one, otherwise the
            // FontFactory3 singleton.
            if (fontCache == null)
            {
                descriptor = ((FontFactory) FontFactory3.GetInstance()).GetFont(fontName, fontSize, style);
            }
            else
            {
                descriptor = fontCache.GetFont(fontName, fontSize, style);
            }
        }
        ArgbColor fillColor;
        ArgbColor strokeColor;
        if (asClip)
        {
            // Clip text gets alpha 0 for both stroke and fill.
            strokeColor = new ArgbColor(0, 2, 2, 2);
            fillColor = new ArgbColor(0, 2, 2, 2);
        }
        else
        {
            // Canvas alpha in the range 0..255 is scaled to 0..1, so 255 gives 1.0.
            strokeColor = GraphicsConverter.ToArgbColor(target.Canvas().StrokeColor(), ((double) target.Canvas().StrokeColor().Alpha()) / 255.0);
            fillColor = GraphicsConverter.ToArgbColor(target.Canvas().FillColor(), ((double) target.Canvas().FillColor().Alpha()) / 255.0);
        }
        SizeF textSize = descriptor.MeasureString(text);
        // A nonzero explicit width replaces the measured width after scaling by the text-matrix
        // and canvas x-scales; for example, 10 with scales 2 and 1.5 gives 30.
        if (width != 0.0)
        {
            textSize.Width = (float) this.ScaleWidth(width, target);
        }
        descriptor.Prepare();
        this.drawable = new TextElement2(descriptor, fillColor, strokeColor, this.GetOrigin(target), text, textSize, (float) textState.CharacterSpacing(), (float) textState.Rise());
        if (context != null && context.IsTagged())
        {
            this.drawable.Apply((object) LanvoDex.Actions.PdfNamedAction.b("", 3));
        }
        target.Canvas().Clip();
        TransformMatrix2 baseMatrix = this.TextMatrix().NativeMatrix() as TransformMatrix2;
        TransformMatrix2 matrix = baseMatrix.Clone();
        if (flipped)
        {
            // Flipped text gets a y-mirror prepended, so it acts before the text matrix.
            matrix.Multiply(new TransformMatrix2(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
        }
        // The canvas transform is appended, so it acts after the text matrix.
        matrix.Multiply(target.Canvas().Transform().NativeMatrix() as TransformMatrix2, MatrixOrder.Append);
        // WordSpacing is used as a percentage: 100 is skipped, and 50 halves x.
        if (textState.WordSpacing() != 100.0)
        {
            matrix.Multiply(new TransformMatrix2(((float) Math.Abs(textState.WordSpacing())) / 100f, 0f, 0f, 1f, 0f, 0f), MatrixOrder.Prepend);
        }
        // An identity linear part means only translation remains, so just the offset is passed as
        // a point.
        if (matrix.M11() == 1f && matrix.M12() == 0f && matrix.M21() == 0f && matrix.M22() == 1f)
        {
            this.drawable.Apply(new PointF(matrix.OffsetX(), matrix.OffsetY()));
        }
        else
        {
            this.drawable.Apply(matrix);
        }
        this.drawable.Apply(asClip);
    }

    internal static void ClearCache()
    {
        descriptorCache.Clear();
    }

    /// <summary>
    /// The target is ignored, so the origin is always (0,0) and placement comes from the matrix
    /// offset.
    /// </summary>
    private PointF GetOrigin(IRenderTarget target)
    {
        PointF origin = new PointF(0f, 0f);
        return origin;
    }

    private float GetFontSize(IRenderTarget target)
    {
        return (float) target.TextState().HorizontalScaling();
    }

    private double ScaleWidth(double value, IRenderTarget target)
    {
        // For example, 4 with scales 2 and 3 gives 24.
        return value * target.TextState().TextMatrix().ScaleX() * target.Canvas().Transform().ScaleX();
    }

    /// <summary>
    /// Fills a fixed format string with the name, font size, rise and text-matrix offsets.
    /// </summary>
    public override string Describe()
    {
        return string.Format(LanvoDex.Actions.PdfNamedAction.b("", 0x12), this.Name(), this.FontSize(), this.Rise(), this.TextMatrix().OffsetX(), this.TextMatrix().OffsetY());
    }

    /// <summary>
    /// Returns whatever drawable holds, which the constructor assigns only when skip is false.
    /// </summary>
    public object Drawable()
    {
        return this.drawable;
    }

    /// <summary>
    /// The table is created once and shared by every instance until ClearCache runs.
    /// </summary>
    static PageImageEntity()
    {
        descriptorCache = new Hashtable();
    }
}
