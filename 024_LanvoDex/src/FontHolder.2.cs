/*
 * Pairs a System.Drawing Font with its layout info, exposes both and a baseline derived from it,
 * and disposes the font on Dispose.
 */
using System;
using System.Drawing;

internal class FontHolder : IDisposable
{
    private Font font;
    private TextLayoutInfo layout;

    public FontHolder(Font A_0, TextLayoutInfo A_1)
    {
        if (A_0 == null)
        {
            throw new ArgumentNullException(LanvoDex.Actions.PdfNamedAction.b("", 15));
        }
        this.font = A_0;
        this.layout = A_1;
    }

    public Font Font() => 
        this.font;

    /// <summary>
    /// Negated tenth of aqyk: 120 gives -12.
    /// </summary>
    public float Baseline() => 
        -(this.layout.aqyk / 10f);

    public TextLayoutInfo Layout() => 
        this.layout;

    public void Dispose()
    {
        if (this.font != null)
        {
            this.font.Dispose();
            // Nulling lets repeated Dispose calls skip the font.
            this.font = null;
        }
        this.layout = null;
    }
}
