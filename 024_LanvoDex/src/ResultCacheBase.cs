/*
 * Caches, per code, the index that a subclass's Resolve returns for the glyph the font gives for
 * that code, so each code is resolved only once. Subclasses supply Resolve and the output steps.
 * Context and Cache expose the font and the code map to them.
 */
using System.Collections;
using System.IO;

internal abstract class ResultCacheBase
{
    private readonly TrueTypeFont3 font;
    [System.Runtime.CompilerServices.SpecialName]
    public abstract bool IsReady
    ();
    public abstract void Write
            (Stream output);
    public abstract Hashtable Load();
    protected abstract int Resolve
                (int glyphIndex);
    private readonly ActionVisitor cache = new ActionVisitor();

    protected ResultCacheBase(TrueTypeFont3 font)
    {
        this.font = font;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public TrueTypeFont3 Context()
    {
        return font;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public ActionVisitor Cache()
    {
        return cache;
    }

    protected void Initialize()
    {
        // Seeds the cache with the code from ahrr. Resolve is virtual, so a subclass should call
        // this only once its own state is usable.
        Lookup(Context().wxl().wvq().
                        ahrr());
    }

    public int Lookup(int code)
    {
        if (!cache.alun(code))
        {
            GlyphInfo glyph = Context().wxl().wvq(code);
            // Resolve receives the glyph's ahrs value rather than the code, and the result is
            // stored with aluk under the code.
            int index = Resolve(glyph.
                        ahrs());
            cache.aluk(code, index);
            return index;
        }
        else
        {
            return (int)cache.aluj(code);
        }
    }
}
