/*
 * Builds a pair of ushort tables for a PdfFont2: Primary maps each position, up to the font's char
 * map length, to a value, and Secondary is its inverse. Primary comes either from one of three
 * built-in tables chosen by a small xqd value of the current run, or from a table read through the
 * SubStreamReader at that position. Secondary is then sized from Primary's largest value and
 * filled by reversing Primary.
 */
using Spire.License;
using System.Windows;

internal class TableWriter2
{
    private SubStreamReader reader;
    private PdfFont2 font;

    public TableWriter2(PdfFont2 pdfFont, SubStreamReader streamReader)
    {
        reader = streamReader;
        font = pdfFont;
    }

    public void BuildTables(WordTablePair tables)
    {
        int count = font.GetCharMap().xpg().Length();
        tables.Primary = new ushort[count];
        // xqd values 0 to 2 select a built-in table instead of a stream position; larger values
        // are seeked to.
        if (font.GetCurrentRun().ainv().xqd <= 2L)
        {
            int predefined = (int)font.GetCurrentRun().ainv().xqd;
            switch (predefined)
            {
                case 0:
                    for (int index = 0; index < count; index++)
                    {
                        tables.Primary[index] = ServiceLocator.GetInstance().GetImages().kiu((byte)index);
                    }
                    break;
                case 1:
                    for (int index = 0; index < count; index++)
                    {
                        tables.Primary[index] = ServiceLocator.GetInstance().GetLayout().kiu((byte)index);
                    }
                    break;
                case 2:
                    for (int index = 0; index < count; index++)
                    {
                        tables.Primary[index] = ServiceLocator.GetInstance().GetFonts().kiu((byte)index);
                    }
                    break;
            }
        }
        else
        {
            reader.Seek(font.GetCurrentRun().ainv().xqd);
            byte format = reader.ReadByte();
            switch (format)
            {
                case 0:
                    // The stream formats start filling at position 1, so Primary[0] keeps its
                    // default 0.
                    for (int index = 1; index < count; index++)
                    {
                        tables.Primary[index] = reader.ReadUInt16BigEndian();
                    }
                    break;
                case 1:
                case 2:
                    {
                        // Formats 1 and 2 differ only in the width of the run length, one byte
                        // against two. Each run covers remaining + 1 positions with consecutive
                        // values: first = 5 and remaining = 2 fill 5, 6 and 7, and a run is cut
                        // short once count is reached.
                        int position = 1;
                        while (position < count)
                        {
                            ushort first = reader.ReadUInt16LittleEndian();
                            int remaining;
                            if (format == 1)
                            {
                                remaining = reader.ReadByte();
                            }
                            else
                            {
                                remaining = reader.ReadUInt16LittleEndian();
                            }
                            for (int step = 0; position < count && step <= remaining; step++)
                            {
                                tables.Primary[position] = first;
                                position++;
                                first++;
                            }
                        }
                        break;
                    }
            }
        }

        ushort highest = 0;
        for (int index = 0; index < count; index++)
        {
            if (tables.Primary[index] > highest)
            {
                highest = tables.Primary[index];
            }
        }
        // The length is the largest value plus one, so every Primary value is a valid index; a
        // largest value of 7 gives 8 slots.
        highest++;
        tables.Secondary = new ushort[highest];
        for (int index = 0; index < highest; index++)
        {
            tables.Secondary[index] = 0;
        }
        // Where several positions share a value, the last one wins; values absent from Primary map
        // to 0.
        for (int index = 0; index < count; index++)
        {
            tables.Secondary[tables.Primary[index]] = (ushort)index;
        }
    }
}
