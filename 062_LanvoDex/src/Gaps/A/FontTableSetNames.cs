// 024 TextOperandParser.3's and 062 ObjectFactory2's scrambled names on 015's sfnt table set (ActionCollection2) and table (FontTable).
internal static class FontTableSetNames
{
    // ᜁ(): the 'head' table (Next); 015 GlyfTable reads the units per em as Source.Next.UnitsPerEm() where 015 GlyphTable.cs
    // reads ᜣ().ᜁ().ᜌ(); 062 PdfFontHelper names it SourceTable (the table whose source node a derived face takes).
    internal static FontHeaderTable2 ᜁ(this ActionCollection2 tables)
    {
        return tables.Next;
    }

    // ᜂ(): the 'name' table (Previous), next in the set's declaration order after head; 024 TextOperandParser.SerializeFont names the
    // rebuilt face with ᜂ().ᜀ(name) before subsetting it (062 PdfFontHelper: SetFontName).
    internal static NameTable3 ᜂ(this ActionCollection2 tables)
    {
        return tables.Previous;
    }

    internal static void ᜀ(this NameTable3 names, string name)
    {
        names.SetFontName(name);
    }

    // ᜤ(): the table's source node (Font; 062 FontTable3.Source, a ChainLink); 024's face copy (spr_.6.cs) reads its glyph source as
    // ᜎ().ᜊ().ᜤ().ᜂ() where 015 OpenTypeFace.ReadTable() reads Tables().Sibling.Font.Next.
    internal static LinkedNode ᜤ(this FontTable table)
    {
        return table.Font;
    }
}
