/*
 * Gives each new glyph index the next value in first-seen order, on top of the base class's
 * per-code cache. It hands the resulting index map to TrueTypeFontReader2, either to write a
 * subset font or to collect a glyph map. IsReady always reports false.
 */
using System.Collections;
using System.IO;

internal sealed class CachingResolver
        : ResultCacheBase
{
    private readonly ActionVisitor indexMap = new ActionVisitor();

    public CachingResolver
        (TrueTypeFont3 font)
        : base(font)
    {
        // Runs one base Lookup at construction, so indexMap already holds an entry before any
        // caller uses it.
        Initialize();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override bool IsReady
    ()
    {
        return false;
    }

    public override void Write
            (Stream output)
    {
        TrueTypeFontReader2 reader = new TrueTypeFontReader2();
        reader.WriteSubsetFont(Context(), Cache(), indexMap, output);
    }

    public override Hashtable Load()
    {
        TrueTypeFontReader2 reader = new TrueTypeFontReader2();
        return reader.CollectGlyphMap(Context(), indexMap, Context().wxq());
    }

    protected override int
                Resolve(int glyphIndex)
    {
        // An unseen glyph index is given the value from aluh and stored with alul. A seen index
        // returns its stored value, so repeated calls agree.
        if (!indexMap.alun(glyphIndex))
        {
            int next = indexMap.aluh();
            indexMap.alul(glyphIndex, next);
            return next;
        }
        else
        {
            return (int)indexMap.aluj(glyphIndex);
        }
    }
}
