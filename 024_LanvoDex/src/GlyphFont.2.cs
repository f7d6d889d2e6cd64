/*
 * Holds one font's glyph data and resolves characters, given by index or by glyph name, into
 * outlines built from its outline table. A named character is turned into a glyph index through
 * the name table and then loaded the same way as an indexed one. When sub-font data is present,
 * the font selector in the character map picks which data supplies the metrics for a glyph.
 * MeasureWidth uses these lookups to add up advance widths. Primary and secondary font references
 * are created lazily, each under its own lock, and StyleName keeps Style in step.
 */
using System;
using System.Collections;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Font.Common;
using LanvoDex.Graphics;
internal partial class GlyphFont : FontBase, IFont
{
    /// <summary>
    /// Initializes a new instance of the <see cref="GlyphFont" /> class.
    /// </summary>
    /// <param name="document">The document.</param>
    internal GlyphFont(DocumentContext document)
    {
        // Style stays at its default until StyleName is set; only then does ParseStyle fill it.
        style = default(FontStyle);
        owner = document;
        context = new FontCache(this);
        subFonts = new ArrayList();
        charMap = new CharMapTable();
        this.metrics = new FontMetrics(this);
        nameTable = new NameLookupTable(this);
        pageLock = new object();
        glyphLock = new object();
    }

    internal CharMapTable CharacterMap
    {
        get { return charMap; }
    }
    internal FontData[] Glyphs
    {
        get { return glyphs; }
        set { glyphs = value; }
    }
    public FontData FontFile
    {
        get { return fontData; }
        set { fontData = value; }
    }
    internal ArrayList SubFonts
    {
        get { return subFonts; }
    }
    public IOutlineProvider Provider
    {
        get { return OutlineProviders.GetDefault(); }
    }
    IOutlineProvider IFont.Provider
    {
        get { return this.Provider; }
    }
    public virtual string Name
    {
        get { return fontName; }
        set { fontName = value; }
    }
    string IFont.Name
    {
        get { return this.Name; }
    }
    public virtual string Alias
    {
        get { return alias; }
        set { alias = value; }
    }
    string IFont.Alias
    {
        get { return this.Alias; }
    }
    public virtual FontReference PrimaryFont
    {
        get
        {
            // Double-checked creation under pageLock means concurrent first reads share one
            // reference. A null Alias becomes an empty name.
            if( primary == null )
                lock( pageLock )
                    if( primary == null )
                        primary = new FontReference( Alias??string.Empty );
            return primary;
        }
        set { primary = value; }
    }
    public virtual FontReference SecondaryFont
    {
        get
        {
            // This is the same lazy pattern as PrimaryFont, but it locks on glyphLock, so the two
            // references are created independently.
            if( secondary == null )
                lock( glyphLock )
                    if( secondary == null )
                        secondary = new FontReference( Alias??string.Empty );
            return secondary;
        }
        set { secondary = value; }
    }
    FontReference IFont.SecondaryFont
    {
        get { return this.SecondaryFont; }
    }

    public virtual string StyleName
    {
        get { return styleName; }
        set
        {
            styleName = value;
            // Each assignment re-derives Style, so the two properties never disagree.
            style = ParseStyle(styleName);
        }
    }
    /// <summary>
    /// 获取 字体样型.
    /// </summary>
    public virtual FontStyle Style
    {
        get { return style; }
    }
    FontStyle IFont.Style
    {
        get { return this.Style; }
    }
    IFontMetrics IFont.Metrics
    {
        get { return this.metrics; }
    }
    public virtual FontResources Context
    {
        get { return context; }
    }
    FontResources IFont.Context
    {
        get { return this.Context; }
    }
    public virtual INameTable NameTable
    {
        get { return nameTable; }
    }
    INameTable IFont.NameTable
    {
        get { return this.NameTable; }
    }
    public virtual GlyphOutline GetGlyph( CharacterReference character )
    {
        // Only indexed and named characters are handled; any other kind throws FontLoadException.
        IndexedCharacter indexed = character as IndexedCharacter;
        if( indexed != null )
            return LoadGlyph( indexed.GetIndex() );
        NamedCharacter named = character as NamedCharacter;
        if( named != null )
            return GetGlyphByName( named.GetName() );
        throw new FontLoadException( PdfNamedAction.DecodeString( "", 6 ) );
    }
    GlyphOutline IFont.GetGlyph( CharacterReference character )
    {
        return this.GetGlyph( character );
    }

    private CharacterReference MapToGlyphIndex(CharacterReference character)
    {
        // Non-indexed characters, a missing map, or an index past the table's end give back the
        // input unchanged. An entry of 0 means no mapping. For example, with indices [0, 7, 0],
        // index 1 becomes IndexedCharacter(7), while index 2 and index 5 stay as they are.
        IndexedCharacter indexed = character as IndexedCharacter;
        if( indexed == null )
            return character;
        if( CharacterMap == null || CharacterMap.GetIndexMap() == null || CharacterMap.GetIndexMap().GetIndices() == null || CharacterMap.GetIndexMap().GetIndices().Length <= indexed.GetIndex() )
            return character;
        int result = CharacterMap.GetIndexMap().GetIndices()[ indexed.GetIndex() ];
        if( result != 0 )
            return new IndexedCharacter( result );
        return character;
    }
    public GlyphOutline GetGlyphByName( string name)
    {
        int number = GetGlyphIndex( name );
        // GetGlyphIndex uses -1 to mean unknown name, and that maps to a null outline.
        if( number != -1 )
            return LoadGlyph( number );
        return null;
    }

    /// <summary>
    /// 获取String的GID.
    /// </summary>
    /// <param name="name">String.</param>
    internal int GetGlyphIndex(string name)
    {
        // This returns -1 when the name table is not a NameLookupTable or when the name has no
        // code. Otherwise the code, cast to char, is looked up again in NameTable, and that entry
        // must be an IndexedCharacter for the cast to succeed.
        NameLookupTable font = NameTable as NameLookupTable;
        if( font == null )
            return -1;
        Hashtable Table = font.GetNameCodes();
        if( !Table.ContainsKey( name ) )
            return -1;
        IndexedCharacter aInt = (IndexedCharacter)NameTable.GetCharacter( (char)(int)Table[ name ] );
        return aInt.GetIndex();
    }

    /// <param name="glyphId">GID.</param>
    public GlyphOutline LoadGlyph(int glyphId)
    {
        double FontHeight = 0;
        FontData source = FontFile;
        // With sub-font data present, a glyph the selector does not list gives null. A selector
        // index past the array's end falls back to FontFile.
        if( glyphs != null && glyphs.Length > 0 )
        {
            if( !CharacterMap.GetFontSelector().Contains( glyphId ) )
                return null;
            byte index = CharacterMap.GetFontSelector().GetFontIndex( glyphId );
            if( index < glyphs.Length )
                source = glyphs[ index ];
        }
        FontHeight = source.GetMetrics().Height;
        int offset;
        int length;
        // The glyph's offset and length locate its program inside the shared outline data.
        charMap.GetOutlineTable().GetRange( glyphId, out offset, out length );
        GlyphRun path = new GlyphRun( FontFile.GetSource().Data );
        GlyphOutline result = new GlyphOutline();
        GlyphOutlineBuilder builder = new GlyphOutlineBuilder( path, this, source, result );
        // The callback and the font height are set before Render, because Render hands the outline
        // to the builder, which fills result.
        path.SetCallback( builder );
        builder.GetState().SetFontHeight( FontHeight );
        path.Render( new GlyphPlacement( charMap.GetOutlineTable().GetData(), offset, length ) );
        return result;
    }

    CharacterReference[] IFont.GetCharacters()
    {
        // One IndexedCharacter is produced for each glyph number, from 0 up to the outline table's
        // count minus one.
        CharacterReference[] newvalue = new CharacterReference[ charMap.GetOutlineTable().GetGlyphCount() ];
        int index = 0;
        for( int i = 0;i < charMap.GetOutlineTable().GetGlyphCount();i++ )
            newvalue[ index++ ] = new IndexedCharacter( i );
        return newvalue;
    }
    public LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum GlyphIdType
    {
        get { return GlyphIDTypeEnum.Int32Index; }
    }
    LanvoDex.General.Paper.Font.Common.GlyphIDTypeEnum IFont.GlyphIdType
    {
        get { return this.GlyphIdType; }
    }
    DocumentContext IFont.Owner
    {
        get { return owner; }
    }
    /// <summary>
    /// 求和 字符的宽度.
    /// </summary>
    /// <param name="text">text 字符串.</param>
    /// <param name="fontSize">字号.</param>
    public double MeasureWidth(string text,double fontSize)
    {
        double width = 0;
        // The cast requires NameTable to be a NameLookupTable; otherwise it throws
        // InvalidCastException.
        Hashtable Hashtable = ( (NameLookupTable)NameTable ).GetNameIndices();
        for( int idex = 0;idex < text.Length;idex++ )
        {
            // Each character can have several candidate glyph names. The first one that is in the
            // table and yields an outline adds its advance; a character with no match adds 0.
            // Because GetGlyph is virtual, a subclass can filter which glyphs count.
            string[] glyphsName = StandardEncodings.GetInstance().GetGlyphNames( (int)text[ idex ] );
            for( int i = 0;i < glyphsName.Length;i++ )
            {
                if( Hashtable.ContainsKey( glyphsName[ i ] ) == true )
                {
                    int Index = (int)Hashtable[ glyphsName[ i ] ];
                    //如果 表中存在 glyphname 
                    //那么即可去 glyph 中取 width;
                    GlyphOutline glyph = GetGlyph( new IndexedCharacter( Index ) );
                    if( glyph != null )
                    {
                        width += glyph.GetAdvanceWidth();
                        break;
                    }
                }
            }
        }
        // Advances are in thousandths of the font size. For example, advances of 500 and 250 at
        // size 12 give 750 × 12 / 1000 = 9.
        return width * fontSize / 1000.0;
    }
    
    private FontStyle ParseStyle( string text )
    {
        // If the lowered text contains none of the marker substrings, the result falls back to
        // Regular. The same applies when text is null.
        FontStyle fontStyle = default(FontStyle);
        if( text != null )
        {
            string _lower = text.ToLower();
            if( _lower.IndexOf( PdfNamedAction.DecodeString( "", 5 ) )!=-1 )
            {
                fontStyle |= FontStyle.Italic;
            }
            if( _lower.IndexOf( PdfNamedAction.DecodeString( "", 5 ) ) != -1 )
            {
                fontStyle |= FontStyle.Bold;
            }
        }
        if( fontStyle == default(FontStyle) )
            fontStyle = FontStyle.Regular;
        return fontStyle;
    }
}
