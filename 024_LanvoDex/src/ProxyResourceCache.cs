internal partial class ProxyResourceCache : ResourceCache, abh, sprᱠ, qe, abi {

    /// <summary>
    /// Name, Style, FontStyle, FamilyName, Regular and Parser all read from wrappedCache, so
    /// SetWrapped has to run before any of them is used.
    /// </summary>
    public override string Name {
        get {
            return this.wrappedCache.Name;
        }
    } 

    public override string Style {
        get {
            return this.wrappedCache.Style;
        }
    } 
    
    public override LanvoDex.General.Paper.Font.Common.FontStyle FontStyle { 
        get {
            return this.wrappedCache.FontStyle; 
        } 
    }
    
    public override string FamilyName { 
        get { 
            return this.wrappedCache.FamilyName; 
        } 
    }

    public override sprᠽ Regular {
        get {
            return this.wrappedCache.Regular;
        }
    }
    public override pu Parser {
        get {
            return this.wrappedCache.Parser;
        }
    }

    public sprⅸ Tag { 
        get { 
            return tag; 
        } 
    }
    
    sprⅸ abh.ᜀ() { 
        return this.Tag; 
    }
    
    internal qf Inner { 
        get { 
            return inner; 
        } 
    }

    /// <summary>
    /// Each read calls LoadWrapped again instead of returning a field.
    /// </summary>
    public virtual IFontProgram Wrapped { 
        get { 
            return this.LoadWrapped();
        } 
    }

    IFontProgram abh.ᜁ() { 
        return this.Wrapped;
    }

    /// <summary>
    /// Keys that the tag's ᜂ check rejects return null without reaching the base lookup.
    /// </summary>
    public override TextMetrics Resolve(ResourceKey A_0) {
        if (!this.Tag.ᜂ(A_0)) {
            return null;
        }

        return base.Resolve(A_0);
    }

    protected void SetWrapped(ResourceCache A_0) { 
        this.wrappedCache = A_0;
        isWrapped = true;
    }

    /// <summary>
    /// The finally block makes inner.ᜂ() run after inner.ᜁ() even when the middle call throws;
    /// Write and Append use the same bracket.
    /// </summary>
    public void Flush(object A_0) {
        try {
            this.inner.ᜁ();
            this.inner.ᜃ();
        } finally {
            this.inner.ᜂ();
        }
    }

    public void Write(object A_0, bgo A_1) {
        try {
            this.inner.ᜁ();
            this.inner.ᜁ(ResolveName(A_1.ᜀ));
        } finally {
            this.inner.ᜂ();
        }
    }
    
    /// <summary>
    /// Differs from Write only in passing the resolved name, which may be null, to inner.ᜂ instead
    /// of inner.ᜁ.
    /// </summary>
    public void Append(object A_0, bgo A_1) {
        try {
            this.inner.ᜁ();
            this.inner.ᜂ(ResolveName(A_1.ᜀ));
        } finally {
            this.inner.ᜂ();
        }
    }

    /// <summary>
    /// This interface member routes to Append, not Write.
    /// </summary>
    void sprᱠ.ᜀ(object A_0, bgo A_1) {
        this.Append(A_0, A_1);
    }

    /// <summary>
    /// Index keys go through Parser.ᜁ on the index cast to char and give the mapped key's name, or
    /// null if the result is not a GlyphKey. Name keys give their own name. Any other key falls
    /// back to GlyphKey.lqb's name.
    /// </summary>
    internal string ResolveName(ResourceKey A_0) {
        bbd index;
        GlyphKey key;        
        if ((index = A_0 as bbd) != null) {
            GlyphKey mapped;    
            if ((mapped = this.Parser.ᜁ((char)index.ᜂ()) as GlyphKey) != null) {
                return mapped.ᜂ();
            }

            return null;
        }

        if  ((key = A_0 as GlyphKey) != null) {
            return key.ᜂ();
        }

        return GlyphKey.lqb.ᜂ();
    }

    private ResourceCache wrappedCache;

    private sprⅸ tag;

    private qf inner;

    private bool isWrapped;
}
