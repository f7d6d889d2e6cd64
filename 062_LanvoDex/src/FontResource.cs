/*
 * Keeps a named set of FontMetrics keyed by FontStyle in a Hashtable, alongside a byte payload, a
 * loaded flag and an opaque tag that callers set. Fonts are stored under their own Style or under
 * a style the caller gives, and GetFont walks a chain of fallbacks when the exact style is
 * missing. Dispose, also run by the finalizer, drops the payload and empties the table, after
 * which Count is zero and GetFont returns null.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class FontResource : IDisposable
{
    private readonly string name;

    private bool loaded;

    internal object tag;

    internal byte[] data;

    private readonly Hashtable fonts;

    public FontResource(string name)
    {
        this.name = name;
        this.fonts = new Hashtable();
    }

    ~FontResource()
    {
        this.Dispose();
    }

    public void Dispose()
    {
        this.data = null;
        this.fonts.Clear();
    }

    public string Name
    {
        get
        {
            return this.name;
        }
    }

    public int Count
    {
        get
        {
            return this.fonts.Count;
        }
    }

    public bool IsLoaded
    {
        get
        {
            return this.loaded;
        }
        set
        {
            this.loaded = value;
        }
    }

    public void SetTag(object value)
    {
        this.tag = value;
    }

    public void Add(FontMetrics font)
    {
        // Assigning through the indexer replaces any font already stored for that style instead of
        // throwing.
        this.fonts[font.Style] = font;
    }

    public void SetData(byte[] value)
    {
        this.data = value;
    }

    public void AddForStyle(FontMetrics font, FontStyle style)
    {
        this.fonts[style] = font;
    }

    public FontMetrics GetFont(FontStyle style, bool exactOnly)
    {
        FontMetrics font = (FontMetrics)this.fonts[style];
        if (font != null)
        {
            return font;
        }
        if (exactOnly)
        {
            return null;
        }
        // Each fallback strips one flag from the original requested style, not from the previous
        // attempt: Bold|Italic with only Bold stored misses after dropping Underline and
        // Strikeout, then hits after dropping Italic.
        font = (FontMetrics)this.fonts[style & ~FontStyle.Underline];
        if (font != null)
        {
            return font;
        }
        font = (FontMetrics)this.fonts[style & ~FontStyle.Strikeout];
        if (font != null)
        {
            return font;
        }
        font = (FontMetrics)this.fonts[style & ~FontStyle.Italic];
        if (font != null)
        {
            return font;
        }
        font = (FontMetrics)this.fonts[style & ~FontStyle.Bold];
        if (font != null)
        {
            return font;
        }
        font = (FontMetrics)this.fonts[FontStyle.Regular];
        if (font != null)
        {
            return font;
        }
        // As a last resort this returns whichever entry the Hashtable enumerates first, so the
        // pick is not tied to the requested style.
        foreach (FontMetrics any in this.fonts.Values)
        {
            return any;
        }
        return null;
    }
}
