/*
 * Serializes six BorderRecord blocks to and from a binary stream. Write emits a marker byte of 24
 * and then each block in fixed order, while Read checks for the same marker and reads the blocks
 * back in that order.
 */
using System;
using System.IO;

internal class DocumentRecord : BinaryRecord
{
   /// <summary>
   /// Each block starts as a new instance, so Read fills the existing objects in place; setting one
   /// to null would make Read or Write throw.
   /// </summary>
   private BorderRecord firstBlock = new BorderRecord();
   private BorderRecord secondBlock = new BorderRecord();
   private BorderRecord thirdBlock = new BorderRecord();
   private BorderRecord fourthBlock = new BorderRecord();
   private BorderRecord fifthBlock = new BorderRecord();
   private BorderRecord sixthBlock = new BorderRecord();
   internal BorderRecord FirstBlock
   {
      get { return this.firstBlock; }
      set { this.firstBlock = value; }
   }
   internal BorderRecord SecondBlock
   {
      get { return this.secondBlock; }
      set { this.secondBlock = value; }
   }
   internal BorderRecord ThirdBlock
   {
      get { return this.thirdBlock; }
      set { this.thirdBlock = value; }
   }
   internal BorderRecord FourthBlock
   {
      get { return this.fourthBlock; }
      set { this.fourthBlock = value; }
   }
   internal BorderRecord FifthBlock
   {
      get { return this.fifthBlock; }
      set { this.fifthBlock = value; }
   }
   internal BorderRecord SixthBlock
   {
      get { return this.sixthBlock; }
      set { this.sixthBlock = value; }
   }
   protected override void Read(BinaryReader A_0)
   {
      int num = 13;
      // A wrong first byte raises an exception before any block is read, which leaves the current
      // blocks unchanged.
      if (ByteConverter.ReadByte(A_0) != 24)
      {
         throw new System.Exception(LanvoDex.Actions.PdfNamedAction.DecodeString("訯趴輖跠足輴跡跿賁輯賉跁跬跣路較賒趗趰輝跳輳輟跁輮跦", num));
      }
      // This order must match Write exactly, because each block reads its bytes in sequence from
      // the same stream.
      this.FirstBlock.ReadFrom(A_0);
      this.SecondBlock.ReadFrom(A_0);
      this.ThirdBlock.ReadFrom(A_0);
      this.FourthBlock.ReadFrom(A_0);
      this.FifthBlock.ReadFrom(A_0);
      this.SixthBlock.ReadFrom(A_0);
   }
   protected override void Write(BinaryWriter A_0)
   {
      ByteConverter.WriteByte(A_0, 24);
      this.FirstBlock.WriteTo(A_0);
      this.SecondBlock.WriteTo(A_0);
      this.ThirdBlock.WriteTo(A_0);
      this.FourthBlock.WriteTo(A_0);
      this.FifthBlock.WriteTo(A_0);
      this.SixthBlock.WriteTo(A_0);
   }
}
