/*
 * Reads a character map in which the high byte of a code selects a sub-header, and that
 * sub-header's range and delta map the low byte to a glyph id. LoadTable reads the 256 keys, then
 * the sub-headers, then one shared block of glyph ids, and MapCharacter looks codes up in them.
 */
using System;
using System.Collections;

internal class GlyphIndexMap : CharacterMap
{
  private CodeRange[] ranges;
  private ushort[] glyphIds;
  private long glyphIdsStart;
  private int[] subHeaderKeys = new int[256];

  public GlyphIndexMap(ushort platformId, ushort encodingId)
    : base(platformId, encodingId)
  {
  }

  internal override void LoadTable(BinaryStream stream)
  {
    stream.ixf();
    stream.ixf();
    // The number of distinct key values decides how many sub-headers are read.
    Hashtable distinctKeys = new Hashtable();
    for (int index = 0; index < 256; ++index)
    {
      this.subHeaderKeys[index] = (int) stream.ixf();
      distinctKeys[(object) this.subHeaderKeys[index]] = (object) null;
    }
    this.ranges = new CodeRange[distinctKeys.Count];
    long minOffset = stream.iwr() - 1L;
    long maxOffset = 0;
    for (int index = 0; index < this.ranges.Length; ++index)
    {
      this.ranges[index].FirstCode = stream.ixf();
      this.ranges[index].CodeCount = stream.ixf();
      this.ranges[index].Delta = stream.ixb();
      this.ranges[index].GlyphOffset = stream.ixf();
      // The offset counts from the field's own position, which is two bytes before the position
      // reached after reading it.
      long start = stream.iwq() - 2L + (long) this.ranges[index].GlyphOffset;
      this.ranges[index].DataStart = start;
      long end = stream.iwq() - 2L + (long) this.ranges[index].GlyphOffset + (long) this.ranges[index].CodeCount;
      if (start < minOffset)
        minOffset = start;
      if (end > maxOffset)
        maxOffset = end;
    }
    this.glyphIds = new ushort[maxOffset - minOffset + 1L];
    this.glyphIdsStart = minOffset;
    stream.iwt(minOffset);
    for (long index = 0; index < (long) this.glyphIds.Length; ++index)
      this.glyphIds[index] = stream.ixf();
    base.ixj(stream);
  }

  public override int MapCharacter(char character)
  {
    byte[] bytes = BitConverter.GetBytes((short) character);
    byte highByte = bytes[1];
    // Keys are byte offsets of 8-byte sub-headers, so a key of 16 selects range 2.
    int rangeIndex = this.subHeaderKeys[(int) highByte] / 8;
    if (this.ranges == null || rangeIndex < 0 || rangeIndex >= this.ranges.Length)
      return 0;
    byte lowByte = bytes[0];
    CodeRange range = this.ranges[rangeIndex];
    if ((int) lowByte < (int) range.FirstCode || (int) lowByte >= (int) range.FirstCode + (int) range.CodeCount)
      return 0;
    // Halving the byte distance gives the range's first entry, then the low byte's place is added:
    // DataStart 20 bytes past glyphIdsStart, FirstCode 0x40 and low byte 0x43 give 10 + 3 = 13.
    int glyphIndex = (int) ((range.DataStart - this.glyphIdsStart) / 2L) + ((int) lowByte - (int) range.FirstCode);
    if (this.glyphIds == null || glyphIndex >= this.glyphIds.Length)
      return 0;
    int glyph = (int) this.glyphIds[glyphIndex];
    // Zero stays zero so a missing glyph is not shifted; a stored 5 with Delta -2 gives 3.
    if (glyph != 0)
      glyph = (glyph + range.Delta) % 65536;
    return glyph;
  }

  private struct CodeRange
  {
    public ushort FirstCode;
    public ushort CodeCount;
    public short Delta;
    public ushort GlyphOffset;
    public long DataStart;
  }
}
