using LanvoDex.Actions;
using System;

internal class FontHolder : IDisposable
{
    private TextLayout layout;
    private System.Drawing.Font font;
    /// <summary>
    /// Requires a non-null font and throws ArgumentNullException otherwise; the layout is stored
    /// without a null check.
    /// </summary>
    public FontHolder(System.Drawing.Font font, TextLayout layout)
    {
        if (font == null)
        {
            throw new ArgumentNullException(PdfNamedAction.DecodeString("", 6));
        }

        this.font = font;
        this.layout = layout;
    }

    public System.Drawing.Font Font()
    {
        return font;
    }

    public float Offset()
    {
        // Negates a tenth of the layout's ᜂ value, so 25 gives -2.5.
        return -(float)(layout.ᜂ / 10f);
    }

    public TextLayout Layout()
    {
        return layout;
    }

    public void Dispose()
    {
        // After the first call the font is null, so later calls skip disposal, and Font() returns
        // null from then on.
        if (font != null)
        {
            font.Dispose();
            font = null;
        }

        layout = null;
    }
}
