/*
 * Fills a CharCodeMap for 256 character codes from a font's encoding data, with Forward holding
 * the glyph index for each code and Backward holding its SID. An encoding offset of 0 or 1 selects
 * a built-in standard or expert table, and its SIDs are then matched against the font charset. A
 * larger offset is a position in the stream, read through the SubStreamReader in one of two
 * layouts and optionally followed by supplement entries. Glyph indices are kept below the
 * CharStrings count.
 */
using System;

internal partial class DataDecoder
{
  private SubStreamReader reader;

  public DataDecoder(FontBase2 font, SubStreamReader reader)
  {
    this.reader = reader;
    this.font = font;
  }

  public void Decode(CharCodeMap map)
  {
    int glyphCount = this.font.Target().CharStrings().Count();
    long offset = this.font.GetHeadTable().Encoding().Offset;
    // Offsets 0 and 1 name predefined tables rather than a position in the stream.
    if (offset <= 1L)
    {
      switch ((int) offset)
      {
        case 0:
          for (int code = 0; code <= 255; ++code)
            map.Backward[code] = StandardEncodings.Instance().Standard().GetSid((byte) code);
          break;
        case 1:
          for (int code = 0; code <= 255; ++code)
            map.Backward[code] = StandardEncodings.Instance().Expert().GetSid((byte) code);
          break;
      }
      // Each code with a nonzero SID is resolved to the first glyph, counting from 1, whose
      // charset SID matches. Codes with no matching glyph are cleared in both maps, so Backward
      // keeps only SIDs that some glyph carries.
      for (int code = 0; code <= 255; ++code)
      {
        if (map.Backward[code] == 0)
          continue;
        bool found = false;
        for (ushort glyph = 1; glyph < glyphCount; ++glyph)
        {
          if (this.font.Target().Charset().GetSids()[(int) glyph] == map.Backward[code])
          {
            map.Forward[code] = glyph;
            found = true;
            break;
          }
        }
        if (!found)
        {
          map.Forward[code] = (ushort) 0;
          map.Backward[code] = (ushort) 0;
        }
      }
      return;
    }
    this.reader.Seek(offset);
    byte format = this.reader.ReadByte();
    // The low seven bits give the layout, and the high bit flags a supplement block that is
    // handled after the switch.
    switch ((byte) (format & 127))
    {
      case 0:
      {
        byte codeCount = this.reader.ReadByte();
        // Glyph i, counting from 1, takes the i-th code byte. Bytes past the glyph count are still
        // read, which keeps the reader positioned at the supplement block.
        for (int glyph = 1; glyph <= (int) codeCount; ++glyph)
        {
          byte code = this.reader.ReadByte();
          if (glyph < glyphCount)
          {
            map.Forward[(int) code] = (ushort) glyph;
            map.Backward[(int) code] = this.font.Target().Charset().GetSids()[glyph];
          }
        }
        break;
      }
      case 1:
      {
        byte rangeCount = this.reader.ReadByte();
        ushort glyph = 1;
        for (int range = 0; range < (int) rangeCount; ++range)
        {
          byte first = this.reader.ReadByte();
          byte left = this.reader.ReadByte();
          // Each range covers left + 1 consecutive codes starting at first. For example, first 65
          // and left 2 give codes 65, 66 and 67 to the next three glyphs. The glyph counter
          // advances even when a code is skipped.
          for (int index = 0; index < (int) left + 1; ++index)
          {
            int code = (int) first + index;
            if (code <= 255 && (int) glyph < glyphCount)
            {
              map.Forward[code] = glyph;
              map.Backward[code] = this.font.Target().Charset().GetSids()[(int) glyph];
            }
            ++glyph;
          }
        }
        break;
      }
    }
    if ((format & (byte) 128) == (byte) 0)
      return;
    // Each supplement sets Backward to the given SID in every case. Forward is set to the first
    // glyph whose SID matches and keeps its previous value if none matches.
    byte supplementCount = this.reader.ReadByte();
    for (int index = 0; index < (int) supplementCount; ++index)
    {
      byte code = this.reader.ReadByte();
      ushort sid = this.reader.ReadUInt16();
      map.Backward[(int) code] = sid;
      for (ushort glyph = 0; glyph < glyphCount; ++glyph)
      {
        if (this.font.Target().Charset().GetSids()[(int) glyph] == sid)
        {
          map.Forward[(int) code] = glyph;
          break;
        }
      }
    }
  }
}
