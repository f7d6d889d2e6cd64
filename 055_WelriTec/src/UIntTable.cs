/*
 * A list of 32-bit unsigned values that is loaded from and saved to streams as consecutive
 * little-endian words; DifatHelper.ReadTable builds one from the bytes it collects.
 */
using System.Collections;
using System.IO;
using System.Text;

internal class UIntTable
{
   private readonly ArrayList items = new ArrayList();
   
   internal UIntTable()
   {
      
   }
   
   internal UIntTable(Stream stream)
   {
      stream.Position = 0L;
      // Rewinds and reads Length / 4 values, so 1 to 3 trailing bytes are ignored.
      this.ReadFrom(stream, (int)stream.Length / 4);
   }
   
   internal uint this[uint index]
   {
      get
      {
         // The index is cast to int, and ArrayList throws ArgumentOutOfRangeException for any
         // index at or beyond Count.
         return (uint)this.items[(int)index];
      }
      set
      {
         this.items[(int)index] = value;
      }
   }
   
   internal int Count
   {
      get
      {
         return this.items.Count;
      }
   }
   
   internal void ReadFrom(Stream stream, int count)
   {
      BinaryReader reader = new BinaryReader(stream, Encoding.Unicode);
      int index = 0;
      while (true)
      {
         if (index >= count)
            break;
         this.items.Add(reader.ReadUInt32());
         ++index;
      }
   }
   
   internal MemoryStream ToStream()
   {
      MemoryStream stream = new MemoryStream();
      BinaryWriter writer = new BinaryWriter(stream, Encoding.Unicode);
      uint index = 0;
      while (true)
      {
         if (index < this.items.Count)
         {
            writer.Write(this[index]);
            ++index;
         }
         else
            break;
      }
      // The stream is returned positioned at its end, so callers must rewind it before reading
      // from the start.
      return stream;
   }
   
   internal void Add(uint value)
   {
      this.items.Add(value);
   }
}
