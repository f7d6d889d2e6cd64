/*
 * Measures strings through a Graphics object created once per instance, using a shared typographic
 * StringFormat that also counts trailing spaces. On Unix the Graphics comes from a Form created in
 * the static constructor, and elsewhere from a 1x1 bitmap. Dispose releases both and sets them to
 * null, so measuring after Dispose throws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanvoDex.General.Paper.Base;

internal class TextMeasurer : IDisposable
{
    protected Graphics pageGraphics;
    internal BitmapWrapper bitmap;
    protected static readonly StringFormat typographicFormat;
    protected static readonly Form measureForm;

    public TextMeasurer()
    {
        bitmap = new BitmapWrapper(1, 1);
        pageGraphics = EnvironmentHelper.GetPlatform() == Platform.Unix ? measureForm.CreateGraphics() : ImageFileHelper.CreateGraphicsFromImage(bitmap.GetBitmap());
        // All sizes come back in points, at 1/72 inch each.
        pageGraphics.PageUnit = GraphicsUnit.Point;
    }

    public void Dispose()
    {
        if (bitmap != null)
        {
            bitmap.Dispose();
            bitmap = null;
        }
        if (pageGraphics != null)
        {
            pageGraphics.Dispose();
            pageGraphics = null;
        }
    }

    public SizeF MeasureText(string text, Font font)
    {
        return pageGraphics.MeasureString(text, font, PointF.Empty, typographicFormat);
    }

    internal SizeF MeasureText(string text, ScaledFont metrics)
    {
        // Each call builds a font from the metrics and disposes it along with its loader, so
        // repeated calls pay that cost every time.
        using (PrivateFontLoader loader = new PrivateFontLoader())
        {
            using (Font font = FontRegistry2.GetFont(metrics, loader))
            {
                return MeasureText(text, font);
            }
        }
    }

    public SizeF MeasureText(string text, Font font, SizeF layoutArea, StringFormat format, out int charactersFitted, out int linesFilled)
    {
        return pageGraphics.MeasureString(text, font, layoutArea, format, out charactersFitted, out linesFilled);
    }

    public float MeasureCharWidth(char character, Font font)
    {
        return MeasureText(character.ToString(), font).Width;
    }

    public static StringFormat MeasureFormat
    {
        get { return typographicFormat; }
    }

    static TextMeasurer()
    {
        measureForm = EnvironmentHelper.GetPlatform() == Platform.Unix ? new Form() : null;
        typographicFormat = new StringFormat(StringFormat.GenericTypographic);
        // Without this flag, GenericTypographic leaves out trailing spaces, so "a " would measure
        // the same as "a".
        typographicFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    }
}
