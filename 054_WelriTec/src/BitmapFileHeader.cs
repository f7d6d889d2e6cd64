/*
 * Holds a fixed-layout file header and copies it to or from a binary stream; Read and Write visit
 * the five fields in one fixed order.
 */
using System.IO;

internal class BitmapFileHeader
{
   /// <summary>
   /// Field widths sum to 2 + 4 + 2 + 2 + 4 = 14 bytes.
   /// </summary>
   public const int HeaderSize = 14;

   internal uint dataOffset;

   internal ushort reserved1;

   internal ushort reserved2;

   internal uint fileSize;

   internal ushort Signature = 19778;

   internal BitmapFileHeader()
   {
   }

   internal void Read(BinaryReader A_0)
   {
      this.Signature = A_0.ReadUInt16();
      this.fileSize = A_0.ReadUInt32();
      this.reserved1 = A_0.ReadUInt16();
      this.reserved2 = A_0.ReadUInt16();
      this.dataOffset = A_0.ReadUInt32();
   }

   internal void Write(BinaryWriter A_0)
   {
      A_0.Write(this.Signature);
      A_0.Write(this.fileSize);
      A_0.Write(this.reserved1);
      A_0.Write(this.reserved2);
      A_0.Write(this.dataOffset);
   }
}
