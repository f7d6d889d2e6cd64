/*
 * Copies a font table as a raw byte block. Read parses just the format header and counts to get
 * the block size, moves the reader back to where it started, then copies that many bytes
 * unchanged. WriteTo writes the same bytes back out.
 */
using System;
using LanvoDex.Actions;

internal class StreamData : FontTableData
{
   private byte[] data;

   private StreamData()
   {
   }

   public override int Length
   {
      get
      {
         return data.Length;
      }
   }

   public override int ReadAt(int offset)
   {
      return offset;
   }

   public override void WriteTo(DataWriter writer)
   {
      writer.WriteBytes(data);
   }

   public static StreamData Read(TableReader reader)
   {
      StreamData result = new StreamData();
      // The start is saved because measuring reads header bytes, and without going back the copy
      // would miss them.
      long position = reader.BaseStream.Position;
      int length = GetTotalLength(reader);
      reader.BaseStream.Position = position;
      result.data = reader.ReadBytes(length);
      return result;
   }

   private static int GetTotalLength(TableReader reader)
   {
      long start = reader.BaseStream.Position;
      short format = reader.ReadInt16();
      // The low seven bits pick the encoding and bit 128 marks a supplement; format 129 gives type
      // 1 with a supplement.
      int type = format & 127;
      bool hasSupplement = (format & 128) != 0;
      int length = GetEncodingLength(reader, type);
      if (hasSupplement)
      {
         // Seeks past the encoding part so the supplement count is read from just after it.
         reader.BaseStream.Position = start + length;
         length += GetSupplementLength(reader);
      }

      return length;
   }

   private static int GetEncodingLength(TableReader reader, int type)
   {
      switch (type)
      {
         case 0:
            return GetCodeListLength(reader);
         case 1:
            return GetRangeListLength(reader);
      }

      throw new InvalidOperationException(PdfNamedAction.DecryptString("", 8));
   }

   private static int GetCodeListLength(TableReader reader)
   {
      short count = reader.ReadInt16();
      return 2 + count;
   }

   private static int GetRangeListLength(TableReader reader)
   {
      short count = reader.ReadInt16();
      return 2 + count * 2;
   }

   private static int GetSupplementLength(TableReader reader)
   {
      short count = reader.ReadInt16();
      return 1 + count * 3;
   }
}
