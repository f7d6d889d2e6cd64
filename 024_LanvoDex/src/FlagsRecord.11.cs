/*
 * Decodes a fixed 84-byte block of little-endian fields from a BinaryReader into this record's
 * fields. ReadFlags pulls 16-bit words one at a time. It splits each word into single-bit booleans
 * through TestBit and multi-bit counts through ExtractBits, and it reads plain integers and byte
 * arrays in between. Every read advances the stream, so the order of the calls is the layout:
 * moving, adding or dropping one read shifts every field after it.
 */
using System;
using System.IO;

internal partial class FlagsRecord : SerializableRecord
{
  /// <summary>
  /// True when bit A_1 (0 = least significant) of A_0 is set; for A_0 = 5 and A_1 = 2, 5 &amp; 4 =
  /// 4, so the result is true.
  /// </summary>
  internal static bool TestBit(UInt32 A_0, int A_1)
  {
    return (A_0 & 1u * (1u << A_1)) != 0; 
  }

  /// <summary>
  /// Shifts A_0 right by A_1 and keeps the low A_2 bits; for 0x68 with A_1 = 3 and A_2 = 2, 0x68
  /// &gt;&gt; 3 = 13 and 13 &amp; 3 = 1.
  /// </summary>
  internal static long ExtractBits(UInt32 A_0, int A_1, int A_2)
  {
    return (A_0 >> A_1) & ((1 << A_2) - 1);
  }

  protected override void ReadFlags(BinaryReader A_0)
  {
    UInt32 Reserved1;
    // Bits 0-2 are flags, and bits 3-4 and 5-6 are two-bit fields; bits 7-15 of this word are not
    // looked at.
    Reserved1 = A_0.ReadUInt16();
    zrj = (TestBit(Reserved1, 0));
    zrk = (TestBit(Reserved1, 1));
    zrl = (TestBit(Reserved1, 2));
    zrm = unchecked((Int16)ExtractBits(Reserved1, 3, 2));
    zrn = unchecked((Int16)ExtractBits(Reserved1, 5, 2));

    Reserved1 = A_0.ReadUInt16();
    zro = unchecked((Int16)(ExtractBits(Reserved1, 0, 2)));
    // The upper fourteen bits give 0 to 16383, which fits an Int16, so the unchecked cast keeps
    // the value.
    zrp = unchecked((Int16)(ExtractBits(Reserved1, 2, 14)));

    Reserved1 = A_0.ReadUInt16();
    zrq = (TestBit(Reserved1, 0));
    zrr = (TestBit(Reserved1, 8));
    zrs = (TestBit(Reserved1, 9));
    zrt = (TestBit(Reserved1, 10));
    zru = (TestBit(Reserved1, 11));
    zrv = (TestBit(Reserved1, 12));
    zrw = (TestBit(Reserved1, 13));
    zrx = (TestBit(Reserved1, 14));
    zry = (TestBit(Reserved1, 15));

    Reserved1 = A_0.ReadUInt16();
    zrz = (TestBit(Reserved1, 0));
    zsa = (TestBit(Reserved1, 1));
    zsb = (TestBit(Reserved1, 2));
    zsc = (TestBit(Reserved1, 3));
    zsd = (TestBit(Reserved1, 4));
    zse = (TestBit(Reserved1, 5));
    // Bits 6, 12 and 13 of this word are not read.
    zsf = (TestBit(Reserved1, 7));
    zsg = (TestBit(Reserved1, 8));
    zsh = (TestBit(Reserved1, 9));
    zsi = (TestBit(Reserved1, 10));
    zsj = (TestBit(Reserved1, 11));
    zsk = (TestBit(Reserved1, 14));
    zsl = (TestBit(Reserved1, 15));

    Reserved1 = A_0.ReadUInt16();
    zsm = (TestBit(Reserved1, 0));
    zsn = (TestBit(Reserved1, 1));
    zso = (TestBit(Reserved1, 2));
    zsp = (TestBit(Reserved1, 3));
    zsq = (TestBit(Reserved1, 4));
    zsr = (TestBit(Reserved1, 5));
    zss = (TestBit(Reserved1, 6));
    zst = (TestBit(Reserved1, 7));
    zsu = (TestBit(Reserved1, 8));
    zsv = (TestBit(Reserved1, 9));
    zsw = (TestBit(Reserved1, 10));
    zsx = (TestBit(Reserved1, 11));

    zsy = A_0.ReadUInt16();
    // This word and the one at 111 are read and dropped so that the following fields stay aligned
    // with the layout.
    A_0.ReadUInt16();
    zsz = A_0.ReadUInt16();
    zta = A_0.ReadUInt16();
    A_0.ReadUInt16();

    // Three four-byte arrays, then mixed 16- and 32-bit integers, 32 bytes in all.
    ztb = A_0.ReadBytes(4);
    ztc = A_0.ReadBytes(4);
    ztd = A_0.ReadBytes(4);
    zte = A_0.ReadInt16();
    ztf = A_0.ReadInt32();
    ztg = A_0.ReadInt32();
    zth = A_0.ReadInt32();
    zti = A_0.ReadInt16();
    ztj = A_0.ReadInt32();

    Reserved1 = A_0.ReadUInt16();
    ztk = unchecked((Int16)(ExtractBits(Reserved1, 0, 2)));
    ztl = unchecked((Int16)(ExtractBits(Reserved1, 2, 14)));
    
    Reserved1 = A_0.ReadUInt16();
    ztm = unchecked((Int16)(ExtractBits(Reserved1, 0, 2)));
    // Bits 2-5 and 6-9 are four-bit fields of 0 to 15 each; bits 13 and 14 are skipped.
    ztn = unchecked((Int16)(ExtractBits(Reserved1, 2, 4)));
    zto = unchecked((Int16)(ExtractBits(Reserved1, 6, 4)));
    ztp = (TestBit(Reserved1, 10));
    ztq = (TestBit(Reserved1, 11));
    ztr = (TestBit(Reserved1, 12));
    zts = (TestBit(Reserved1, 15));

    ztt = A_0.ReadInt32();
    ztu = A_0.ReadInt32();
    ztv = A_0.ReadInt32();
    ztw = A_0.ReadInt16();
    ztx = A_0.ReadInt32();
    zty = A_0.ReadInt32();
    ztz = A_0.ReadInt32();

    Reserved1 = A_0.ReadUInt16();
    zua = unchecked((Int16)(ExtractBits(Reserved1, 0, 3)));
    // A nine-bit field of 0 to 511, then a two-bit field at bits 12-13 and flags at bits 14 and
    // 15.
    zub = unchecked((Int16)(ExtractBits(Reserved1, 3, 9)));
    zuc = unchecked((Int16)ExtractBits(Reserved1, 12, 2));
    zud = TestBit(Reserved1, 14);
    zue = TestBit(Reserved1, 15);
  }
}
