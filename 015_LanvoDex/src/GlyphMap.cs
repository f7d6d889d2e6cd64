/*
 * Reads and writes a TrueType/OpenType cmap format 4 subtable and looks up glyph indices in it.
 * ReadFrom fills the segment arrays, and GetGlyphIndex reads only those arrays. AddMapping
 * collects code-to-glyph pairs in a sorted list, and ToBytes builds its output from that list.
 */
using System;
using System.Collections;
using System.IO;
using System.Runtime.CompilerServices;

internal class GlyphMap : CMapMapping
{
   private ushort segmentCount;

   private ushort[] endCodes;

   private ushort[] startCodes;

   private ushort[] idDeltas;

   private ushort[] glyphIds;

   private ushort[] idRangeOffsets;

   /// <summary>
   /// Kept sorted by code, which ToBytes relies on because format 4 segments must be in ascending
   /// order.
   /// </summary>
   private SortedList mappings = new SortedList();

   public GlyphMap()
       : base(3, 1)
   {
   }

   public GlyphMap(ushort platformId, ushort encodingId)
       : base(platformId, encodingId)
   {
   }

   /// <summary>
   /// The first value read is the subtable length, so the reader must already be just past the
   /// format field.
   /// </summary>
   internal override void ReadFrom(ByteReader reader)
   {
       ushort length = reader.htc();
       reader.htc();
       segmentCount = (ushort)(reader.htc() / 2);
       reader.htc();
       reader.htc();
       reader.htc();
       endCodes = new ushort[segmentCount];
       for (int i = 0; i < endCodes.Length; i++)
       {
           endCodes[i] = reader.htc();
       }
       reader.htc();
       startCodes = new ushort[segmentCount];
       idDeltas = new ushort[segmentCount];
       idRangeOffsets = new ushort[segmentCount];
       for (int j = 0; j < startCodes.Length; j++)
       {
           startCodes[j] = reader.htc();
       }
       for (int k = 0; k < idDeltas.Length; k++)
       {
           idDeltas[k] = reader.htc();
       }
       for (int l = 0; l < idRangeOffsets.Length; l++)
       {
           idRangeOffsets[l] = reader.htc();
       }
       // Everything before the glyph id array takes 16 + 8 * segmentCount bytes, so length 56 with
       // 4 segments leaves (56 - 48) / 2 = 4 ids; Math.Max stops a short length from giving a
       // negative size.
       int glyphCount = Math.Max(0, (length - (8 * segmentCount + 16)) / 2);
       glyphIds = new ushort[glyphCount];
       for (int m = 0; m < glyphCount; m++)
       {
           glyphIds[m] = reader.htc();
       }
       base.hth(reader);
   }

   internal override void AddMapping(ushort code, ushort glyph)
   {
       // The first glyph given for a code wins, and later duplicates are dropped.
       if (mappings.ContainsKey(code))
       {
           return;
       }
       mappings.Add(code, glyph);
   }

   internal override void ToBytes(out byte[] data, out uint length)
   {
       using (MemoryStream memoryStream = new MemoryStream())
       {
           using (BinaryStreamWriter writer = new BinaryStreamWriter(memoryStream, true))
           {
               // Length is written as 0 here and patched at offset 2 once the size is known.
               writer.WriteUInt16(4);
               writer.WriteUInt16(0);
               writer.WriteUInt16(0);
               hth(ushort.MaxValue, 0);
               // Each mapping becomes its own one-code segment, with the key as both start and end
               // code.
               int count = mappings.Count;
               writer.WriteUInt16((ushort)(count * 2));
               // For count 5: searchRange = 2 * 2^2 = 8, entrySelector = log2(4) = 2, rangeShift =
               // 10 - 8 = 2.
               ushort searchRange = (ushort)(2 * Math.Pow(2.0, Math.Floor(Math.Log(count, 2.0))));
               writer.WriteUInt16(searchRange);
               writer.WriteUInt16((ushort)Math.Log(searchRange / 2f, 2.0));
               writer.WriteUInt16((ushort)(2 * count - searchRange));
               foreach (ushort key in mappings.Keys)
               {
                   writer.WriteUInt16(key);
               }
               writer.WriteUInt16(0);
               foreach (ushort key in mappings.Keys)
               {
                   writer.WriteUInt16(key);
               }
               foreach (ushort key in mappings.Keys)
               {
                   writer.WriteUInt16(0);
               }
               int segment = 0;
               foreach (ushort key in mappings.Keys)
               {
                   // This is always count * 2: segment i's offset word lies count - i words before
                   // the glyph array, and i more words reach glyph entry i.
                   int rangeOffset = (count - segment + segment) * 2;
                   writer.WriteUInt16((ushort)rangeOffset);
                   segment++;
               }
               foreach (ushort key in mappings.Keys)
               {
                   ushort value = (ushort)mappings[key];
                   writer.WriteUInt16(value);
               }
               length = (ushort)memoryStream.Position;
               writer.Position = 2L;
               writer.WriteUInt16((ushort)length);
           }
           memoryStream.Close();
           data = memoryStream.ToArray();
       }
   }

   /// <summary>
   /// Scans segments in order for the first whose end code is at least the character; a start code
   /// above it means a gap, which maps to glyph 0.
   /// </summary>
   public override int GetGlyphIndex(char character)
   {
       int i;
       for (i = 0; i < segmentCount; i++)
       {
           if (character > endCodes[i])
           {
               continue;
           }
           if (startCodes[i] > character)
           {
               return 0;
           }
           if (idRangeOffsets[i] > 0)
           {
               // The offset counts from segment i's own idRangeOffset entry, which lies
               // segmentCount - i words before glyphIds; for tables written by ToBytes this
               // reduces to i.
               int index = idRangeOffsets[i] / 2 + (character - startCodes[i]) - (segmentCount - i);
               if (index < 0 || index >= glyphIds.Length)
               {
                   // An index outside glyphIds moves on to later segments instead of failing.
                   continue;
               }
               return glyphIds[index];
           }
           // Wraps modulo 65536, so delta 65507 with 'A' (65) gives 36.
           return (idDeltas[i] + character) % 65536;
       }
       return 0;
   }
}
