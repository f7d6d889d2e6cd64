/*
 * Holds one group of coded property entries in a ByteReader and serializes it as a one-byte length
 * prefix followed by the payload bytes. Typed accessors read and write single entries by numeric
 * code, and a getter returns a fixed default when its code is absent. The constructors fill the
 * payload either from a length-prefixed segment or from a whole byte array. IsSameAs first checks
 * each of this set's entries against the other set, using a value width chosen from the code, and
 * then compares all the typed accessors.
 */
using System;
using System.Drawing;
using System.IO;
using WelriTec;
using WelriTec.Core;

[CLSCompliant(false)]
internal class SprmSet : SprmRecord
{
  /// <summary>
  /// Prefix byte read by WriteSegment, giving how many payload bytes followed it.
  /// </summary>
  private byte segmentLength;
  /// <summary>
  /// May stay null until Payload() or SetPayload assigns it, so members that touch it directly
  /// check for null.
  /// </summary>
  protected ByteReader PayloadStore;

  /// <summary>
  /// Creates an empty store on first use, so callers of Payload() never see null.
  /// </summary>
  internal ByteReader Payload()
  {
    if (PayloadStore == null)
      PayloadStore = new ByteReader();

    return PayloadStore;
  }

  /// <summary>
  /// Stores the given reference as the payload, and null resets it so the next Payload() call
  /// creates a fresh empty store.
  /// </summary>
  internal void SetPayload(ByteReader payload)
  {
    PayloadStore = payload;
  }

  internal int PayloadCount()
  {
    return Payload().Count();
  }

  /// <summary>
  /// Adds 1 for the length prefix byte; a 5-byte payload occupies 6 bytes when written.
  /// </summary>
  internal override int TotalCount()
  {
    return 1 + Payload().Length();
  }

  internal bool IsEnabled()
  {
    return false;
  }

  internal void SetEnabled(bool value)
  {
  }

  internal bool IsHidden()
  {
    return false;
  }

  internal void SetHidden(bool value)
  {
  }

  internal bool IsLocked()
  {
    return false;
  }

  internal void SetLocked(bool value)
  {
  }

  internal ushort WordOption18992()
  {
    return PayloadStore.GetWord(18992, (ushort) 0);
  }

  /// <summary>
  /// A value of zero is not written, so an entry that already exists keeps its previous value.
  /// </summary>
  internal void SetWordOption18992(ushort value)
  {
    if (value != 0)
      PayloadStore.SetWord(18992, value);
  }

  internal bool FlagOption2101()
  {
    return Payload().GetFlag(2101, false);
  }

  internal void SetFlagOption2101(bool value)
  {
    Payload().SetFlag(2101, value);
  }

  internal bool FlagOption2102()
  {
    return Payload().GetFlag(2102, false);
  }

  internal void SetFlagOption2102(bool value)
  {
    Payload().SetFlag(2102, value);
  }

  internal bool FlagOption2103()
  {
    return Payload().GetFlag(2103, false);
  }

  internal void SetFlagOption2103(bool value)
  {
    Payload().SetFlag(2103, value);
  }

  internal byte ByteOption10814()
  {
    return Payload().GetByte(10814, (byte) 0);
  }

  internal void SetByteOption10814(byte value)
  {
    Payload().SetByte(10814, value);
  }

  /// <summary>
  /// Returns ushort.MaxValue when the entry is absent, as do codes 19024 and 19025.
  /// </summary>
  internal ushort WordOption19023()
  {
    return Payload().GetWord(19023, ushort.MaxValue);
  }

  internal void SetWordOption19023(ushort value)
  {
    Payload().SetWord(19023, value);
  }

  internal ushort WordOption19024()
  {
    return Payload().GetWord(19024, ushort.MaxValue);
  }

  internal void SetWordOption19024(ushort value)
  {
    Payload().SetWord(19024, value);
  }

  internal ushort WordOption19025()
  {
    return Payload().GetWord(19025, ushort.MaxValue);
  }

  internal void SetWordOption19025(ushort value)
  {
    Payload().SetWord(19025, value);
  }

  internal ushort WordOption19011()
  {
    return Payload().GetWord(19011, (ushort) 1);
  }

  internal void SetWordOption19011(ushort value)
  {
    Payload().SetWord(19011, value);
  }

  internal byte ByteOption10818()
  {
    return Payload().GetByte(10818, (byte) 0);
  }

  internal void SetByteOption10818(byte value)
  {
    Payload().SetByte(10818, value);
  }

  /// <summary>
  /// Any stored byte other than 0 or 255 reads back as red.
  /// </summary>
  internal Color ColorValue()
  {
    byte num = ByteOption10818();
    switch (num)
    {
      case 0:
        return Color.Black;
      case byte.MaxValue:
        return Color.White;
      default:
        return Color.Red;
    }
  }

  /// <summary>
  /// Every color other than black or white is stored as 1, so it reads back from ColorValue as red.
  /// </summary>
  internal void SetColorValue(Color color)
  {
    byte value;
    if (color == Color.Black)
      value = (byte) 0;
    else if (color == Color.White)
    {
      value = byte.MaxValue;
    }
    else
    {
      value = (byte) 1;
    }
    SetByteOption10818(value);
  }

  internal bool FlagOption2104()
  {
    return Payload().GetFlag(2104, false);
  }

  internal void SetFlagOption2104(bool value)
  {
    Payload().SetFlag(2104, value);
  }

  internal bool FlagOption2105()
  {
    return Payload().GetFlag(2105, false);
  }

  internal void SetFlagOption2105(bool value)
  {
    Payload().SetFlag(2105, value);
  }

  internal SprmSet()
  {
  }

  /// <summary>
  /// Expects data[offset] to be the length prefix, which WriteSegment then consumes.
  /// </summary>
  internal SprmSet(byte[] data, int offset)
  {
    WriteSegment(data, offset, data.Length);
  }

  /// <summary>
  /// Parses all of the reader's bytes as entries, with no length prefix.
  /// </summary>
  internal SprmSet(RecordReader reader)
  {
    Payload().Parse(reader.GetBytes(), 0, reader.GetBytes().Length);
  }

  internal SprmSet(byte[] data)
  {
    Payload().Parse(data, 0, data.Length);
  }

  internal override void WriteSegment(byte[] data, int offset, int count)
  {
    // For data {3, a, b, c} at offset 0, the prefix is 3 and the bytes at 1 to 3 are parsed; the
    // count argument is not consulted.
    segmentLength = data[offset];
    ++offset;
    Payload().Parse(data, offset, (int) segmentLength);
  }

  internal override int ReadSegment(byte[] buffer, int offset)
  {
    if (buffer == null)
      throw new ArgumentNullException(BookmarkStart.DecodeString("儋䤝礟䬡娣唥㕧㕩", 1));
    // The prefix is a single byte, so it can only express lengths from 0 to 255.
    byte num = (byte) PayloadStore.Length();
    // The prefix and payload must fit: a 4-byte payload at offset 10 needs a buffer of at least 15
    // bytes.
    if (offset < 0 || offset + (int) num + 1 > buffer.Length)
      throw new ArgumentOutOfRangeException(BookmarkStart.DecodeString("儋䤝礟䬡娣唥㕧㕩", 1));
    buffer[offset++] = num;
    if (PayloadStore != null)
      PayloadStore.Save(buffer, offset);
    // Returns the number of bytes written, prefix included.
    return (int) num + 1;
  }

  /// <summary>
  /// Here length includes the prefix byte: a length of 6 writes prefix 5, then 5 payload bytes, and
  /// returns 6.
  /// </summary>
  internal int WriteTo(BinaryWriter writer, Stream stream, int length)
  {
    if (writer == null)
      throw new ArgumentNullException(BookmarkStart.DecodeString("儋䤝礟䬡娣唥㕧㕩", 7));
    byte num = (byte) (length - 1);
    writer.Write(num);
    if (PayloadStore != null)
      PayloadStore.Save(writer, stream, (int) num);
    return (int) num + 1;
  }

  /// <summary>
  /// Does not create the store, unlike Payload().
  /// </summary>
  internal bool HasItems()
  {
    if (PayloadStore != null && PayloadStore.Count() > 0)
      return true;
    return false;
  }

  /// <summary>
  /// Only this set's entries are looked up in the other set; extra entries in the other set are
  /// caught by the PayloadCount check in HasSameProperties.
  /// </summary>
  public bool IsSameAs(SprmSet other)
  {
    // Starts false, so an empty payload returns false without reaching HasSameProperties.
    bool same = false;
    foreach (SprmEntry entry in Payload())
    {
      int code = entry.Code();
      SprmCompareType compareType;
      // The code selects the value width to compare; for example, 10818 compares as a single byte
      // and 19011 as an unsigned 16-bit value.
      switch (code)
      {
        case 2048:
        case 2049:
        case 2050:
        case 2054:
        case 2058:
        case 2101:
        case 2102:
        case 2103:
        case 2104:
        case 2105:
        case 2106:
        case 2107:
        case 2108:
        case 2132:
        case 2133:
        case 2136:
        case 2138:
        case 2140:
        case 2141:
        case 2165:
        case 2166:
        case 2178:
        case 10351:
        case 10835:
        case 18568:
        case 19041:
          compareType = SprmCompareType.Boolean;
          break;
        case 10764:
        case 10814:
        case 10818:
        case 10824:
          compareType = SprmCompareType.ByteValue;
          break;
        case 18501:
        case 18992:
        case 19011:
        case 19023:
        case 19024:
        case 19025:
        case 19038:
          compareType = SprmCompareType.UShortValue;
          break;
        case 18527:
        case 18534:
        case 18541:
        case 18542:
        case 18547:
        case 18548:
        case 19009:
        case 34880:
          compareType = SprmCompareType.ShortValue;
          break;
        case 26759:
        case 27139:
          compareType = SprmCompareType.IntValue;
          break;
        case 18514:
        case 26736:
          compareType = SprmCompareType.UIntValue;
          break;
        default:
          compareType = SprmCompareType.ByteArray;
          break;
      }
      // A code missing from the other set counts as a mismatch and ends the loop.
      same = other.Payload().Contains(code) && AreEqual(entry, other.Payload().GetEntry(code), compareType);
      if (!same)
        break;
    }
    if (!same)
      return false;
    return HasSameProperties(other);
  }

  /// <summary>
  /// Compares the typed accessors, so an absent entry is compared through its default value, and
  /// also compares both entry counts and total sizes.
  /// </summary>
  private bool HasSameProperties(SprmSet other)
  {
    if (FlagOption2104() == other.FlagOption2104() && FlagOption2102() == other.FlagOption2102() && (WordOption19023() == other.WordOption19023() && FlagOption2103() == other.FlagOption2103()) && (ColorValue() == other.ColorValue() && PayloadCount() == other.PayloadCount() && (ByteOption10814() == other.ByteOption10814() && IsLocked() == other.IsLocked())) && (ByteOption10818() == other.ByteOption10818() && IsEnabled() == other.IsEnabled() && (WordOption19025() == other.WordOption19025() && WordOption18992() == other.WordOption18992())) && (IsHidden() == other.IsHidden() && WordOption19024() == other.WordOption19024() && (WordOption19011() == other.WordOption19011() && FlagOption2105() == other.FlagOption2105()) && TotalCount() == other.TotalCount()))
      return FlagOption2101() == other.FlagOption2101();
    return false;
  }

  /// <summary>
  /// An unrecognized compare type returns false.
  /// </summary>
  private bool AreEqual(SprmEntry first, SprmEntry second, SprmCompareType compareType)
  {
    switch (compareType)
    {
      case SprmCompareType.Boolean:
        return first.BoolValue() == second.BoolValue();
      case SprmCompareType.ByteValue:
        return first.ByteValue() == second.ByteValue();
      case SprmCompareType.UShortValue:
        return first.UShortValue() == second.UShortValue();
      case SprmCompareType.IntValue:
        return first.IntValue() == second.IntValue();
      case SprmCompareType.UIntValue:
        return first.UIntValue() == second.UIntValue();
      case SprmCompareType.ByteArray:
        // Compares over the first entry's data length, byte by byte, and returns at the first
        // difference.
        for (int index = 0; index < first.Data().Length; ++index)
        {
          if (first.Data()[index] != second.Data()[index])
            return false;
        }
        return true;
      case SprmCompareType.ShortValue:
        return first.ShortValue() == second.ShortValue();
      default:
        return false;
    }
  }
}
