using System;
using System.Collections;
using System.IO;
using System.Text;

/// <summary>
/// Keeps the text of a document together with its runs, their stream positions and their encodings.
/// </summary>
internal class TextLayout
{
    /// <summary>
    /// The stream position of each run.
    /// </summary>
    private ArrayList positions;

    /// <summary>
    /// The text offset where each run starts, followed by the end of the text.
    /// </summary>
    internal ArrayList offsets;

    /// <summary>
    /// For each run, true if its characters are stored as single bytes; else false.
    /// </summary>
    private ArrayList compressedFlags;

    /// <summary>
    /// The entry tables of the record.
    /// </summary>
    private ArrayList tables;

    /// <summary>
    /// The distinct font entries referenced by the runs.
    /// </summary>
    private ArrayList fontEntries;

    /// <summary>
    /// For each run, the index of its font entry, or -1.
    /// </summary>
    private ArrayList fontIndices;

    /// <summary>
    /// The distinct color entries referenced by the runs.
    /// </summary>
    private ArrayList colorEntries;

    /// <summary>
    /// For each run, the index of its color entry, or -1.
    /// </summary>
    private ArrayList colorIndices;

    /// <summary>
    /// Elements whose offsets follow the text.
    /// </summary>
    private ArrayList runs;

    /// <summary>
    /// The actual string.
    /// </summary>
    internal string text;

    /// <summary>
    /// Elements whose offsets follow the text.
    /// </summary>
    internal ArrayList Runs
    {
        get
        {
            return this.runs;
        }
    }

    /// <summary>
    /// Returns a copy of the text.
    /// </summary>
    public string GetText()
    {
        return (string)(this.text).Clone();
    }

    /// <summary>
    /// Returns the ending offset of the text.
    /// </summary>
    public long GetLastOffset()
    {
        // tests if there's no sub-range at all.
        if (this.offsets.Count == 0)
            return 0;
        else
            return (long)this.offsets[this.offsets.Count - 1];
    }

    internal bool isFirstWrite = true;

    /// <summary>
    /// The constructor of the current class.
    /// Initializes all of the instances of this class.
    /// </summary>
    public TextLayout()
    {
        this.positions = new ArrayList();
        this.offsets = new ArrayList();
        this.compressedFlags = new ArrayList();
        this.tables = new ArrayList();
        this.fontEntries = new ArrayList();
        this.fontIndices = new ArrayList();
        this.colorEntries = new ArrayList();
        this.colorIndices = new ArrayList();
        this.runs = new ArrayList();
    }

    /// <summary>
    /// Reset all the values.
    /// </summary>
    private void Reset()
    {
        this.positions.Clear();
        this.offsets.Clear();
        this.compressedFlags.Clear();
        this.tables.Clear();
        this.fontEntries.Clear();
        this.fontIndices.Clear();
        this.colorEntries.Clear();
        this.colorIndices.Clear();
    }

    /// <summary>
    /// Inserts a string into the text and moves the offsets after it.
    /// </summary>
    /// <param name="position">The text offset of the new string.</param>
    /// <param name="value">The new string.</param>
    /// <param name="compressed">True if the new string is stored as single bytes; else false.</param>
    public void InsertText(long position, string value, bool compressed)
    {
        this.text = this.text.Insert((int)position, value);

        /*Locates the subrange into which the new string is inserted.*/
        int index = this.offsets.BinarySearch(position);
        if (index < 0)
            index = ~index - 1;
        else if (index == this.offsets.Count - 1)
            index--;

        if ((bool)this.compressedFlags[index] != compressed)
        {
            if (index + 1 >= this.offsets.Count - 1)
            {
                this.fontIndices.Insert(index, this.fontIndices[index]);
                this.colorIndices.Insert(index, this.colorIndices[index]);
                this.offsets.Insert(index + 1, position);
                this.compressedFlags.Insert(index + 1, compressed ? (bool)this.compressedFlags[index] : false);
                this.offsets[index + 2] = (long)(this.offsets[index + 2]) + value.Length;
            }
            else
            {
                this.fontIndices.Insert(index, this.fontIndices[index]);
                this.colorIndices.Insert(index, this.colorIndices[index]);

                this.offsets.Insert(index + 1, position);
                this.compressedFlags.Insert(index + 1, compressed ? (bool)this.compressedFlags[index] : false);

                for (int next = index + 2; next < this.offsets.Count; next++)
                {
                    this.offsets[next] = (long)(this.offsets[next]) + value.Length;
                }
            }
        }
        else if (index + 1 >= this.offsets.Count - 1)
        {
            this.offsets[index + 1] = (long)(this.offsets[index + 1]) + value.Length;
        }
        else
        {
            for (int next = index + 1; next < this.offsets.Count; next++)
            {
                this.offsets[next] = (long)(this.offsets[next]) + value.Length;
            }
        }

        /*Moves the offsets of the upper layer(s).*/
        foreach (ObjectBase element in this.runs)
        {
            this.ShiftOffsets(element.GetOffsets(), position, value.Length);
        }
    }

    /// <summary>
    /// Moves the offsets that follow a position.
    /// </summary>
    /// <param name="list">The offset list.</param>
    /// <param name="position">The position of the change.</param>
    /// <param name="length">The length to add.</param>
    private void ShiftOffsets(ArrayList list, long position, long length)
    {
        int index = list.BinarySearch(position);
        if (index < 0)
            index = ~index - 1;

        if (index + 1 >= list.Count - 1)
        {
            list[index + 1] = (long)(list[index + 1]) + length;
            return;
        }

        for (int next = index + 1; next < list.Count; next++)
        {
            list[next] = (long)(list[next]) + length;
        }
    }

    /// <summary>
    /// Appends a string to the text and to the last run.
    /// </summary>
    /// <param name="value">The string to append.</param>
    internal void AppendText(string value)
    {
        if (this.isFirstWrite)
        {
            this.text = value;
            this.offsets[this.offsets.Count - 1] = (long)value.Length;
            this.isFirstWrite = false;
        }
        else
        {
            this.text += value;
            this.offsets[this.offsets.Count - 1] = (long)(this.offsets[this.offsets.Count - 1]) + value.Length;
        }
    }

    /// <summary>
    /// Tests whether every character of the text fits into a single byte.
    /// </summary>
    /// <returns>Returns false if a character is above 0xff; else true.</returns>
    private bool IsSingleByte()
    {
        byte[] bytes = System.Text.Encoding.Unicode.GetBytes(this.text);
        for (int index = 0; index < bytes.Length; index += 2)
        {
            int character = (bytes[index + 1] << 8 | bytes[index]);
            if (character > 0xff)
                return false;
        }
        return true;
    }

    /// <summary>
    /// Writes the text and its runs to the streams.
    /// </summary>
    /// <param name="streams">The streams.</param>
    public void Write(DocumentStreams streams)
    {
        /*Stores every run as two-byte characters if one character needs it.*/
        if (!this.IsSingleByte())
        {
            for (int index = 0; index < this.compressedFlags.Count; index++)
            {
                this.compressedFlags[index] = false;
            }
        }

        BlockRecord block = new BlockRecord(0);
        streams.SecondaryWriter.BaseStream.Position = (long)this.positions[0];
        this.positions.Clear();

        for (int index = 0; index < this.offsets.Count - 1; index++)
        {
            block.GetOffsets().Add(this.offsets[index]);
            this.positions.Add(streams.SecondaryWriter.BaseStream.Position);
            long start = (long)this.offsets[index];
            long length = (long)this.offsets[index + 1] - (long)this.offsets[index];
            string part = this.text.Substring((int)start, (int)length);

            if ((bool)this.compressedFlags[index])
                streams.SecondaryWriter.Write(System.Text.Encoding.GetEncoding(1252).GetBytes(part));
            else
                streams.SecondaryWriter.Write(System.Text.Encoding.Unicode.GetBytes(part));

            LineCursor cursor = new LineCursor();
            cursor.SetCompressed((bool)this.compressedFlags[index]);
            cursor.SetOffset((long)this.positions[index]);
            if (cursor.IsCompressed())
                cursor.SetOffset(cursor.GetOffset() * 2);

            RunEntry entry = new RunEntry();
            entry.SetHasKey(false);
            entry.SetCursor(cursor);
            if ((int)this.fontIndices[index] != -1)
            {
                entry.SetHasKey(true);
                entry.SetKey((ItemKey)(FontEntry)this.fontEntries[(int)this.fontIndices[index]]);
            }
            else if ((int)this.colorIndices[index] != -1)
            {
                entry.SetHasKey(true);
                entry.SetKey((ItemKey)(ColorEntry)this.colorEntries[(int)this.colorIndices[index]]);
            }
            block.GetEntries().Add(entry);
        }

        /*Pads the stream to the next 512 byte boundary.*/
        if (streams.SecondaryWriter.BaseStream.Position % 512 != 0)
        {
            int page = (int)(streams.SecondaryWriter.BaseStream.Position >> 9);
            short padding = (short)(((page + 1) << 9) - streams.SecondaryWriter.BaseStream.Position);
            streams.SecondaryWriter.Write(new byte[padding]);
        }

        block.GetOffsets().Add(this.offsets[this.offsets.Count - 1]);
        ParagraphRecord record = new ParagraphRecord();
        Int64Record body = new Int64Record();
        body.Body = block;
        body.Handle = (long)block.GetHandle();
        record.Record = body;
        foreach (EntryList element in this.tables)
        {
            EntryTableRecord table = new EntryTableRecord();
            table.Table = element;
            record.Tables.Add(table);
        }
        streams.WriteRecord(record);
        streams.RecordSet.TextLength = this.text.Length;
    }

    /// <summary>
    /// Gets the text offset of a position in the stream.
    /// </summary>
    /// <param name="position">A position in the stream.</param>
    public long GetTextOffset(long position)
    {
        int index = this.positions.BinarySearch(position);
        if (index >= 0)
            return (long)this.offsets[index];

        index = ~index - 1;
        long delta = position - (long)this.positions[index];
        if (!(bool)this.compressedFlags[index])
            delta /= 2;
        if (delta > (long)this.offsets[index + 1] - (long)this.offsets[index])
            throw new ArgumentException();
        return (long)this.offsets[index] + delta;
    }

    /// <summary>
    /// Gets the stream position of a text offset.
    /// </summary>
    /// <param name="offset">An offset in the text.</param>
    public long GetStreamPosition(long offset)
    {
        int index = this.offsets.BinarySearch(offset);

        /*tests whether the offset starts a run.*/
        if (index >= 0 && index != this.positions.Count)
            return (long)this.positions[index];

        if (index < 0)
            index = ~index;
        index--;

        long delta = offset - (long)this.offsets[index];
        if (!(bool)this.compressedFlags[index])
            delta *= 2;
        return (long)this.positions[index] + delta;
    }

    /// <summary>
    /// Locates a font entry which has existed.
    /// </summary>
    /// <param name="entry">The font entry.</param>
    /// <returns>The index of the entry, or -1.</returns>
    private int FindFontEntry(FontEntry entry)
    {
        for (int index = 0; index < this.fontEntries.Count; index++)
        {
            if (this.fontEntries[index].Equals(entry))
                return index;
        }
        return -1;
    }

    /// <summary>
    /// Locates a color entry which has existed.
    /// </summary>
    /// <param name="entry">The color entry.</param>
    /// <returns>The index of the entry, or -1.</returns>
    private int FindColorEntry(ColorEntry entry)
    {
        for (int index = 0; index < this.colorEntries.Count; index++)
        {
            if (this.colorEntries[index].Equals(entry))
                return index;
        }
        return -1;
    }

    /// <summary>
    /// Reads the text and its runs from the streams.
    /// </summary>
    /// <param name="streams">The streams.</param>
    public void Read(DocumentStreams streams)
    {
        this.Reset();

        /*Locates the position of the record.*/
        streams.PrimaryReader.BaseStream.Seek(streams.RecordSet.RecordPosition, SeekOrigin.Begin);
        ParagraphRecord record = new ParagraphRecord();
        record.Read(streams.PrimaryReader);
        foreach (EntryTableRecord table in record.Tables)
        {
            this.tables.Add(table.Table);
        }

        BlockRecord block = record.Record.Body;
        for (int index = 0; index < block.GetOffsets().Count - 1; index++)
        {
            this.offsets.Add(block.GetOffsets()[index]);
            RunEntry entry = (RunEntry)block.GetEntries()[index];
            this.compressedFlags.Add(entry.GetCursor().IsCompressed());

            if (entry.GetKey() == null)
            {
                this.fontIndices.Add(-1);
                this.colorIndices.Add(-1);
            }
            else if (entry.GetKey().GetType().Equals(typeof(FontEntry)))
            {
                int fontIndex = this.FindFontEntry((FontEntry)(object)entry.GetKey());
                if (fontIndex == -1)
                    fontIndex = this.fontEntries.Add(entry.GetKey());
                this.fontIndices.Add(fontIndex);
                this.colorIndices.Add(-1);
            }
            else
            {
                int colorIndex = this.FindColorEntry((ColorEntry)(object)entry.GetKey());
                if (colorIndex == -1)
                    colorIndex = this.colorEntries.Add(entry.GetKey());
                this.colorIndices.Add(colorIndex);
                this.fontIndices.Add(-1);
            }

            long length = (long)block.GetOffsets()[index + 1] - (long)block.GetOffsets()[index];
            if (entry.GetCursor().IsCompressed())
            {
                streams.SecondaryReader.BaseStream.Position = entry.GetCursor().GetOffset() / 2;
                this.positions.Add(streams.SecondaryReader.BaseStream.Position);
                if (streams.ContentEnd == 0)
                    streams.SetContentEnd(streams.SecondaryReader.BaseStream.Position);
                byte[] bytes = streams.SecondaryReader.ReadBytes((int)length);
                this.text += System.Text.Encoding.GetEncoding(1252).GetString(bytes);
            }
            else
            {
                streams.SecondaryReader.BaseStream.Position = entry.GetCursor().GetOffset();
                this.positions.Add(streams.SecondaryReader.BaseStream.Position);
                if (streams.ContentEnd == 0)
                    streams.SetContentEnd(streams.SecondaryReader.BaseStream.Position);
                byte[] bytes = streams.SecondaryReader.ReadBytes((int)length * 2);
                this.text += System.Text.Encoding.Unicode.GetString(bytes);
            }
        }
        this.offsets.Add(block.GetOffsets()[block.GetOffsets().Count - 1]);
    }
}
