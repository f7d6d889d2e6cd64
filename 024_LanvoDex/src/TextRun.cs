/*
 * Wraps a GlyphRun and a float, and every query except Size is forwarded to the wrapped run. Size
 * returns the float stored as dpi. The parameterless constructor leaves glyphRun unset, so the
 * forwarding members need one of the other two constructors.
 */
using System;
using System.Drawing;

internal class TextRun
{
    private GlyphRun glyphRun;
    private float dpi;

    public virtual float Ascent()
    {
        return glyphRun.ᜄ();
    }

    public TextRun()
    {
    }

    public TextRun(GlyphRun brgstream, float dpi)
    {
        this.glyphRun = brgstream;
        this.dpi = dpi;
    }

    /// <summary>
    /// Creates its own GlyphRun from width, rect and bpc; width is not stored separately.
    /// </summary>
    public TextRun(float width, float dpi, RectangleF rect, byte bpc)
    {
        this.glyphRun = new GlyphRun(width, rect, bpc);
        this.dpi = dpi;
    }

    public virtual float Size()
    {
        // Returns the dpi given to the constructor, not a value read from the glyph run.
        return dpi;
    }

    public virtual RectangleF Bounds()
    {
        return glyphRun.ᜅ();
    }

    public virtual float Left()
    {
        return glyphRun.ᜀ();
    }

    public virtual bool IsSelected()
    {
        return glyphRun.ᜊ();
    }

    public virtual bool IsClosed()
    {
        return glyphRun.ᜂ();
    }

    public virtual bool IsEmpty()
    {
        return glyphRun.ᜁ();
    }

    public virtual float Width()
    {
        return glyphRun.ᜈ();
    }

    public virtual int Flags()
    {
        return glyphRun.ᜉ();
    }



    public virtual bool IsReversed()
    {
        return glyphRun.ᜇ();
    }

    public virtual bool IsValid()
    {
        return glyphRun.ᜋ();
    }
}
