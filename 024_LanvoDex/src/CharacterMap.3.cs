/*
 * Parses a character-to-glyph subtable made of an 8192-byte flag array followed by a list of code
 * ranges, the layout of a cmap format 8 subtable, and maps characters to glyph IDs through those
 * ranges. ReadFrom must run before MapCharacter, because the ranges are only assigned there.
 */
using System.Collections.Generic;

internal class CharacterMap : FontTableBase
{
    /// <summary>
    /// One range: codes StartCode through EndCode, inclusive, map to consecutive glyph IDs
    /// beginning at StartGlyphId.
    /// </summary>
    private class Segment
    {
        public uint StartCode;

        public uint EndCode;

        public uint StartGlyphId;
    }

    private byte[] flags;

    private CharacterMap.Segment[] groups;

    /// <summary>
    /// Defaults to platform ID 3 and encoding ID 1.
    /// </summary>
    public CharacterMap() : base(3, 1)
    {
    }

    public CharacterMap(ushort platformId, ushort encodingId) : base(platformId, encodingId)
    {
    }

    internal override void ReadFrom(TableReader reader)
    {
        // Two header values read with hvx are discarded before the flag array.
        reader.hvx();
        reader.hvx();
        this.flags = new byte[8192];
        for (int i = 0; i < this.flags.Length; i++)
        {
            this.flags[i] = reader.hvv();
        }
        // This count drives the loop, and a count of 0 leaves groups empty, so every lookup
        // returns 0.
        uint count = reader.hvx();
        List<CharacterMap.Segment> segments = new List<CharacterMap.Segment>();
        for (long j = 0; j < (long)count; j++)
        {
            CharacterMap.Segment segment = new CharacterMap.Segment();
            segment.StartCode = reader.hvx();
            segment.EndCode = reader.hvx();
            segment.StartGlyphId = reader.hvx();
            segments.Add(segment);
        }
        this.groups = segments.ToArray();
        base.hwb(reader);
    }

    /// <summary>
    /// Linear scan of the ranges. E.g. a range 0x41–0x5A starting at glyph 36 maps 'C' (0x43) to 36
    /// + 2 = 38. The scan stops at the first range lying wholly above the character, which relies
    /// on the ranges being in ascending order. Unmatched characters give glyph 0.
    /// </summary>
    public override int MapCharacter(char character)
    {
        for (int i = 0; i < this.groups.Length; i++)
        {
            CharacterMap.Segment segment = this.groups[i];
            if (character >= segment.StartCode && character <= segment.EndCode)
            {
                return (int)segment.StartGlyphId + character - (int)segment.StartCode;
            }
            if (character < segment.StartCode && character < segment.EndCode)
            {
                return 0;
            }
        }
        return 0;
    }
}
