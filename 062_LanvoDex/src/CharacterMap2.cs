/*
 * Reads a character-to-glyph map and looks glyphs up in it. Read skips two 32-bit values, copies
 * an 8192-byte table, then reads a count of ranges (each a first character, last character and
 * first glyph) and passes the rest of the stream to the base class. GetGlyphId finds a character's
 * glyph by searching those ranges in order.
 */
using System;
using System.Collections.Generic;

internal class CharacterMap2 : HorizontalMetric {
  private byte[] is32;
  private CharacterMap2.Range[] groups;

  public CharacterMap2() : this((ushort) 3, (ushort) 1) {
  }

  public CharacterMap2(ushort A_0, ushort A_1) : base(A_0, A_1) {
  }

  /// <summary>
  /// The byte table must be consumed in full before the range count, or every later field would be
  /// read from the wrong position.
  /// </summary>
  internal override void Read(BigEndianReader A_0) {
    A_0.ReadUInt32();
    A_0.ReadUInt32();
    this.is32 = new byte[8192];
    int index1 = 0;
    for (; index1 < this.is32.Length; ++index1)
      this.is32[index1] = A_0.ReadUInt8();
    uint num = A_0.ReadUInt32();
    List<CharacterMap2.Range> ranges = new List<CharacterMap2.Range>();
    for (long index2 = 0; index2 < (long) num; ++index2) {
      CharacterMap2.Range range = new CharacterMap2.Range();
      range.FirstChar = A_0.ReadUInt32();
      range.LastChar = A_0.ReadUInt32();
      range.FirstGlyph = A_0.ReadUInt32();
      ranges.Add(range);
    }
    this.groups = ranges.ToArray();
    // The base class reads last, continuing from just after the final range.
    base.Read(A_0);
  }

  /// <summary>
  /// Inside a range the glyph is FirstGlyph plus the offset from FirstChar. For example, with range
  /// 65..90 and first glyph 3, character 67 gives 3 + 67 - 65 = 5. A character covered by no range,
  /// or an empty range list, gives 0.
  /// </summary>
  public override int GetGlyphId(char A_0) {
    for (int index = 0; index < this.groups.Length; ++index) {
      if ((long) A_0 >= (long) this.groups[index].FirstChar && (long) A_0 <= (long) this.groups[index].LastChar)
        return (int) this.groups[index].FirstGlyph + (int) A_0 - (int) this.groups[index].FirstChar;
      // Once the character lies below the current range, the scan stops with 0, so matches are
      // only found when ranges are stored in ascending order.
      if ((long) A_0 < (long) this.groups[index].LastChar && (long) A_0 < (long) this.groups[index].FirstChar)
        return 0;
    }
    return 0;
  }

  private class Range {
    public uint FirstChar;
    public uint LastChar;
    public uint FirstGlyph;
  }
}
