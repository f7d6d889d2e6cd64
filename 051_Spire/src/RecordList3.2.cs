/*
 * Keeps an ordered list of named RecordItem entries and writes a single entry's name to a stream.
 * When the 8224-byte block limit would be exceeded, the name is split across extra headers. The
 * running block size and the index of the next extra header live in the shared WriteState, so
 * entries written one after another fill the same block. TryFindByName is a binary search that
 * expects the list to be sorted by name first.
 */
using System;
using System.Collections;
using System.IO;
using System.Text;

internal class RecordList3 : IEnumerable
{
    /// <summary>
    /// Shared with the caller; WriteEntry reads and updates its running record size and its
    /// continue index.
    /// </summary>
    private WriteState state;
    private ArrayList items = new ArrayList();

    public RecordList3(WriteState state)
    {
        this.state = state;
    }

    public IEnumerator GetEnumerator()
    {
        return this.items.GetEnumerator();
    }

    public int Add(RecordItem item)
    {
        return this.items.Add(item);
    }

    public void RemoveAt(int index)
    {
        this.items.RemoveAt(index);
    }

    public void Insert(int index, RecordItem item)
    {
        this.items.Insert(index, item);
    }

    /// <summary>
    /// On success, index receives the stored index of the first item with that name; on failure it
    /// receives the position where the name would be inserted.
    /// </summary>
    public bool TryFindByName(string name, ref int index)
    {
        bool found = false;
        int low = 0;
        int high = this.GetCount() - 1;
        while (low <= high)
        {
            // Shift binds looser than addition, so this is (low + high) / 2.
            int middle = low + high >> 1;
            int comparison = string.Compare(this[middle].GetName(), name);
            // On a match the search keeps moving left, so duplicate names resolve to the first of
            // them.
            if (comparison >= 0)
            {
                high = middle - 1;
                if (comparison == 0)
                {
                    found = true;
                    low = middle;
                }
            }
            else
            {
                low = middle + 1;
            }
        }
        // Example: with names a, b, b, c and a search for b, middle 1 matches, high becomes 0 and
        // low 1, so the result is 1; an empty list skips the loop and yields 0 and false.
        index = low;
        if (found)
        {
            // This is the item's own GetIndex value, not its position in the list.
            index = this[index].GetIndex();
        }
        return found;
    }

    public void SortByName()
    {
        // NameComparer orders names without regard to case.
        this.items.Sort(new RecordList3.NameComparer());
    }

    private void WriteContinueHeader(Stream stream)
    {
        byte[] array = null;
        RecordHeader header;
        header.Type = 60;
        // Each call takes the next precomputed size and advances the index, so WriteState needs
        // one size for every extra header written.
        header.Length = (ushort)this.state.GetContinueSizes()[this.state.GetContinueIndex()];
        WriteState writeState = this.state;
        writeState.SetContinueIndex(writeState.GetContinueIndex() + 1);
        array = RecordHeader.ToBytes(header);
        stream.Write(array, 0, array.Length);
    }

    public void WriteEntry(int index, Stream stream)
    {
        int flag = 0;
        string text = this[index].GetName();
        int length = text.Length;
        // The entry is a 2-byte character count, one options byte of 1 and then UTF-16
        // little-endian characters; for abc that is 2 + 1 + 6 = 9 bytes.
        int remaining = length * 2 + 3;
        byte options = 1;
        ushort charCount = 0;
        byte[] bytes = null;
        UnicodeEncoding unicodeEncoding = new UnicodeEncoding();
        // If the entry fits in what is left of the current block, it is written there and added to
        // the running size.
        if (this.state.GetRecordSize() + remaining <= 8224)
        {
            // The cast keeps only the low 16 bits when a name has more than 65535 characters.
            charCount = (ushort)text.Length;
            bytes = BitConverter.GetBytes(charCount);
            stream.Write(bytes, 0, bytes.Length);
            bytes = BitConverter.GetBytes((short)options);
            // BitConverter gives the low byte first on little-endian machines, so writing one byte
            // keeps just the options value.
            stream.Write(bytes, 0, 1);
            bytes = unicodeEncoding.GetBytes(text);
            stream.Write(bytes, 0, remaining - 3);
            this.state.SetRecordSize(this.state.GetRecordSize() + remaining);
            return;
        }
        // If the entry does not fit, a new block is started and its running size goes back to 0.
        this.WriteContinueHeader(stream);
        this.state.SetRecordSize(0);
        if (remaining <= 8224)
        {
            charCount = (ushort)text.Length;
            bytes = BitConverter.GetBytes(charCount);
            stream.Write(bytes, 0, bytes.Length);
            bytes = BitConverter.GetBytes((short)options);
            stream.Write(bytes, 0, 1);
            bytes = unicodeEncoding.GetBytes(text);
            stream.Write(bytes, 0, remaining - 3);
            this.state.SetRecordSize(this.state.GetRecordSize() + remaining);
            return;
        }
        // If the name is longer than a whole block, the first block takes the 3 prefix bytes plus
        // 8221 text bytes, 8224 in all. Each further block starts with one zero flag byte followed
        // by up to 8223 bytes.
        charCount = (ushort)text.Length;
        bytes = BitConverter.GetBytes(charCount);
        stream.Write(bytes, 0, bytes.Length);
        bytes = BitConverter.GetBytes((short)options);
        stream.Write(bytes, 0, 1);
        bytes = unicodeEncoding.GetBytes(text);
        stream.Write(bytes, 0, 8221);
        remaining -= 8221;
        flag = 0;
        while (remaining > 8224)
        {
            this.WriteContinueHeader(stream);
            bytes = BitConverter.GetBytes(flag);
            // Only the first of the four bytes of the int flag goes into the stream.
            stream.Write(bytes, 0, 1);
            bytes = unicodeEncoding.GetBytes(text);
            stream.Write(bytes, 0, 8223);
            remaining -= 8223;
        }
        if (remaining <= 0)
        {
            return;
        }
        this.WriteContinueHeader(stream);
        bytes = BitConverter.GetBytes(flag);
        stream.Write(bytes, 0, 1);
        bytes = unicodeEncoding.GetBytes(text);
        stream.Write(bytes, 0, remaining);
    }

    public int GetCount()
    {
        return this.items.Count;
    }

    public RecordItem this[int index]
    {
        get
        {
            // Returns null when the entry at that position is not a RecordItem.
            return this.items[index] as RecordItem;
        }
        set
        {
            this.items[index] = value;
        }
    }

    public WriteState GetState()
    {
        return this.state;
    }

    private class NameComparer : IComparer
    {
        int IComparer.Compare(object x, object y)
        {
            // Uses the case-insensitive, culture-sensitive overload of string.Compare.
            return string.Compare((x as RecordItem).GetName(), (y as RecordItem).GetName(), true);
        }
    }
}
