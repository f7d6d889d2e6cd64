using System;
using System.Collections.Generic;

namespace FenteRa
{
    /// <summary>
    /// Character-to-glyph table made of an 8192-byte block
    /// followed by a list of character ranges.
    /// </summary>
    internal class CharacterMap : TableBase
    {
        byte[] dataBlock = null;

        /// <summary>
        /// A mapping from Unicode values to glyphs.
        /// </summary>
        private class CharRange
        {
            public uint StartChar; // start Unicode value
            public uint EndChar; // end Unicode value
            public uint FirstGlyph; // starting glyph index for this range
        }
        
        CharRange[] ranges = null;
        
        public CharacterMap()
            :base(3, 1)
        {
        }

        public CharacterMap(UInt16 platformId, UInt16 encodingId)
            :base(platformId, encodingId)
        {
        }

        internal override void ReadData(ByteReader reader)
        {
            uint i;
            int j;

            reader.ᜑ();
            reader.ᜑ();

            // block of 8192 bytes
            dataBlock = new byte[8192];
            for (int k = 0;k < dataBlock.Length;k++)
            {
                dataBlock[k] = reader.ᜇ();
            }

            // mappings from Unicode values to glyphs
            i = reader.ᜑ();
            List<CharRange> rangeList = new List<CharRange>();
            for (j = 0;j < i;j++)
            {
                CharRange range = new CharRange();
                range.StartChar = reader.ᜑ(); // first Unicode value
                range.EndChar = reader.ᜑ(); // last Unicode value
                range.FirstGlyph =
                    reader.ᜑ(); // first glyph index 
                // for this Unicode range
                rangeList.Add(range);
            }
            ranges = rangeList.ToArray();

            base.ReadData(reader);
        }

        public override int GetGlyphIndex(char character)
        {
            for (int i=0;i<ranges.Length;i++)
            {
                if (
                    character >= ranges[i].StartChar &&
                    character <= ranges[i].EndChar
                    )
                {
                    return (int) (ranges[i].FirstGlyph + character - ranges[i].StartChar);
                }
                if (
                    character < ranges[i].EndChar &&
                    character < ranges[i].StartChar
                    )
                {
                    // Ranges are ordered, no later range can hold it.
                    return 0;
                }
            }
            // Nope, not found.
            return 0;
        }
    }
}
