/*
 * Parses a string table split across a list of byte arrays, each array continuing where the
 * previous one ended. The first array holds a 32-bit string count at offset 4, and the strings
 * start at offset 8. Each string is decoded to UTF-16 text and stored in the context's entry table
 * at its position, with its run bytes if it has any; extension bytes are skipped. Any failure,
 * including running past the last array, is rethrown as a CriteriaException.
 */
using System;
using System.Collections;
using System.Text;

internal class ContinueRecordReader
{
  internal ContinueRecordReader()
  {
  }

  internal static void ReadStringRecords(ArrayList records, WorkbookContext context)
  {
    int exceptionKey = 14;
    try
    {
      byte[] chars = null;
      byte[] runs = null;
      string text = null;
      byte[] record = (byte[]) records[0];
      int count = BitConverter.ToInt32(record, 4);
      int recordIndex = 0;
      int offset = 8;
      EntryTable2 table = context.rdt;
      for (int index = 0; index < count; ++index)
      {
        // A string header that would start at the end of an array begins at offset 0 of the next
        // one.
        if (offset >= record.Length)
        {
          ++recordIndex;
          offset = 0;
          record = (byte[]) records[recordIndex];
        }
        int charCount = BitConverter.ToUInt16(record, offset);
        // Only flag bits 0, 2 and 3 are kept. Bit 0 clear means one byte per character, bit 3 adds
        // a 16-bit run count at 4 bytes per run, and bit 2 adds a 32-bit extension length.
        int flags = record[offset + 2] & 13;
        offset += 3;
        bool compressed = (flags & 1) == 0;
        int extSize = 0;
        int runSize = 0;
        if ((flags & 8) != 0)
        {
          runSize = BitConverter.ToUInt16(record, offset) * 4;
          offset += 2;
        }
        if ((flags & 4) != 0)
        {
          extSize = BitConverter.ToInt32(record, offset);
          offset += 4;
        }
        if (charCount == 0)
        {
          // A zero-length string still takes its index, and its run and extension bytes are
          // skipped within the current array.
          RecordKey emptyKey = new RecordKey("", 0);
          table.InsertAt(emptyKey, index);
          offset += extSize + runSize;
          continue;
        }
        chars = new byte[charCount * 2];
        int destIndex = 0;
        while (charCount > 0)
        {
          int available = record.Length - offset;
          if (compressed)
          {
            // Each one-byte character fills the low byte of a UTF-16 slot. For example, 10
            // characters with 4 bytes left copy into slots 0, 2, 4 and 6, leaving charCount 6 and
            // destIndex 8.
            if (available < charCount)
            {
              for (int charIndex = 0; charIndex < available; ++charIndex)
                chars[destIndex + 2 * charIndex] = record[charIndex + offset];
              charCount -= available;
              destIndex += available * 2;
              ++recordIndex;
              record = (byte[]) records[recordIndex];
              // Characters continued in the next array start with a flag byte whose bit 0 can
              // switch the character width, so reading resumes at offset 1.
              compressed = (record[0] & 1) == 0;
              offset = 1;
            }
            else
            {
              for (int charIndex = 0; charIndex < charCount; ++charIndex)
                chars[destIndex + 2 * charIndex] = record[charIndex + offset];
              offset += charCount;
              charCount = 0;
            }
          }
          else
          {
            int byteCount = charCount + charCount;
            if (available < byteCount)
            {
              Array.Copy((Array) record, offset, (Array) chars, destIndex, available);
              // With two-byte characters, available/2 characters count as consumed.
              charCount -= available / 2;
              destIndex += available;
              ++recordIndex;
              record = (byte[]) records[recordIndex];
              compressed = (record[0] & 1) == 0;
              offset = 1;
            }
            else
            {
              Array.Copy((Array) record, offset, (Array) chars, destIndex, byteCount);
              offset += byteCount;
              charCount = 0;
            }
          }
        }
        text = Encoding.Unicode.GetString(chars);
        if (runSize > 0)
        {
          runs = new byte[runSize];
          destIndex = 0;
          while (runSize > 0)
          {
            // Run bytes carry on in the next array at offset 0, with no flag byte.
            int available = record.Length - offset;
            if (available < runSize)
            {
              Array.Copy((Array) record, offset, (Array) runs, destIndex, available);
              runSize -= available;
              destIndex += available;
              ++recordIndex;
              record = (byte[]) records[recordIndex];
              offset = 0;
            }
            else
            {
              Array.Copy((Array) record, offset, (Array) runs, destIndex, runSize);
              offset += runSize;
              runSize = 0;
            }
          }
          // Strings with runs go through AddEntry with the raw run bytes; plain strings become a
          // RecordKey with 0.
          table.AddEntry(text, index, runs);
        }
        else
        {
          RecordKey key = new RecordKey(text, 0);
          table.InsertAt(key, index);
        }
        // Extension bytes are skipped rather than stored, but they can still span arrays.
        while (extSize > 0)
        {
          int available = record.Length - offset;
          if (available < extSize)
          {
            extSize -= available;
            ++recordIndex;
            record = (byte[]) records[recordIndex];
            offset = 0;
          }
          else
          {
            offset += extSize;
            extSize = 0;
          }
        }
      }
    }
    catch
    {
      throw new CriteriaException(StatusCode.PolishStringIsTooLong, MellaRio.Core.Spreadsheet.Collections.RecordTableEnumerator.b("\0\bwatjh~cFjngr~{i~\u0006\u0001\u0006L\n\u0001U\u007F\u007FwrV|qt\u007F{bu{zpn6", exceptionKey));
    }
  }
}
