/*
 * Exposes and writes only the glyphs that fontProgram.ugg().ogo(index) accepts, and sends glyph
 * lookups on to iwe().ugl().asxk(). SetSource must run before any override is used, because each
 * override dereferences fontProgram, which is null until then. WriteGlyphs walks indices from zero
 * up to adex(), copies each accepted glyph's bytes from a BinaryStream into a big-endian memory
 * buffer, and lets iwg produce the final data, length and checksum.
 */
using System;

internal class GlyphDataTable : GlyfTable {
    private FontProgram fontProgram;

    /// <summary>
    /// Only table.iwe() is passed on, with zero checksum, offset and length; the table itself is
    /// not kept.
    /// </summary>
    public GlyphDataTable(GlyfTable table) : base(table.iwe(), 0u, 0u, 0u) {
    }

    internal void SetSource(FontProgram program) {
        fontProgram = program;
    }

    public override bool IsGlyphIndexValid(int glyphIndex) {
        if (fontProgram.ugg().ogo(glyphIndex)) {
            return iwe().ugl().asxk().IsGlyphIndexValid(glyphIndex);
        }
        return false;
    }

    public override DocumentModel GetGlyph2(int glyphIndex) {
        if (fontProgram.ugg().ogo(glyphIndex)) {
            return iwe().ugl().asxk().GetGlyph(glyphIndex);
        }
        return null;
    }

    internal override void WriteGlyphs(out byte[] data, out uint length, out uint checksum) {
        System.IO.MemoryStream memoryStream = null;
        length = 0u;
        BinaryStream binaryStream = new BinaryStream(iwe().ugk().aetw());
        try {
            foreach (int item in fontProgram.ugg()) {
                uint start = iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(item);
                uint end = iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(item + 1);
                length += (uint)Math.Abs(end - start);
            }
            memoryStream = new System.IO.MemoryStream();
            try {
                BigEndianWriter writer = new BigEndianWriter(memoryStream, true);
                // The 256-byte scratch buffer is reused for every glyph and only ever grows: a
                // 240-byte glyph fits, a 300-byte one replaces it with a 300-byte array, and each
                // time only the count glyphLength is passed along with it.
                byte[] buffer = new byte[256];
                for (int i = 0; i < iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adex(); i++) {
                    if (!fontProgram.ugg().ogo(i)) {
                        continue;
                    }
                    // A glyph's bytes span adey(i) to adey(i + 1), taken relative to
                    // iwd().asxk().iwh() on the next line.
                    uint glyphStart = iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(i);
                    uint glyphEnd = iwd().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(i + 1);
                    binaryStream.iwt(iwd().asxk().iwh() + glyphStart);
                    int glyphLength = (int)Math.Abs(glyphEnd - glyphStart);
                    fontProgram.__n8b940be7fb78aaa6b6567dd7().asxj().__nbdd2d3af3a5a1213497d4f1f().adey(i);
                    if (buffer.Length < glyphLength) {
                        buffer = new byte[glyphLength];
                    }
                    binaryStream.iwt(glyphLength, buffer, 0);
                    writer.lqn(buffer, glyphLength);
                }
                iwg(writer, memoryStream, out data, out length, out checksum);
            } finally {
                if (memoryStream != null) {
                    ((IDisposable)memoryStream).Dispose();
                }
            }
        } finally {
            if (binaryStream != null) {
                ((IDisposable)binaryStream).Dispose();
            }
        }
    }
}
