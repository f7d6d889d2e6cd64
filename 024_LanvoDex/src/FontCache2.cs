/*
 * Groups the fonts of one family name by FontStyle in a Hashtable, along with an embedded flag, a
 * tag object and raw byte data. Adding a font under a style that is already present replaces the
 * earlier entry. GetFont tries the exact style first and, unless exactOnly is set, falls back
 * through styles with single flags removed, then Regular, then any stored entry. Dispose, which
 * the finalizer also calls, drops the byte data and clears every style entry.
 */
using System;
using System.Collections;
using System.Drawing;

internal class FontCache2 : IDisposable
{
    private readonly string name;
    private bool isEmbedded;
    internal object tag;
    internal byte[] data;
    private readonly Hashtable styles;

    public FontCache2(string name)
    {
        this.name = name;
        this.styles = new Hashtable();
    }

    ~FontCache2()
    {
        this.Dispose();
    }

    public void Dispose()
    {
        this.data = null;
        this.styles.Clear();
    }

    public string Name()
    {
        return this.name;
    }

    public int Count()
    {
        return this.styles.Count;
    }

    public bool IsEmbedded()
    {
        return this.isEmbedded;
    }

    public void SetEmbedded(bool value)
    {
        this.isEmbedded = value;
    }

    public void SetTag(object value)
    {
        this.tag = value;
    }

    /// <summary>
    /// The key is the font's own Style(), so a later font with the same style overwrites the
    /// earlier one.
    /// </summary>
    public void Add(FontInfo font)
    {
        this.styles[font.Style()] = font;
    }

    public void SetData(byte[] value)
    {
        this.data = value;
    }

    /// <summary>
    /// Stores the font under the given style whatever its own style is, so one font can be
    /// registered for several styles.
    /// </summary>
    public void Add(FontInfo font, FontStyle style)
    {
        this.styles[style] = font;
    }

    public FontInfo GetFont(FontStyle style, bool exactOnly)
    {
        FontInfo font = (FontInfo)this.styles[style];
        if (font != null)
        {
            return font;
        }

        if (exactOnly)
        {
            return null;
        }

        // Each fallback clears one flag from the requested style, not cumulatively. For example,
        // Bold|Italic|Underline tries Bold|Italic, then the unchanged style again because
        // Strikeout is not set, then Bold|Underline, then Italic|Underline.
        font = (FontInfo)this.styles[style & ~FontStyle.Underline];
        if (font != null)
        {
            return font;
        }

        font = (FontInfo)this.styles[style & ~FontStyle.Strikeout];
        if (font != null)
        {
            return font;
        }

        font = (FontInfo)this.styles[style & ~FontStyle.Italic];
        if (font != null)
        {
            return font;
        }

        font = (FontInfo)this.styles[style & ~FontStyle.Bold];
        if (font != null)
        {
            return font;
        }

        font = (FontInfo)this.styles[FontStyle.Regular];
        if (font != null)
        {
            return font;
        }

        // As a last resort, this returns whichever entry the Hashtable enumerates first, which
        // need not be the first one added. The method falls through to null only when no fonts are
        // stored.
        foreach (object value in this.styles.Values)
        {
            return (FontInfo)value;
        }

        return null;
    }
}
