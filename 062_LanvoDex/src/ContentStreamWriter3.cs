/*
 * Loads the font-dict selection table of a CFF-style font into a CMapTable: it seeks to the offset
 * taken from the parsed top dictionary, reads the format byte, and copies a format-dependent
 * number of raw bytes into the table's data.
 */
using System.Security.Cryptography.X509Certificates;
using LanvoDex;
using LanvoDex.Annotations;
using LanvoDex.Barcode;
using LanvoDex.Exporting.XPS.Schema;
using LanvoDex.Fields;
using LanvoDex.General;
using LanvoDex.Collections;
using LanvoDex.Security;
using LanvoDex.Tables;
using LanvoDex.Texts;
using LanvoDex.Widget;
using Spire.PdfViewer.Asp;
using LanvoDex.Graphics;

internal partial class ContentStreamWriter3
{
    private SubStreamReader reader;

    public ContentStreamWriter3(FontBase2 font, SubStreamReader reader)
    {
        this.reader = reader;
        this.font = font;
    }

    public void WriteContent(CMapTable table)
    {
        this.reader.Seek(font.GetHeadTable().Header2().FontDictSelectOffset);
        table.Format(this.reader.ReadByte());
        int size = 0;
        byte format = table.Format;
        // Format 0 stores one byte per glyph, so the size is the glyph count. Format 3 has already
        // consumed its 16-bit range count here, which leaves three bytes per range plus a two-byte
        // sentinel; for example, 4 ranges give 14 bytes. Any other format yields an empty array.
        switch (format)
        {
            case 0:
                size = (int)font.GetFontInfo().GlyphCount();
                break;
            case 3:
                int rangeCount = this.reader.ReadUInt16Strict();
                size = rangeCount * 3 + 2;
                break;
            default:
                break;
        }
        table.Data(new byte[size]);
        for (int i = 0; i < table.Data.Length; i++)
        {
            table.Data[i] = this.reader.ReadByte();
        }
    }
}
