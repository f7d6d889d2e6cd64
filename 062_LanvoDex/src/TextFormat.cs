/*
 * Pairs a System.Drawing font with its LogFontData and owns the font. Dispose frees the font once
 * and nulls both fields, so Font and Format return null afterwards.
 */
using System;
using Spire.License;

internal class TextFormat : IDisposable
{
    private System.Drawing.Font font;

    private LogFontData logFont;

    public System.Drawing.Font Font()
    {
        return font;
    }

    public float Spacing()
    {
        // Divides Escapement by ten and negates it, so an Escapement of 900 gives -90. Calling
        // this after Dispose throws because logFont is null.
        return -(float)(logFont.Escapement / 10f);
    }

    public LogFontData Format()
    {
        return logFont;
    }

    public TextFormat(System.Drawing.Font font, LogFontData logFont)
    {
        if (font == null)
        {
            throw new System.ArgumentNullException("font");
        }
        this.font = font;
        this.logFont = logFont;
    }

    public void Dispose()
    {
        if (font != null)
        {
            font.Dispose();
            font = null;
        }
        logFont = null;
    }
}
