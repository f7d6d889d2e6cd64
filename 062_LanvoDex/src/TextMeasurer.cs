/*
 * Measures text sizes in points through a Graphics object. On Unix the Graphics comes from a
 * shared hidden Form; on other platforms it comes from the bitmap of a 1×1 canvas. All instances
 * share one typographic StringFormat that also counts trailing spaces. Dispose releases the canvas
 * and the Graphics.
 */
using LanvoDex.General.Paper.Base;
using System;
using System.Drawing;
using System.Windows.Forms;

internal class TextMeasurer : IDisposable
{
    protected Graphics graphics;
    internal sprḿ canvas;
    protected static readonly StringFormat stringFormat;
    protected static readonly Form hostForm;

    static TextMeasurer()
    {
        hostForm = SystemHelper.GetPlatform() != Platform.Unix ? null : new Form();
        stringFormat = new StringFormat(StringFormat.GenericTypographic);
        // Without this flag, trailing spaces are not counted, so "a " would measure the same as
        // "a".
        stringFormat.FormatFlags |= StringFormatFlags.MeasureTrailingSpaces;
    }

    public TextMeasurer()
    {
        canvas = new sprḿ(1, 1);
        graphics = TextMeasurer.hostForm != null ? TextMeasurer.hostForm.CreateGraphics() : sprᾞ.CreateGraphics(canvas.GetBitmap());
        // Every size this class returns is in points, not pixels.
        graphics.PageUnit = GraphicsUnit.Point;
    }

    public void Dispose()
    {
        // Each field is set to null after disposal, so a second Dispose call does nothing.
        if (canvas != null) 
        {
            canvas.Dispose();
                canvas = null;
        }
        if (graphics != null)
        {
            graphics.Dispose();
                graphics = null;
        }
    }

    public SizeF MeasureString(string A_0, Font A_1)
    {
        // The text is measured from the origin with no layout bounds, so it is not wrapped.
        return graphics.MeasureString(A_0, A_1, PointF.Empty, stringFormat);
    }

    internal SizeF MeasureText(string A_0, ScaledFont A_1)
    {
        using (GraphicsState2 _contextLayout = new GraphicsState2())
        {
            // The resolved Font and the layout state are disposed as soon as the size is known.
            using (Font _font = FontCatalog.ResolveFont(A_1, _contextLayout))
            {
                return this.MeasureString(A_0, _font);
            }
        }
    }

    public SizeF MeasureStringWithLayout(string A_0, Font A_1, SizeF A_2, StringFormat A_3, out int A_4, out int A_5)
    {
        // This wraps the Graphics overload that reports characters fitted and lines filled in the
        // layout size.
        return graphics.MeasureString(A_0, A_1, A_2, A_3, out A_4, out A_5);
    }

    public float MeasureCharWidth(char A_0, Font A_1)
    {
        return this.MeasureString(A_0.ToString(), A_1).Width;
    }

    public static StringFormat DefaultStringFormat()
    {
        // The shared static instance is returned, so a change made by a caller affects every
        // measurer.
        return stringFormat;
    }
}
