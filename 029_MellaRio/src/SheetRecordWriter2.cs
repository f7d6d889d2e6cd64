// Chart-sheet record writer of the .xls save path (SpreadsheetWriter2, ResourceTreeWriter), written from its callers.
using System;
using System.Drawing;
using System.Text;

/// <summary>
/// Writes the records of a chart sheet to the record stream through its per-sheet writer SpreadsheetRecordWriter.
/// </summary>
internal class SheetRecordWriter2
{
    private WorkbookContext m_workbook;
    private int m_sheetIndex;
    private ShapeCollection2 m_shapes;
    private BinaryStreamWriter m_writer;

    internal SheetRecordWriter2(WorkbookContext workbook, int sheetIndex, ShapeCollection2 shapes, BinaryStreamWriter writer)
    {
        m_workbook = workbook;
        m_sheetIndex = sheetIndex;
        m_shapes = shapes;
        m_writer = writer;
    }

    internal void WriteWorksheet(SheetContext sheet)
    {
        SpreadsheetRecordWriter sheetWriter = new SpreadsheetRecordWriter(m_workbook, m_sheetIndex, sheet, this, m_writer);
        sheetWriter.WriteDocument();
    }

    // Font bytes hashed for the chart part's CRC (same layout as BuildFontRecord of the other rendering, SheetRecordWriter.27.cs).
    internal static byte[] EncodeFontRecord(FontInfo2 font, int extra, int kind, int start, int count, int options)
    {
        int nSize = font.FontName().Length;
        int recData = 32 + nSize * 2;
        byte[] buffer = new byte[recData];
        Array.Copy(Encoding.Unicode.GetBytes(font.FontName()), 0, buffer, 0, nSize * 2);
        int nOffset = nSize;
        Array.Copy(BitConverter.GetBytes(font.HeightTwips), 0, buffer, nOffset, 4);
        nOffset += 4;
        if (font.IsBold())
        {
            buffer[nOffset] |= 1;
        }
        if (font.IsItalic())
        {
            buffer[nOffset] |= 2;
        }
        if (font.UnderlineKind() != MellaRio.FontUnderlineType.None)
        {
            buffer[nOffset] |= 4;
        }
        if (font.IsStrikeout())
        {
            buffer[nOffset] |= 128;
        }
        buffer[nOffset + 1] = 1;
        if (font.Size() * 96d / 72d < 6d)
        {
            buffer[nOffset + 1] |= 2;
        }
        nOffset += 2;
        Array.Copy(BitConverter.GetBytes(font.Weight), 0, buffer, nOffset, 2);
        nOffset += 2;
        buffer[nOffset] = font.ScriptDirection;
        nOffset += 2;
        switch (font.UnderlineKind())
        {
            case MellaRio.FontUnderlineType.Single:
                buffer[nOffset] = 1;
                break;
            case MellaRio.FontUnderlineType.Double:
                buffer[nOffset] = 2;
                break;
            case MellaRio.FontUnderlineType.SingleAccounting:
                buffer[nOffset] = 33;
                break;
            case MellaRio.FontUnderlineType.DoubleAccounting:
                buffer[nOffset] = 34;
                break;
        }
        nOffset++;
        buffer[nOffset++] = font.FontFamily;
        buffer[nOffset++] = font.CharSet;
        nOffset++;
        Color color = font.Color();
        buffer[nOffset++] = color.R;
        buffer[nOffset++] = color.G;
        buffer[nOffset++] = color.B;
        nOffset++;
        Array.Copy(BitConverter.GetBytes(extra), 0, buffer, nOffset, 4);
        nOffset += 4;
        buffer[nOffset++] = (byte)kind;
        Array.Copy(BitConverter.GetBytes(start), 0, buffer, nOffset, 4);
        nOffset += 4;
        Array.Copy(BitConverter.GetBytes(count), 0, buffer, nOffset, 4);
        nOffset += 4;
        buffer[nOffset++] = (byte)options;
        return buffer;
    }
}
