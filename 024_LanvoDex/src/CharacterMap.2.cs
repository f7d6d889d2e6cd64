/// <summary>
/// Maps a character code to a glyph index through one contiguous table: ReadData loads the starting
/// code, count and substitute glyphs, and GetGlyphIndex looks codes up in that range.
/// </summary>
internal class CharacterMap : CharacterMapBase
{
    #region fields

    ushort firstGlyph;
    ushort glyphCount;
    ushort[] substGlyphs;

    #endregion

    #region constructor

    public CharacterMap()
        : base(3, 1)
    {
    }

    public CharacterMap(ushort t_HeadCode, ushort t_Version)
        : base(t_HeadCode, t_Version)
    {
    }
    #endregion

    #region implements


    internal override void ReadData(FontDataReader dr)
    {
        // Two leading 16-bit values are read only to advance the reader to the range start.
        dr.ReadUInt16();
        dr.ReadUInt16();
        firstGlyph = dr.ReadUInt16();
        glyphCount = dr.ReadUInt16();

        substGlyphs = new ushort[glyphCount];
        for (int n = 0; n < glyphCount; n++)
            substGlyphs[n] = dr.ReadUInt16();

        base.Read(dr);
    }

    public override int GetGlyphIndex(char oldInde)
    {
        if (oldInde < firstGlyph)
            return 0;
        if (oldInde >= firstGlyph + glyphCount)
            return 0;
        // Codes outside the range give glyph 0; with firstGlyph 32 and glyphCount 3, code 33 reads
        // substGlyphs[1] and code 35 returns 0.
        return substGlyphs[oldInde - firstGlyph];
    }

    #endregion
}
