/*
 * A font that takes its name, style, alias, primary font and name table from an attached base
 * font, screens glyph requests through its own render options, and draws text on its own canvas.
 * AttachBase must run before Context is read. Glyph lookups pass the CharacterMap check first and
 * then use GlyphFont's lookup. Text output turns the segment's character into a glyph name and
 * brackets the canvas call with Begin and End.
 */
using System;
using LanvoDex.General.Paper.Font.Common;
using LanvoDex.Graphics;
internal partial class ChildFont : GlyphFont, ITextRenderer, IEncodedTextRenderer, IGlyphProvider, IFontInfo
{
    public override string Name
    {
        get { return baseFont.Name; }
    }
    public override string StyleName
    {
        get { return baseFont.StyleName; }
    }
    /// <summary>
    /// 获取 字体样型.
    /// </summary>
    public override FontStyle Style
    {
        get { return baseFont.Style; }
    }
    public override string Alias
    {
        get { return baseFont.Alias; }
    }
    public override FontReference PrimaryFont
    {
        get { return baseFont.PrimaryFont; }
    }
    public override LanvoDex.General.Paper.Font.Common.INameTable NameTable
    {
        get { return baseFont.NameTable; }
    }
    public new RenderOptions CharacterMap
    {
        get { return options; }
    }
    internal TextCanvas Canvas
    {
        get { return this.canvas; }
    }
    public new virtual IFont Context
    {
        get { return ResolveBaseFont(); }
    }
    public override GlyphOutline GetGlyph( CharacterReference character )
    {
        // Characters the render options exclude give null without touching the font data.
        if( !CharacterMap.Includes( character ) )
            return null;
        return base.GetGlyph( character );
    }
    private IFont ResolveBaseFont()
    {
        // The check is repeated under sourceLock; if AttachBase has not run by then, the call
        // throws.
        if( !baseAttached )
            lock( sourceLock )
                if( !baseAttached )
                    throw new NotImplementedException();
        return baseFont;
    }
    protected void AttachBase( GlyphFont font )
    {
        baseFont = font;
        baseAttached = true;
    }

    public void Flush( object target )
    {
        try
        {
            // End sits in finally, so the canvas is closed even when Begin or Flush throws.
            canvas.Begin();
            canvas.Flush();
        }
        finally
        {
            canvas.End();
        }
    }
    public void ShowText( object target,TextSegment segment )
    {
        try
        {
            canvas.Begin();
            // A null glyph name from GetGlyphName is passed on to the canvas as is.
            canvas.ShowText( GetGlyphName( segment.Character ) );
        }
        finally
        {
            canvas.End();
        }
    }
    public void ShowEncodedText( object target,TextSegment segment )
    {
        try
        {
            canvas.Begin();
            canvas.ShowEncodedText( GetGlyphName( segment.Character ) );
        }
        finally
        {
            canvas.End();
        }
    }
    void IEncodedTextRenderer.ShowEncodedText( object target,TextSegment segment )
    {
        this.ShowEncodedText( target, segment );
    }
    internal string GetGlyphName( CharacterReference character )
    {
        // An indexed character is turned into a name through the name table, with its index cast
        // to char (only the low 16 bits survive). Any other named character gives its own name,
        // and any other kind gives the Missing name.
        IndexedCharacter index = character as IndexedCharacter;
        if( index != null )
        {
            NamedCharacter result = NameTable.GetCharacter( (char)index.GetIndex() ) as NamedCharacter;
            if( result != null )
                return result.GetName();
            return null;
        }
        NamedCharacter named = character as NamedCharacter;
        if( named != null )
            return named.GetName();
        return NamedCharacter.Missing.GetName();
    }
}
