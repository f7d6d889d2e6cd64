/*
 * Wraps another FontProgram: names, style and glyph-name queries are forwarded to the inner font
 * set by Initialize. A GlyphFilter decides which entries GetGlyphRun will build. Change
 * notifications resolve the affected entry to a glyph name and pass it to syncLock between ᜁ() and
 * ᜂ(), and the finally block makes ᜂ() run even if an earlier step throws.
 */
using LanvoDex.General.Paper.Font.Common;

internal partial class FontWrapper : FontProgram, sprᴍ, IChangeListener, IFontLifecycle, spr᷌
{
    private FontProgram inner;
    private object initLock;
    private bool initialized;
    private GlyphFilter filter;
    private sprἝ syncLock;

    [System.Runtime.CompilerServices.SpecialName]
    public override string FontName() =>
        this.inner.FontName();

    [System.Runtime.CompilerServices.SpecialName]
    public override string StyleName() =>
        this.inner.StyleName();

    [System.Runtime.CompilerServices.SpecialName]
    public override FontStyle Style() =>
        this.inner.Style();

    [System.Runtime.CompilerServices.SpecialName]
    public override string FamilyName() =>
        this.inner.FamilyName();

    /// <summary>
    /// Only PrimaryName is forwarded. SecondaryName stays in the base class, which builds it lazily
    /// from this wrapper's FamilyName and so from the inner family name.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public override FontNameString PrimaryName() =>
        this.inner.PrimaryName();

    [System.Runtime.CompilerServices.SpecialName]
    public override IGlyphNames GlyphNames() =>
        this.inner.GlyphNames();

    /// <summary>
    /// This hides the base Tables() rather than overriding it, so code inside FontProgram still
    /// gets its sprᰶ tables.
    /// </summary>
    [System.Runtime.CompilerServices.SpecialName]
    public GlyphFilter Tables() =>
        this.filter;

    [System.Runtime.CompilerServices.SpecialName]
    internal sprἝ SyncLock() =>
        this.syncLock;

    [System.Runtime.CompilerServices.SpecialName]
    public virtual IFontFace GlyphMap() =>
        this.ResolveInner();

    public override GlyphRun GetGlyphRun(GlyphEntry A_0)
    {
        // Entries rejected by the filter yield null. Accepted ones go through the base lookup,
        // which uses this wrapper's own tables but, through the GlyphNames override, the inner
        // font's name map.
        return this.Tables().ᜂ(A_0) ? base.GetGlyphRun(A_0) : null;
    }

    /// <summary>
    /// Must run before any forwarding member is used, since each one dereferences inner.
    /// </summary>
    protected void Initialize(FontProgram A_0)
    {
        this.inner = A_0;
        this.initialized = true;
    }

    public void Invalidate(object A_0)
    {
        try
        {
            this.syncLock.ᜁ();
            this.syncLock.ᜃ();
        }
        finally
        {
            this.syncLock.ᜂ();
        }
    }

    public void NotifyChanging(object A_0, ChangeEventArgs A_1)
    {
        try
        {
            this.syncLock.ᜁ();
            this.syncLock.ᜁ(this.GetGlyphName(A_1.ᜀ));
        }
        finally
        {
            this.syncLock.ᜂ();
        }
    }

    public void NotifyChanged(
      object A_0,
      ChangeEventArgs A_1)
    {
        try
        {
            this.syncLock.ᜁ();
            this.syncLock.ᜂ(this.GetGlyphName(A_1.ᜀ));
        }
        finally
        {
            this.syncLock.ᜂ();
        }
    }

    void IChangeListener.ᜀ(
      object A_0,
      ChangeEventArgs A_1)
    {
        this.NotifyChanged(A_0, A_1);
    }

    internal string GetGlyphName(GlyphEntry A_0)
    {
        // The char cast keeps only the low 16 bits of the code. A code whose mapped entry is not a
        // name entry yields null, and an entry of any other type falls back to sprᾄ.joe's name.
        sprᾼ code = A_0 as sprᾼ;
        if (code != null)
        {
            sprᾄ mapped = this.GlyphNames().ᜁ((char) code.ᜂ()) as sprᾄ;
            if (mapped != null)
                return mapped.ᜂ();
            return null;
        }
        sprᾄ name = A_0 as sprᾄ;
        if (name != null)
            return name.ᜂ();
        return sprᾄ.joe.ᜂ();
    }
}
