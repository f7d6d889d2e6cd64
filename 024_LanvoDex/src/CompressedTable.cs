using System;

partial class CompressedTable : SegmentBase
{
    public CompressedTable(int platformId, int encodingId, BitWriter mappings, int language)
        : base(platformId, encodingId, FilterMappings(mappings))
    {

        this.adlw = language;

    }

    public int Capacity()
    {

        return this.adlw;
    }

    // Copies the mappings up to the first code point outside the basic multilingual plane
    private static BitWriter FilterMappings(BitWriter source)
    {
        BitWriter result = new BitWriter();

        int index = 0;

        while (index < source.gvf())
        {
            int code;

            code = source.gvj(index);

            if (CodePointConverter.IsSupplementaryCodePoint(code))
            {
                break;
            }

            result.gvd(code, source.gvh(index));

            index++;
        }

        return result;
    }

    public static CompressedTable ReadTable(BitReader reader, TableHeader header)
    {
        BitWriter mappings = new BitWriter();

        reader.agor().Position = header.ifp();
        reader.agow();
        int length = reader.agow();
        int language = reader.agow();
        int segCountX2 = reader.agow();

        // Skip searchRange, entrySelector and rangeShift
        reader.agow();
        reader.agow();
        reader.agow();

        // Number of segments
        int segCount = segCountX2 / 2;

        // endCode holds end character codes for each segment
        int[] endCode = ReadValues(reader, segCount);

        reader.agow();             // Skip reservedPad

        // startCode holds start character codes for each segment
        int[] startCode = ReadValues(reader, segCount);

        // idDelta added to all character codes in this segment (modulo 65536)
        int[] idDelta = ReadDeltaValues(reader, segCount);

        // idRangeOffset holds the offset in bytes to the glyphIdArray, or 0
        int[] idRangeOffset = ReadValues(reader, segCount);

        // The end position of the table
        int tableEnd = (int)header.ifp() + length;

        // The number of bytes remaining in the table
        // (to prevent us reading outside the font program)
        int remaining = System.Math.Max(0, tableEnd - (int)reader.agor().Position);

        // The maximum possible length of glyphIdArray table
        int glyphCount = remaining / 2;

        if (tableEnd + 4 <= reader.agor().Length)
        {
            glyphCount += 2;
        }

        // The glyphIdArray holds all glyphs contained in this font
        int[] glyphIdArray = ReadValues(reader, glyphCount);

        int segment = 0;

        while (segment < segCount)
        {
            // loop counter for the current segment (initialised with first character code in the segment)
            int code = startCode[segment];

            while (code <= endCode[segment])
            {
                int glyphId;

                if (code == 65535)
                {
                    glyphId = 0;
                }

                // If the idRangeOffset is 0, the idDelta value is added directly to the character code in order to get the corresponding glyph index
                else if (idRangeOffset[segment] == 0)
                {
                    glyphId = code + idDelta[segment] & 65535;

                    if (glyphId == 65535)
                    {
                        glyphId = 0;
                    }
                }
                else if (idRangeOffset[segment] == 65535)
                {
                    glyphId = 0;
                }

                // If the idRangeOffset is not 0, the value is used as an offset in the glyphIdArray
                else
                {
                    int offset = idRangeOffset[segment] / 2 + (code - startCode[segment]) - segCount + segment;

                    if (offset >= 0 && offset < glyphIdArray.Length)
                    {
                        glyphId = glyphIdArray[offset];
                    }
                    else
                    {
                        glyphId = 0;
                    }

                    if (glyphId != 0)
                    {
                        glyphId = glyphId + idDelta[segment] & 65535;
                    }
                }

                mappings.gvh(code, (object)glyphId);

                code++;
            }

            segment++;
        }

        return new CompressedTable(header.ifm(), header.ifn(), mappings, language);
    }

    // Returns array of integers based on data in the file

    private static int[] ReadValues(BitReader reader, int count)
    {
        int[] values = new int[count];

        int i = 0;

        while (i < count)
        {
            values[i] = reader.agow();

            i++;
        }
        return values;
    }

    // Returns an array of idDelta values based on data in the file

    private static int[] ReadDeltaValues(BitReader reader, int count)
    {
        int[] values = new int[count];

        int index = 0;

        while (index < count)
        {
            values[index] = reader.agov();

            index++;
        }

        return values;
    }

    public override void Write(BitStreamWriter writer)
    {
        writer.agoo(4);

        // Check whether the 0xffff segment is already present

        bool needsEndSegment = !nre().gvk(65535);

        int extraSegments;

        if (needsEndSegment)
        {
            // We will have to add the 0xffff segment

            extraSegments = 1;
        }
        else
        {
            extraSegments = 0;
        }

        int segCount = nre().gvf() + extraSegments;  // Number of segments

        int segCountX2 = segCount * 2;

        int searchRange = 2 << (int)System.Math.Floor(System.Math.Log(segCount) / System.Math.Log(2));

        int entrySelector = (int)(System.Math.Log(searchRange / 2.0) / System.Math.Log(2.0));

        int rangeShift = 2 * segCount - searchRange;

        // Memory allocation
        int[] endCode = new int[segCount];      // Final character code
        int[] startCode = new int[segCount];      // Starting character code
        int[] idDelta = new int[segCount];       // Character idDelta value
        int[] idRangeOffset = new int[segCount];      // idRangeOffset values
        int[] glyphIdArray = new int[0];     // glyphIdArray

        // Resolve character scope for this font
        int index = 0;


        while ((index < nre().gvf()))
        {
            int code;
            int glyphId;

            code = nre().gvj(index);

            glyphId = (int)nre().gvh(index);

            endCode[index] = code;
            startCode[index] = code;
            idDelta[index] = glyphId - code;

            index++;
        }

        // If we have added the 0xffff segment, the values need to be made explicit
        if (needsEndSegment)
        {
            endCode[segCount - 1] = 65535;
            startCode[segCount - 1] = 65535;
            idDelta[segCount - 1] = -65535;
        }

        int length = 16 + segCountX2 * 4 + glyphIdArray.Length * 2;

        // Write out the 'cmap' table

        writer.agoo(length);
        writer.agoo(adlw);
        writer.agoo(segCountX2);
        writer.agoo(searchRange);
        writer.agoo(entrySelector);
        writer.agoo(rangeShift);
        WriteValues(endCode, writer);
        writer.agoo(0);
        WriteValues(startCode, writer);
        WriteValues(idDelta, writer);
        WriteValues(idRangeOffset, writer);
        WriteValues(glyphIdArray, writer);
    }

    // Writes an array of values to 'cmap' table

    private static void WriteValues(int[] values, BitStreamWriter writer)
    {
        int index = 0;

        while (index < values.Length)
        {

            int value = values[index];

            writer.agoo(value);

            index++;
        }
    }
}
