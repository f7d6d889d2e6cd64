/*
 * Links characters to name-keyed glyph elements through two lookups: GlyphNames gives the name for
 * a code, and Glyphs, built lazily by CharEncoder.ukj, gives names for a character or a code for a
 * name. A reverse table from name to code is also built lazily, covering codes 0 to 255. FindGlyph
 * uses that table to pick the first candidate name with a nonzero code. Both lazy fields share one
 * lock object. Two members throw NotSupportedException.
 */
using System;
using System.Collections;
using System.Runtime;
using System.Resources;
using System.Security;
using LanvoDex;
internal class GlyphNameMapper : ICharGlyphMap, ITableProvider
{
    /// <summary>
    /// Reverse lookup from glyph name to its lowest code in 0 to 255; null until first requested.
    /// </summary>
    private Hashtable glyphCodes;
    private DataProvider dataProvider;
    private EncodingMap glyphNames;
    /// <summary>
    /// Single lock for both lazy initializations, so building Glyphs and the code table never
    /// overlap.
    /// </summary>
    private object syncRoot = new Object();
    private FontCharMetrics glyphs;
    public GlyphNameMapper(DataProvider provider)
    {
        this.glyphNames = new EncodingMap();
        this.dataProvider = provider;
    }
    public EncodingMap GlyphNames
    {
        get
        {
            return this.glyphNames;
        }
    }
    public FontCharMetrics Glyphs
    {
        get
        {
            // Double-checked: the unlocked test skips locking once built, and the locked test
            // stops two threads from both calling CharEncoder.ukj.
            if (this.glyphs == null)
            {
                lock (this.syncRoot)
                {
                    if (this.glyphs == null)
                    {
                        this.glyphs = CharEncoder.ukj();
                    }
                }
            }
            return this.glyphs;
        }
        set
        {
            // Replaces the cached metrics without taking the lock; the code table is not rebuilt.
            this.glyphs = value;
        }
    }
    public ComparableElement ToGlyph(char c)
    {
        // The character's numeric value is the code passed to akrg.
        String name = this.GlyphNames.akrg((int)c);
        return new CharWrapper(name);
    }
    public ComparableElement __n5feceb66ffc86f38d952786c(GlyphContext context, char c)
    {
        throw new System.NotSupportedException();
    }
    public void SetGlyphCode(UInt16 code, char c)
    {
        throw new System.NotSupportedException();
    }
    public char __n5feceb66ffc86f38d952786c(ComparableElement element)
    {
        // Elements of any other type give '\0'.
        if (element is CharWrapper)
        {
            return (char)this.Glyphs.ukg(((CharWrapper)element).uis());
        }
        return '\0';
    }
    public ComparableElement FindGlyph(char c)
    {
        String[] names = this.Glyphs.ukg((int)c);
        foreach (String name in names)
        {
            // Candidates missing from the code table are skipped.
            if (this.__n5feceb66ffc86f38d952786c().ContainsKey(name) == false)
            {
                continue;
            }
            // A name whose code is 0 also counts as absent.
            if ((int)this.__n5feceb66ffc86f38d952786c()[name] == 0)
            {
                continue;
            }
            ComparableElement glyph = new CharWrapper(name);
            return glyph;
        }
        // Returned when names is empty or no candidate passes both checks.
        return CharWrapper.uir;
    }
    public Hashtable __n5feceb66ffc86f38d952786c()
    {
        if (this.glyphCodes == null)
        {
            lock (this.syncRoot)
            {
                if (this.glyphCodes == null)
                {
                    Hashtable table = new Hashtable();
                    // Only single-byte codes are scanned, so names mapped above 255 never enter
                    // the table.
                    for (int code = 0; code < 256; code++)
                    {
                        if (this.GlyphNames.akrg(code) == null)
                        {
                            continue;
                        }
                        // On duplicate names the first, lowest code wins: if 65 and 200 share a
                        // name, the table holds 65.
                        if (table.ContainsKey(this.GlyphNames.akrg(code)))
                        {
                            continue;
                        }
                        table.Add(this.GlyphNames.akrg(code), code);
                    }
                    this.glyphCodes = table;
                }
            }
        }
        return this.glyphCodes;
    }
}
