/*
 * Wraps an inner TrueTypeFont and forwards the name, style, family and glyph-map queries to it, so
 * the inner font must be non-null before those members run. Glyph lookups pass through the options
 * filter first. The writer methods turn a glyph code into a name and emit it into the shared
 * GlyphContent buffer. Each write or flush is bracketed by Begin and End on that buffer.
 */
using System;

using LanvoDex.General.Paper.Font.Common;

internal partial class FontWrapper : TrueTypeFont, IFontHost, IGlyphWriter, IPdfFont, IFontDescriptor
{
    [System.Runtime.CompilerServices.SpecialName]
    public override string FontName()
    {
        return this.inner.FontName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string StyleName()
    {
        return this.inner.StyleName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override FontStyle Style()
    {
        return this.inner.Style();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override string FamilyName()
    {
        return this.inner.FamilyName();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override NameRecord FamilyHandle()
    {
        return this.inner.FamilyHandle();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public override IGlyphMap GlyphMap()
    {
        return this.inner.GlyphMap();
    }

    [System.Runtime.CompilerServices.SpecialName]
    public IFontOptions Options()
    {
        return this.options;
    }

    /// <summary>
    /// Routes interface callers through the public Options, so both paths return the same options
    /// object.
    /// </summary>
    IFontOptions IFontHost.Options()
    {
        return this.Options();
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal GlyphContent Content()
    {
        return this.content;
    }

    [System.Runtime.CompilerServices.SpecialName]
    public virtual IFontProgram FontSource()
    {
        return this.EnsureInner();
    }

    /// <summary>
    /// Goes through the virtual FontSource rather than EnsureInner directly, so a subclass override
    /// also reaches interface callers.
    /// </summary>
    IFontProgram IFontHost.FontSource()
    {
        return this.FontSource();
    }

    /// <summary>
    /// A code excluded by Options yields null instead of a glyph. An included code goes to the base
    /// lookup, which dispatches on whether it is an index or a name code.
    /// </summary>
    public override Glyph ResolveGlyph(CodeOperand code)
    {
        if (this.Options().Includes(code))
        {
            return base.ResolveGlyph(code);
        }
        return null;
    }

    /// <summary>
    /// Sets the font that every forwarding member reads and raises the loaded flag together with
    /// it.
    /// </summary>
    protected void SetInner(TrueTypeFont font)
    {
        this.inner = font;
        this.innerLoaded = true;
    }

    public void Flush(object sender)
    {
        // End sits in finally, so the buffer is closed even when Flush throws.
        try
        {
            this.content.Begin();
            this.content.Flush();
        }
        finally
        {
            this.content.End();
        }
    }

    public void WriteText(object sender, GlyphEventArgs args)
    {
        try
        {
            this.content.Begin();
            // GlyphName can return null for an index code with no name mapping, and that null is
            // passed to ShowText unchanged.
            this.content.ShowText(this.GlyphName(args.Code));
        }
        finally
        {
            this.content.End();
        }
    }

    public void WriteGlyph(object sender, GlyphEventArgs args)
    {
        try
        {
            this.content.Begin();
            this.content.ShowGlyph(this.GlyphName(args.Code));
        }
        finally
        {
            this.content.End();
        }
    }

    /// <summary>
    /// Forwards to the public method, so interface calls get the same Begin/End bracket.
    /// </summary>
    void IGlyphWriter.WriteGlyph(object sender, GlyphEventArgs args)
    {
        this.WriteGlyph(sender, args);
    }

    /// <summary>
    /// Resolves an index code through the glyph map, a name code directly, and any other code to
    /// NameCode.Undefined's name. The index is cast to char, so an index above 65535 wraps; for
    /// example 70000 becomes 4464.
    /// </summary>
    internal string GlyphName(CodeOperand code)
    {
        GlyphIndexCode indexCode;
        NameCode nameCode;
        if (GlyphIndexCode.NotEqual(indexCode = code as GlyphIndexCode, null))
        {
            NameCode mapped = this.GlyphMap().CodeFor((char)indexCode.Index()) as NameCode;
            if (CodeOperand.NotEqual(mapped, null))
            {
                return mapped.Name();
            }
            // The code mapped for this index is not a NameCode, so there is no name to show.
            return null;
        }
        if (CodeOperand.NotEqual(nameCode = code as NameCode, null))
        {
            return nameCode.Name();
        }
        return NameCode.Undefined.Name();
    }
}
