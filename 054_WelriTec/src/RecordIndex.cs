/*
 * Holds drawing properties in a table sorted by id, and reads them from or writes them to a
 * stream. LoadRecords parses 6-byte headers until the given length is used up, then reads each
 * binary payload stored after the header block. ReadEntries writes all headers in key order, then
 * the payloads. Keys that arrive out of order are raised by 10000 on load and lowered again on
 * write, so sorted order keeps stream order.
 */
using System;
using System.Collections.Generic;
using System.IO;

internal class RecordIndex : SortedList<int, EscherPropertyBase>
{
  public const int Value128 = 128;
  public const uint EmusPerPoint = 12700;
  public const float PointsPerPixel = 0.75f;
  public const uint HighByteMask = 4278190080;
  public const uint Hex80000 = 524288;
  public const uint Hex100010 = 1048592;
  public const uint Hex100000 = 1048576;
  public const uint Hex200020 = 2097184;
  public const uint Hex200000 = 2097152;
  public const uint Hex20000 = 131072;
  public const uint Hex40000 = 262144;
  public const uint Hex10001 = 65537;
  public const uint HexFFFF8000 = 4294934528;
  public const uint Value655 = 655;
  public const uint Value64226 = 64226;
  public const uint Value1310 = 1310;
  public const uint Hex60004 = 393220;
  public const uint Hex60006 = 393222;
  public const uint Hex10000 = 65536;
  /// <summary>
  /// Key of the previously parsed header, used to spot a key lower than the one before it.
  /// </summary>
  private int lastKey;
  public RecordIndex()
  {
  }
  internal void AddEntry(EscherPropertyBase entry)
  {
    Add(entry.Id(), entry);
  }
  /// <summary>
  /// Returns the number of bytes written, counted from the stream position on entry.
  /// </summary>
  internal int ReadEntries(Stream stream)
  {
    int start = (int) stream.Position;
    foreach (EscherPropertyBase entry in Values)
    {
      if (entry.Id() <= 10000)
      {
        entry.Write(stream);
      }
      else
      {
        // Cloning leaves the stored key unchanged while the written id drops by 10000, e.g. 10200
        // is written as 200.
        EscherPropertyBase copy = entry.Clone();
        copy.Id(copy.Id() - 10000);
        copy.Write(stream);
      }
    }
    foreach (EscherPropertyBase entry in Values)
    {
      BinaryBlip blip = entry as BinaryBlip;
      if (blip != null)
        blip.WriteData(stream);
    }
    return (int) (stream.Position - start);
  }
  internal void LoadRecords(Stream stream, int offset, int length)
  {
    // End of the header block. Each binary entry moves it back by its payload size, since payloads
    // follow all headers.
    long num = stream.Position + length;
    while (stream.Position < num)
    {
      byte[] numArray = new byte[4];
      if (stream.Read(numArray, 0, 2) != 2)
        throw new InvalidDataException();
      int int16 = BitConverter.ToInt16(numArray, 0);
      // E.g. header 0x8105 gives key 261 with the binary-data bit set.
      int key = int16 & 16383;
      bool isBlipId = (int16 & 16384) != 0;
      bool hasBinaryData = (int16 & 32768) != 0;
      if (stream.Read(numArray, 0, 4) != 4)
        throw new InvalidDataException();
      uint size = BitConverter.ToUInt32(numArray, 0);
      if (hasBinaryData)
      {
        if (size > num - stream.Position)
          throw new InvalidDataException();
        Add(key, new BinaryBlip(key, isBlipId, (int) size));
        num -= size;
        this.lastKey = key;
      }
      else
      {
        // E.g. keys 300 then 200: 200 is stored as 10200, which sorts after 300.
        if (key < this.lastKey)
        {
          this.lastKey = key;
          key += 10000;
        }
        else
        {
          this.lastKey = key;
        }
        Add(key, new FlaggedRecord(key, isBlipId, size));
      }
    }
    // Payloads are read in ascending key order.
    foreach (EscherPropertyBase entry in Values)
    {
      BinaryBlip blip = entry as BinaryBlip;
      if (blip != null)
        blip.ReadData(stream);
    }
  }
  internal List<EscherPropertyBase> CollectMatching()
  {
    List<EscherPropertyBase> list = new List<EscherPropertyBase>();
    foreach (EscherPropertyBase entry in Values)
    {
      if (entry.Id() < 118 && entry.Id() != 4)
        list.Add(entry);
    }
    return list;
  }
}
