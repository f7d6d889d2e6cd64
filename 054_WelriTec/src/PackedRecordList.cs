/*
 * Converts between a byte buffer taken from a WordSprm and three arrays: payload words, 16-bit
 * codes, and one PackedEntry per code. Parse reads a payload count byte, the payload words, an
 * entry count byte, the codes and then the entries. CopyTo builds a new buffer in the same order
 * and passes it to the SprmCollection at the given index. Each read or write step first compares
 * the buffer length with the region it needs and skips the step when the buffer is too short.
 */
using System;
using System.Windows.Forms;

[CLSCompliant(false)]
internal class PackedRecordList
{
    private byte entryCount;
    private byte[] buffer;
    private byte payloadCount;
    private int offset;

    internal byte EntryCount
    {
        get
        {
            return entryCount;
        }
    }

    internal short[] Codes
    {
        get
        {
            return codes;
        }
    }

    internal short[] PayloadWords
    {
        get
        {
            return payloadWords;
        }

        set
        {
            payloadWords = value;
        }
    }

    internal PackedEntry[] Entries
    {
        get
        {
            return entries;
        }
    }

    private short[] codes = new short[0];
    private short[] payloadWords = new short[0];
    private PackedEntry[] entries = new PackedEntry[0];

    /// <summary>
    /// Every slot in entries stays null until it is filled. CopyTo calls umu on each slot, so all
    /// slots must be set before it runs.
    /// </summary>
    internal PackedRecordList(byte size)
    {
        this.entryCount = size;
        codes = new short[size];
        entries = new PackedEntry[size];
    }

    internal PackedRecordList(SprmCollection sprms, int start)
    {
        Parse(sprms[start]);
    }

    internal PackedRecordList(WordSprm sprm)
    {
        Parse(sprm);
    }

    internal void CopyTo(SprmCollection sprms, int start)
    {
        // A new buffer is made on every call, sized from the current payload words and entry
        // count, and it replaces any buffer kept from Parse.
        bool resized = PrepareBuffer();
        if (buffer == null)
        {
            return;
        }

        WritePayloadWords();
        if (resized)
        {
            WriteCodes();
            WriteEntries();
        }

        sprms.__n5feceb66ffc86f38d952786c(start, buffer);
    }

    private void Parse(WordSprm sprm)
    {
        buffer = sprm.ReadBytes();
        // With no bytes, the arrays keep the empty values from their field initialisers.
        if (buffer == null)
        {
            return;
        }
        ReadHeader();
        ReadPayloadWords();
        ReadCodes();
        ReadEntries();
    }

    private void ReadHeader()
    {
        // Byte 0 is the payload word count. Offset changes only when payload words exist, so with
        // none the entry count sits at byte 1 and the codes start at byte 2.
        payloadCount = buffer[0];
        offset = 0;
    }

    private void ReadPayloadWords()
    {
        if (payloadCount <= 0)
        {
            return;
        }

        // For example, with 2 payload words and 3 entries: the words take bytes 1 to 4 and offset
        // is 4, the entry count is at byte 5, the codes take bytes 6 to 11, and the entries start
        // at byte 12.
        offset = payloadCount * 2;
        payloadWords = new short[payloadCount];

        // If the buffer ends inside the payload region, the new words array keeps its zeros.
        if (buffer.Length <= offset)
        {
            return;
        }

        Buffer.BlockCopy(buffer, 1, payloadWords, 0, payloadCount * 2);
    }

    private void ReadCodes()
    {
        // The entry count and the arrays are reset only when the count byte exists; otherwise
        // entryCount keeps its earlier value.
        if (buffer.Length > offset + 1)
        {
            entryCount = buffer[offset + 1];
            codes = new short[entryCount];
            entries = new PackedEntry[entryCount];
        }

        if (buffer.Length <= offset + entryCount * 2 + 1)
        {
            return;
        }

        Buffer.BlockCopy(buffer, offset + 2, codes, 0, entryCount * 2);
    }

    private void ReadEntries()
    {
        if (buffer.Length <= offset + (entryCount + 1) * 2)
        {
            return;
        }

        int position = (entryCount + 1) * 2;
        for (int i = 0; i < entryCount; i++)
        {
            entries[i] = new PackedEntry(buffer[position + offset]);
            position++;
        }
    }

    private bool PrepareBuffer()
    {
        // A null payloadWords counts as zero words, and the count is kept in a single byte.
        int count = payloadWords != null ? payloadWords.Length : 0;
        payloadCount = (byte)count;
        offset = payloadCount * 2;
        int length = (payloadCount + 1) * 2;
        // Each entry takes 2 code bytes plus PackedEntry.umq bytes on top of the 2-byte count area
        // and the payload words.
        length += entryCount * (2 + PackedEntry.umq);
        if (length == 0)
        {
            return false;
        }
        buffer = new byte[length];
        return true;
    }

    private void WritePayloadWords()
    {
        if (buffer.Length <= offset)
        {
            return;
        }

        if (payloadCount <= 0)
        {
            return;
        }

        // With no payload words, byte 0 stays 0 from the new array, and Parse reads that back as a
        // count of zero.
        buffer[0] = payloadCount;
        Buffer.BlockCopy(payloadWords, 0, buffer, 1, offset);
    }

    private void WriteCodes()
    {
        if (buffer.Length <= offset + entryCount * 2 + 1)
        {
            return;
        }

        buffer[offset + 1] = entryCount;
        Buffer.BlockCopy(codes, 0, buffer, offset + 2, entryCount * 2);
    }

    private void WriteEntries()
    {
        if (buffer.Length <= offset + entryCount * (2 + PackedEntry.umq) + 1)
        {
            return;
        }

        // Entries start right after the codes, at offset plus (entryCount + 1) * 2, and each one
        // advances umq bytes.
        int position = (entryCount + 1) * 2;
        for (int i = 0; i < entryCount; i++)
        {
            buffer[offset + position] = entries[i].umu();
            position += PackedEntry.umq;
        }
    }
}
