/*
 * Decodes a fixed binary layout into boolean flags, small bit fields and plain integers. ReadFlags
 * reads the data strictly in sequence. Each 16-bit word holding packed values is unpacked with
 * TestBit for single bits and ExtractBits for runs of bits. Plain 16-bit and 32-bit integers and
 * three 4-byte arrays come between these words, and two words are read and thrown away. The read
 * order is the layout itself, so adding, removing or reordering a read shifts every field after
 * it.
 */
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
internal partial class PackedFlagsRecord : RecordBase2
{
  /// <summary>
  /// Reports whether one bit is set by masking the value with 1 shifted left by bit. For example,
  /// value 5 (binary 101) with bit 2 gives true, and with bit 1 gives false.
  /// </summary>
  internal static bool TestBit(uint value, int bit)
  {
    return ((long)value & (1 << bit)) != 0L;
  }

  /// <summary>
  /// Returns width bits starting at shift by shifting right and masking with 2^width − 1. For
  /// example, value 104 (binary 1101000) with shift 3 and width 2 gives 13 &amp; 3, which is 1.
  /// </summary>
  internal static long ExtractBits(uint value, int shift, int width)
  {
    return (value >> shift) & ((1 << width) - 1);
  }

  protected override void ReadFlags(BinaryReader reader)
  {
    // BinaryReader reads each word little-endian, so bit 0 is the lowest bit of the first byte
    // read.
    uint wordA = reader.ReadUInt16();
    flagA0 = TestBit(wordA, 0);
    flagA1 = TestBit(wordA, 1);
    flagA2 = TestBit(wordA, 2);
    fieldA3 = (short)ExtractBits(wordA, 3, 2);
    fieldA5 = (short)ExtractBits(wordA, 5, 2);

    uint wordB = reader.ReadUInt16();
    fieldB0 = (short)ExtractBits(wordB, 0, 2);
    // This 14-bit field takes bits 2 to 15 of the word, so its range is 0 to 16383.
    fieldB2 = (int)ExtractBits(wordB, 2, 14);

    uint wordC = reader.ReadUInt16();
    flagC0 = TestBit(wordC, 0);
    flagC8 = TestBit(wordC, 8);
    flagC9 = TestBit(wordC, 9);
    flagC10 = TestBit(wordC, 10);
    flagC11 = TestBit(wordC, 11);
    flagC12 = TestBit(wordC, 12);
    flagC13 = TestBit(wordC, 13);
    flagC14 = TestBit(wordC, 14);
    flagC15 = TestBit(wordC, 15);

    uint wordD = reader.ReadUInt16();
    flagD0 = TestBit(wordD, 0);
    flagD1 = TestBit(wordD, 1);
    flagD2 = TestBit(wordD, 2);
    flagD3 = TestBit(wordD, 3);
    flagD4 = TestBit(wordD, 4);
    flagD5 = TestBit(wordD, 5);
    flagD7 = TestBit(wordD, 7);
    flagD8 = TestBit(wordD, 8);
    flagD9 = TestBit(wordD, 9);
    flagD10 = TestBit(wordD, 10);
    flagD11 = TestBit(wordD, 11);
    flagD14 = TestBit(wordD, 14);
    flagD15 = TestBit(wordD, 15);

    uint wordE = reader.ReadUInt16();
    flagE0 = TestBit(wordE, 0);
    flagE1 = TestBit(wordE, 1);
    flagE2 = TestBit(wordE, 2);
    flagE3 = TestBit(wordE, 3);
    flagE4 = TestBit(wordE, 4);
    flagE5 = TestBit(wordE, 5);
    flagE6 = TestBit(wordE, 6);
    flagE7 = TestBit(wordE, 7);
    flagE8 = TestBit(wordE, 8);
    flagE9 = TestBit(wordE, 9);
    flagE10 = TestBit(wordE, 10);
    flagE11 = TestBit(wordE, 11);

    unsignedValueA = reader.ReadUInt16();
    // This word is read only to advance past it; its value is discarded, like the one two lines
    // further down.
    reader.ReadUInt16();
    unsignedValueB = reader.ReadUInt16();
    unsignedValueC = reader.ReadUInt16();
    reader.ReadUInt16();

    // Each array takes exactly 4 bytes; at the end of the stream ReadBytes can return fewer.
    bytesA = reader.ReadBytes(4);
    bytesB = reader.ReadBytes(4);
    bytesC = reader.ReadBytes(4);

    shortValueA = reader.ReadInt16();
    intValueA = reader.ReadInt32();
    intValueB = reader.ReadInt32();
    intValueC = reader.ReadInt32();
    shortValueB = reader.ReadInt16();
    intValueD = reader.ReadInt32();

    uint wordF = reader.ReadUInt16();
    fieldF0 = (short)ExtractBits(wordF, 0, 2);
    fieldF2 = (int)ExtractBits(wordF, 2, 14);

    uint wordG = reader.ReadUInt16();
    fieldG0 = (short)ExtractBits(wordG, 0, 2);
    fieldG2 = (short)ExtractBits(wordG, 2, 4);
    fieldG6 = (short)ExtractBits(wordG, 6, 4);
    flagG10 = TestBit(wordG, 10);
    flagG11 = TestBit(wordG, 11);
    flagG12 = TestBit(wordG, 12);
    flagG15 = TestBit(wordG, 15);

    intValueE = reader.ReadInt32();
    intValueF = reader.ReadInt32();
    intValueG = reader.ReadInt32();
    shortValueC = reader.ReadInt16();
    intValueH = reader.ReadInt32();
    intValueI = reader.ReadInt32();
    intValueJ = reader.ReadInt32();

    uint wordH = reader.ReadUInt16();
    fieldH0 = (short)ExtractBits(wordH, 0, 3);
    // A 9-bit field covering bits 3 to 11, with a range of 0 to 511; bits 12 and 13 form the next
    // field.
    fieldH3 = (short)ExtractBits(wordH, 3, 9);
    fieldH12 = (short)ExtractBits(wordH, 12, 2);
    flagH14 = TestBit(wordH, 14);
    flagH15 = TestBit(wordH, 15);
  }

  public PackedFlagsRecord()
  {
  }
}
