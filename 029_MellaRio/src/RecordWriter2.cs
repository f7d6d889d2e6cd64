using System;
using System.Text;

internal partial class RecordWriter2 : RecordBase2
{
    internal RecordWriter2()
    {
        iws = 19;
    }

    /// <summary>
    /// Buffer holds the leading flag byte, the 4-byte length and two bytes per character; the flag
    /// stays 0, so no runs follow.
    /// </summary>
    internal void WriteText(string text)
    {
        iwr = new byte[5 + text.Length * 2];
        int position = 1;
        BinaryCodec.WriteString(iwr, ref position, text);
    }

#if MELLARIO_UNSETTLED_DOCUMENT2 // the rich-text source type is held nowhere; nothing calls WritePacket
    /// <summary>
    /// Writes the packet that BinaryCodec.WriteLinks reads: flag 1, the string, an Int32 run count,
    /// then (start, font index) UInt16 pairs.
    /// </summary>
    internal void WritePacket(Document2 document, EvaluationContext context)
    {
        byte[] runs = document.aokd();
        int runLength = runs.Length;
        // Each source run takes 4 bytes, matching the 4 bytes written per run below, so runLength
        // covers the run table exactly.
        iwr = new byte[5 + document.wjh.Length * 2 + 4 + runLength];
        iwr[0] = 1;
        int position = 1;
        BinaryCodec.WriteString(iwr, ref position, document.wjh);
        System.Array.Copy(System.BitConverter.GetBytes(runs.Length / 4), 0, iwr, position, 4);
        position += 4;
        for (int i = 0; i < runs.Length; i += 4)
        {
            int start = ValueConverter4.adru(runs, i);
            int fontId = ValueConverter4.adru(runs, i + 2);
            // Converts the font id to its position in the workbook font list; an unmatched id
            // becomes -1, stored as 0xFFFF in the two-byte field.
            int fontIndex = FindFontIndex(fontId, context.ahgx());
            System.Array.Copy(System.BitConverter.GetBytes(start), 0, iwr, position, 2);
            position += 2;
            System.Array.Copy(System.BitConverter.GetBytes(fontIndex), 0, iwr, position, 2);
            position += 2;
        }
    }
#endif

    /// <summary>
    /// Linear search; returns the first list position whose font index equals fontId, or -1.
    /// </summary>
    private int FindFontIndex(int fontId, Workbook2 workbook)
    {
        for (int i = 0; i < workbook.fge().Count; i++)
        {
            ExcelFont font = (ExcelFont)workbook.fge()[i];
            if (fontId == font.Index())
            {
                return i;
            }
        }

        return -1;
    }
}
