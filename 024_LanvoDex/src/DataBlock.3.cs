/*
 * Reads one record whose first value must be negative, then four more values and a chain of
 * components, and writes it back in the same order. Each component is a flags word, an index word
 * and an argument run whose length the flags set, and all are copied unchanged into Body. The flag
 * values follow the TrueType composite-glyph layout. When the last component asks for
 * instructions, a length-prefixed byte run is read into Header.
 */
using System;
using System.IO;

internal class DataBlock : SerializableBlock
{
   private const ushort ArgsAreWordsFlag = 0x0001;
   private const ushort ScaleFlag = 0x0008;
   private const ushort MoreComponentsFlag = 0x0020;
   private const ushort XYScaleFlag = 0x0040;
   private const ushort TwoByTwoFlag = 0x0080;
   private const ushort InstructionsFlag = 0x0100;
   public byte[] Header;
   public byte[] Body;
   public bool HasInstructions;

   /// <summary>
   /// Only the first value is read before the check, so a non-negative value throws
   /// InvalidOperationException without reading further.
   /// </summary>
   public static DataBlock ReadFrom(ByteReader2 reader)
   {
       DataBlock block = new DataBlock();
       block.itt = reader.aazf();
       if (block.itt < 0)
       {
           block.itv = reader.aazf();
           block.itx = reader.aazf();
           block.itu = reader.aazf();
           block.itw = reader.aazf();
           block.ReadBody(reader);
           // The run is a ushort length followed by that many bytes.
           if (block.HasInstructions)
           {
               ushort length = reader.aazg();
               block.Header = reader.aazh(length);
           }
           return block;
       }
       throw new InvalidOperationException("This font file is not hintable.");
   }

   /// <summary>
   /// At least one component is always read, and reading stops at the first flags word without the
   /// more-components bit.
   /// </summary>
   public void ReadBody(ByteReader2 reader)
   {
       ushort flags;

       using (MemoryStream ms = new MemoryStream())
       {
           ByteWriter msw = new ByteWriter(ms);
           do
           {
               flags = reader.aazg();
               ushort glyphIndex = reader.aazg();
               byte[] args = reader.aazh(GetComponentSize(flags));

               msw.aayz(flags);
               msw.aayz(glyphIndex);

               msw.aayx(args, 0, args.Length);
           }
           while (HasMoreComponents(flags));

           // Only the last component's flags count here; the instructions bit on earlier
           // components is ignored.
           HasInstructions = HasInstructionData(flags);
           Body = ms.ToArray();
       }
   }

   /// <summary>
   /// Mirrors ReadFrom: base data, then Body as captured, then Header's length and bytes.
   /// </summary>
   public override void WriteTo(ByteWriter writer)
   {
       base.__ne7f6c011776e8db7cd330b54(writer);
       writer.aayx(Body, 0, Body.Length);
       if (HasInstructions)
       {
           writer.aayz(Header.Length);
           writer.aayx(Header, 0, Header.Length);
       }
   }

   /// <summary>
   /// Two argument bytes, or four with the words flag, plus at most one transform, because the
   /// three checks are exclusive in that order. Example: 0x0041 gives 4 + 4 = 8; 0x00C8 counts only
   /// the scale, giving 2 + 2 = 4.
   /// </summary>
   private static int GetComponentSize(ushort flags)
   {
       int bytesCount = BitFlags.aayu(flags, ArgsAreWordsFlag) ? 4 : 2;
       if (BitFlags.aayu(flags, ScaleFlag)) bytesCount += 2;
       else if (BitFlags.aayu(flags, XYScaleFlag)) bytesCount += 4;
       else if (BitFlags.aayu(flags, TwoByTwoFlag)) bytesCount += 8;
       return bytesCount;
   }

   private static bool HasMoreComponents(ushort flags)
   {
       return BitFlags.aayu(flags, MoreComponentsFlag);
   }

   private static bool HasInstructionData(ushort flags)
   {
       return BitFlags.aayu(flags, InstructionsFlag);
   }
}
