/*
 * Builds an AnnotationItem, stored in arkb, that describes how to draw one run of text from a
 * graphics state. The constructor resolves a font, chooses underline and strike colours, measures
 * the text and composes a transform, then attaches translation or matrix and the invisible flag to
 * the item. Fonts embedded in a DocumentSource are loaded once and kept in a static table shared
 * by every instance until ClearCache empties it. Renderer exposes the finished item.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using LanvoDex.Actions;
internal class SpireCachedRenderer : DrawingElementBase, IBoundsBase
{
    /// <summary>
    /// Static, so entries are shared by all instances and stay until ClearCache is called.
    /// </summary>
    static readonly Hashtable cachedFonts = new Hashtable();
    public SpireCachedRenderer(GraphicsState3 state, string text, Equatable[] codes, byte[] data, int count, double width, Hashtable resources, double spacing, LanvoDex.General.Render.ViewLayer.Entities.FontFlags flags, double reserved, double scaling, FontSettings settings, bool embedded, bool deferred, FontDescriptor descriptor, FontCache fontCache, bool invisible) : base(state, text, codes, data, count, width, resources, spacing, flags, scaling, settings, embedded, deferred, descriptor, fontCache)
    {
        // A deferred instance returns before any validation, and this constructor never assigns
        // arkb for it.
        if (deferred)
        {
            return;
        }
        if (state == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("şŰ\x00Γ", 8));
        }
        if (data == null)
        {
            throw new ArgumentNullException(PdfNamedAction.b("", 8));
        }

        // The value is forced non-negative on the clone before later steps use it.
        var fontMatrix = (IChartSeries)state.__n39fa9ec190eee7b6f4dff110().Clone();
        if (fontMatrix.__n785f3ec7eb32f30b90cd0fcf() < 0.0)
        {
            fontMatrix.__n785f3ec7eb32f30b90cd0fcf(Math.Abs(fontMatrix.__n785f3ec7eb32f30b90cd0fcf()));
        }
        string fontName;
        if (__n785f3ec7eb32f30b90cd0fcf().__n4ec9599fc203d176a301536c() == null)
        {
            fontName = "";
        }
        else
        {
            fontName = __n785f3ec7eb32f30b90cd0fcf().__n4ec9599fc203d176a301536c();
        }
        // A negative size marks a vertical flip: -12 becomes size 12 with isItalic true, which
        // later prepends a (1, 0, 0, -1) matrix.
        var fontSize = GetFontSize(state);
        var isItalic = fontSize < 0;
        if (isItalic)
        {
            fontSize = Math.Abs(fontSize);
        }
        var drawFontStyle = ColorUtil2.aoxz(__n785f3ec7eb32f30b90cd0fcf().__nb17ef6d19c7a5b1ee83b907c());
        var privateFont = state as PageSettings2;
        CachedFont actualFont = null;
        // The cache path is used only for a PageSettings2 state with adph set and a named font
        // whose source is a DocumentSource.
        if (privateFont != null && privateFont.adph)
        {
            if (__n785f3ec7eb32f30b90cd0fcf().__n4ec9599fc203d176a301536c() != null && __n785f3ec7eb32f30b90cd0fcf() is DocumentSource)
            {
                // The key is formatted from the font name, size and style, so one font at sizes 12
                // and 14 gets two entries.
                var cacheKey = string.Format(PdfNamedAction.b("", 8), __n785f3ec7eb32f30b90cd0fcf().__n4ec9599fc203d176a301536c(), fontSize,
                     __n785f3ec7eb32f30b90cd0fcf().__nb17ef6d19c7a5b1ee83b907c());
                if (cachedFonts.ContainsKey(cacheKey))
                {
                    actualFont = cachedFonts[cacheKey] as CachedFont;
                }
                else
                {
                    using (var ms = new MemoryStream())
                    {
                        try
                        {
                            if ((__n785f3ec7eb32f30b90cd0fcf() as DocumentSource).__n5f9c4ab08cac7457e9111a30() != null)
                            {
                                var cidFont = __n785f3ec7eb32f30b90cd0fcf() as DocumentSource;
                                // Only the first entry returned by vti() is used for the font
                                // data.
                                var fontdesc = cidFont.__n5f9c4ab08cac7457e9111a30().vti()[0];
                                StreamUtil.aaws(fontdesc.aebo().__nd4735e3a265e16eee03f5971(), ms);
                                var pdfw2Font = new ByteArraySource(ms.ToArray());
                                var fontFactory = new FontLoader();
                                var restoreFont = fontFactory.aoka(pdfw2Font, __n785f3ec7eb32f30b90cd0fcf().__n4ec9599fc203d176a301536c());
                                actualFont = new CachedFont(fontSize, drawFontStyle, restoreFont);
                                cachedFonts[cacheKey] = actualFont;
                            }
                        }
                        catch (Exception) { }
                    }
                }
            }
        }
        if (actualFont == null)
        {
            // Without a FontCache, the font comes from the provider returned by
            // FontMetricsFactory.wjl().
            if (fontCache == null)
            {
                actualFont = ((FontProvider)FontMetricsFactory.wjl()).__n5feceb66ffc86f38d952786c(fontName, fontSize, drawFontStyle);
            }
            else
            {
                actualFont = fontCache.__n5feceb66ffc86f38d952786c(fontName, fontSize, drawFontStyle);
            }
        }
        ArgbColor strickenColor = null;
        ArgbColor underlineColor = null;
        if (!invisible)
        {
            // The colour's alpha component is divided by 255, so 255 gives 1.0 and 128 gives about
            // 0.502.
            underlineColor = ColorUtil2.aoxz(state.__nd029fa3a95e174a19934857f().__n1a6562590ef19d1045d06c40(),
                state.__nd029fa3a95e174a19934857f().__n1a6562590ef19d1045d06c40().__n785f3ec7eb32f30b90cd0fcf() / 255d);
            strickenColor = ColorUtil2.aoxz(state.__nd029fa3a95e174a19934857f().__n0e17daca5f3e175f448bacac(),
                state.__nd029fa3a95e174a19934857f().__n0e17daca5f3e175f448bacac().__n785f3ec7eb32f30b90cd0fcf() / 255d);
        }
        else
        {
            // Invisible text uses fixed constant colours instead of the state's colours.
            strickenColor = new ArgbColor(0, 2, 2, 2);
            underlineColor = new ArgbColor(0, 2, 2, 2);
        }

        var drawBgColor = GetOffset(state);
        var textSize = actualFont.yic(text);
        // A non-zero width replaces the measured width with ScaleWidth's result; zero keeps the
        // width measured from the font.
        if (width != 0)
        {
            textSize.Width = (float)ScaleWidth(width, state);
        }
        actualFont.yhv();
        arkb = new AnnotationItem(actualFont, underlineColor, strickenColor, drawBgColor, text,
            textSize,
            (float)fontMatrix.__nf5ca38f748a1d6eaf726b8a4(), (float)fontMatrix.Leading());
        if (privateFont != null && privateFont.adpo())
        {
            arkb.iir((object)"SpireSkin");
        }
        state.__nd029fa3a95e174a19934857f().__n71ee45a3c0db9a9865f7313d();
        var textMatrix = __n59e19706d51d39f66711c265().__n811786ad1ae74adfdd20dd03() as TransformMatrix;
        var matrix = textMatrix.akpf();
        if (isItalic)
        {
            matrix.akov(new TransformMatrix(1f, 0f, 0f, -1f, 0f, 0f), MatrixOrder.Prepend);
        }
        // The state's matrix is appended, so it is applied after the text matrix and any flip.
        matrix.akov(state.__nd029fa3a95e174a19934857f().__n9f14025af0065b30e47e23eb().__n811786ad1ae74adfdd20dd03() as TransformMatrix, MatrixOrder.Append);
        // The value is a percentage scaling x only: 50 gives a factor of 0.5, and Math.Abs keeps a
        // negative value from mirroring.
        if (fontMatrix.__n6f4b6612125fb3a0daecd279() != 100d)
        {
            matrix.akov(new TransformMatrix((float)(Math.Abs(fontMatrix.__n6f4b6612125fb3a0daecd279()) / 100d), 0f, 0f, 1f, 0f, 0f), MatrixOrder.Prepend);
        }
        // When the linear part is identity, only the translation is stored as a point; otherwise
        // the whole matrix is stored.
        if (matrix.akoo() == 1f && matrix.akop() == 0f && matrix.akoq() == 0f && matrix.akor() == 1f)
        {
            arkb.iir(new PointF(matrix.akos(), matrix.akot()));
        }
        else
        {
            arkb.iir(matrix);
        }
        arkb.iir(invisible);
    }
    internal static void ClearCache()
    {
        cachedFonts.Clear();
    }
    /// <summary>
    /// Ignores the state and always returns (0, 0).
    /// </summary>
    private PointF GetOffset(GraphicsState3 state)
    {
        var result = new PointF(0, 0);
        return result;
    }
    private float GetFontSize(GraphicsState3 state)
    {
        var result = (float)state.__n39fa9ec190eee7b6f4dff110().__n785f3ec7eb32f30b90cd0fcf();
        return result;
    }
    /// <summary>
    /// For example, width 500 with factors 0.012 and 1 gives 6.
    /// </summary>
    private double ScaleWidth(double width, GraphicsState3 state)
    {
        var result = width
            * state.__n39fa9ec190eee7b6f4dff110().Font().__n4fc82b26aecb47d2868c4efb()
            * state.__nd029fa3a95e174a19934857f().__n9f14025af0065b30e47e23eb().__n4fc82b26aecb47d2868c4efb();
        return result;
    }
    public override string ToString()
    {
        string result = string.Format(PdfNamedAction.b("", 2), __n4ec9599fc203d176a301536c(),
            __n5f9c4ab08cac7457e9111a30(),
            __n670671cd97404156226e5079(),
            __n59e19706d51d39f66711c265().__ne629fa6598d732768f7c726b(),
            __n59e19706d51d39f66711c265().__nb17ef6d19c7a5b1ee83b907c());
        return result;
    }
    [global::System.Runtime.CompilerServices.SpecialName]
    public object Renderer()
    {
        return arkb;
    }
}
