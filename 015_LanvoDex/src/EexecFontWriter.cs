/*
 * Rewrites a font program into the owner's Source stream, dropping every entry whose name contains
 * none of the page's collected names. Process copies the source stream byte for byte until it
 * finds the section marker, then builds a filtered copy of the cached font bytes in memory. It
 * stores that copy back in the cache, passes each stored byte through the eexec cipher and writes
 * the result as one binary segment. It then copies the source from its trailer onward. ContainsAny
 * supplies the keep-or-drop test for each entry.
 */
using System.IO;
using System.Text;
using LanvoDex.Actions;

internal class EexecFontWriter : StreamProcessor
{
  public override void Process()
  {
    CacheWrapper cache = this.Owner as CacheWrapper;
    // If the owner is not a CacheWrapper, nothing is written to Source.
    if (cache == null)
      return;
    // Adds NameValue.Empty to the subscribers only when it is absent, so repeated runs never add
    // it twice.
    if (!cache.GetSubscribers().Contains(NameValue.Empty))
      cache.GetSubscribers().Add(NameValue.Empty);
    Stream file = this.Owner.Encoding().txn()[0].abju().__nd4735e3a265e16eee03f5971();
    byte[] buffer;
    using (BinaryReader binaryReader = new BinaryReader(file))
      buffer = binaryReader.ReadBytes((int) file.Length);
    MemoryStream memoryStream = new MemoryStream();
    using (BinaryWriter output = new BinaryWriter(this.Source))
    {
      byte[] sectionStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] blockStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] separatorA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] separatorB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] copyRestA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] copyRestB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] entryStart = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] entryNameEndA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] entryNameEndB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] entryBodyEndA = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] entryBodyEndB = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] entryBodyEndC = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] entryBodyEndD = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] trailerMarker = Encoding.ASCII.GetBytes(PdfNamedAction.b("", 8));
      byte[] segmentHeader = new byte[2]{ (byte) 128, (byte) 1 };
      byte[] entryBuffer = new byte[65535];
      int entryLength = 0;
      byte[] fontBytes = ((DocumentFont) cache.GetSourceState()).FontData().adjg();
      for (int index = 0; index < buffer.Length; ++index)
      {
        output.Write(buffer[index]);
        // Each byte is written before the test, so only the remaining marker bytes are written
        // next; the last byte is never treated as a marker start.
        if (index == buffer.Length - 1 || !ByteArrayHelper.MatchesAt(buffer, index, sectionStart))
          continue;
        output.Write(buffer, index + 1, sectionStart.Length - 1);
        // With a 6-byte marker found at index 10, byte 10 is already out, bytes 11 to 15 are
        // written here, and index becomes 16.
        index += sectionStart.Length;
        // Up to two separator bytes after the marker are copied, so a one- or two-byte line ending
        // passes through.
        for (int count = 0; count < 2; ++count)
        {
          if (ByteArrayHelper.MatchesAt(buffer, index, separatorA) || ByteArrayHelper.MatchesAt(buffer, index, separatorB))
          {
            output.Write(buffer[index]);
            ++index;
          }
        }
        using (BinaryWriter fontWriter = new BinaryWriter(memoryStream))
        {
          int position = 0;
          while (position < fontBytes.Length)
          {
            // Bytes outside a block go straight to the filtered copy; from the block marker on,
            // entries are filtered one by one.
            if (!ByteArrayHelper.MatchesAt(fontBytes, position, blockStart))
            {
              fontWriter.Write(fontBytes[position]);
            }
            else
            {
              while (!ByteArrayHelper.MatchesAt(fontBytes, position, separatorA) && !ByteArrayHelper.MatchesAt(fontBytes, position, separatorB))
              {
                fontWriter.Write(fontBytes[position]);
                ++position;
              }
              for (int count = 0; count < 2; ++count)
              {
                if (ByteArrayHelper.MatchesAt(fontBytes, position, separatorA) || ByteArrayHelper.MatchesAt(fontBytes, position, separatorB))
                {
                  fontWriter.Write(fontBytes[position]);
                  ++position;
                }
              }
              while (position < fontBytes.Length)
              {
                // Once a copy-rest marker is reached, everything left is copied unchanged and the
                // scan ends.
                if (ByteArrayHelper.MatchesAt(fontBytes, position, copyRestA) || ByteArrayHelper.MatchesAt(fontBytes, position, copyRestB))
                {
                  fontWriter.Write(fontBytes, position, fontBytes.Length - position);
                  position += fontBytes.Length - position;
                  break;
                }
                // Bytes between entries are skipped, not copied.
                if (!ByteArrayHelper.MatchesAt(fontBytes, position, entryStart))
                {
                  ++position;
                  continue;
                }
                StringBuilder stringBuilder = new StringBuilder();
                entryLength = 0;
                // The entry's leading bytes are buffered and also collected as text, one char per
                // byte, for the name test.
                while (!ByteArrayHelper.MatchesAt(fontBytes, position, entryNameEndA) && !ByteArrayHelper.MatchesAt(fontBytes, position, entryNameEndB))
                {
                  entryBuffer[entryLength++] = fontBytes[position];
                  stringBuilder.Append((char) fontBytes[position]);
                  ++position;
                }
                // An entry is kept when any page name occurs anywhere in its text, not only as an
                // exact match.
                bool keep = this.ContainsAny(stringBuilder.ToString(), cache.GetPageBuffer());
                while (!ByteArrayHelper.MatchesAt(fontBytes, position, entryBodyEndA) && !ByteArrayHelper.MatchesAt(fontBytes, position, entryBodyEndB) && !ByteArrayHelper.MatchesAt(fontBytes, position, entryBodyEndC) && !ByteArrayHelper.MatchesAt(fontBytes, position, entryBodyEndD))
                {
                  if (keep)
                    entryBuffer[entryLength++] = fontBytes[position];
                  ++position;
                }
                if (keep)
                {
                  entryBuffer[entryLength++] = fontBytes[position];
                  entryBuffer[entryLength++] = fontBytes[position + 1];
                  entryBuffer[entryLength++] = fontBytes[position + 2];
                }
                // The three bytes at the end marker are always skipped, and are copied above only
                // for kept entries.
                position += 3;
                for (int count = 0; count < 2; ++count)
                {
                  if (ByteArrayHelper.MatchesAt(fontBytes, position, separatorA) || ByteArrayHelper.MatchesAt(fontBytes, position, separatorB))
                  {
                    if (keep)
                      entryBuffer[entryLength++] = fontBytes[position];
                    ++position;
                  }
                }
                // A dropped entry leaves no bytes at all, so the filtered font is shorter by its
                // whole length.
                if (keep)
                  fontWriter.Write(entryBuffer, 0, entryLength);
              }
            }
            // This step also runs after a block has been processed, moving one byte past where the
            // inner loops stopped.
            ++position;
          }
        }
        // The filtered bytes replace the cached font data, which is then read back for the cipher
        // pass.
        cache.FontData().adjh(memoryStream.ToArray());
        Type1Cipher cipher = new Type1Cipher(Type1Cipher.Mode.Eexec);
        byte[] encrypted = new byte[cache.FontData().adjg().Length];
        for (int i = 0; i < cache.FontData().adjg().Length; ++i)
          encrypted[i] = cipher.Decrypt(cache.FontData().adjg()[i]);
        // PFB binary segment header: bytes 128 and 2, then the length as four little-endian bytes.
        output.Write((byte) 128);
        output.Write((byte) 2);
        // For a length of 300 (0x12C), the bytes written are 0x2C, 0x01, 0 and 0.
        output.Write((byte) encrypted.Length);
        output.Write((byte) (encrypted.Length >> 8));
        output.Write((byte) (encrypted.Length >> 16));
        output.Write((byte) (encrypted.Length >> 24));
        output.Write(encrypted);
        // The source bytes between the section and the trailer marker are skipped, because the new
        // segment stands in for them.
        while (index != buffer.Length - 1 && !ByteArrayHelper.MatchesAt(buffer, index, trailerMarker))
          ++index;
        // If an ASCII segment header (128, 1) starts six bytes earlier, index moves back so that
        // header and its 4-byte length are copied too.
        if (ByteArrayHelper.MatchesAt(buffer, index - 6, segmentHeader))
          index -= 6;
        output.Write(buffer, index, buffer.Length - index);
        // Only the first section marker is handled; the rest of the source is already written.
        break;
      }
    }
  }

  /// <summary>
  /// Returns true as soon as one name occurs as a substring of text; with an empty set it returns
  /// false.
  /// </summary>
  private bool ContainsAny(string text, StringSet2 names)
  {
    bool flag = false;
    foreach (string current in names)
    {
      if (text.IndexOf(current) != -1)
      {
        flag = true;
        break;
      }
    }
    return flag;
  }
}
