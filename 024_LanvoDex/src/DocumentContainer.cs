/*
 * Wraps a compound file whose named streams are read through BinaryReaders and rebuilt in
 * in-memory BinaryWriters. LoadFromStream must run first: it opens the secondary stream, parses
 * the LayoutOffsets table from its start, then opens the main and temp streams. SaveData copies
 * the main stream and the secondary bytes after the table into the writers. WriteRecord appends
 * records to the main writer and stores their position and length in the table. SaveToStream
 * rewrites the table, swaps the written streams into the compound file and saves it.
 */
using System.IO;
using System.Collections.Generic;
using System;
using LanvoDex.Actions;
using LanvoDex.General.Paper.Word.ToFlowDoucment.Format;

internal class DocumentContainer
{
    // Fields
    private BinaryReader mainReader;
    private BinaryReader secondaryReader;
    private BinaryWriter mainWriter;
    private BinaryWriter secondaryWriter;
    /// <summary>
    /// Set by callers; SaveData copies the secondary bytes from headerEnd up to this offset.
    /// </summary>
    private long baseOffset;
    /// <summary>
    /// Position in the secondary stream just after the layout table, set by LoadFromStream.
    /// </summary>
    private long headerEnd;
    private CompoundFile compoundFile;
    /// <summary>
    /// Offset table parsed on load; WriteRecord overwrites its entries and both SaveData and
    /// SaveToStream serialize it.
    /// </summary>
    private LayoutOffsets layout;

    /// <summary>
    /// Stays null if opening the temp stream throws InvalidOperationException.
    /// </summary>
    private BinaryReader tempReader;
    private BinaryWriter tempWriter;

    // Methods
    public DocumentContainer()
    {
        // The writers start on empty memory streams, independent of any loaded file.
        this.mainWriter = new BinaryWriter(new MemoryStream());
        this.secondaryWriter = new BinaryWriter(new MemoryStream());
        this.tempWriter = new BinaryWriter(new MemoryStream());
    }

    public BinaryReader MainReader
    {
        get { return this.mainReader; }
        set { this.mainReader = value; }
    }

    public BinaryReader SecondaryReader
    {
        get { return this.secondaryReader; }
        set { this.secondaryReader = value; }
    }

    public BinaryWriter MainWriter
    {
        get { return this.mainWriter; }
        set { this.mainWriter = value; }
    }

    public BinaryWriter SecondaryWriter
    {
        get { return this.secondaryWriter; }
    }

    public long BaseOffset
    {
        get { return this.baseOffset; }
        set { this.baseOffset = value; }
    }

    internal LayoutOffsets GetLayout()
    {
        return this.layout;
    }

    public BinaryReader TempReader
    {
        get { return this.tempReader; }
        set { this.tempReader = value; }
    }

    public BinaryWriter TempWriter
    {
        get { return this.tempWriter; }
    }

    public void LoadFromFile(string path)
    {
        // FileMode.Open fails if the file does not exist; the file stream is disposed once
        // LoadFromStream returns.
        using (var stream = new FileStream(path, FileMode.Open))
        {
            LoadFromStream(stream);
        }
    }

    public void LoadFromStream(Stream stream)
    {
        int key = 4;
        this.compoundFile = new CompoundFile(stream);
        this.secondaryReader = new BinaryReader(this.compoundFile.GetRoot().amtl(PdfNamedAction.b("", key)));
        // Rewinds so the layout table is read from the first byte.
        this.SecondaryReader.BaseStream.Position = 0L;

        this.layout = new LayoutOffsets();
        this.layout.__n5feceb66ffc86f38d952786c(this.SecondaryReader);
        // Remembers where the table ends so SaveData can copy what follows it.
        this.headerEnd = this.SecondaryReader.BaseStream.Position;
        // Opened after the table is read because the stream name expression consults
        // layout.acid().
        this.mainReader = new BinaryReader(this.compoundFile.GetRoot().amtl(!this.layout.acid() ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key)));
        try
        {
            this.tempReader = new BinaryReader(this.compoundFile.GetRoot().amtl(PdfNamedAction.b("", key)));
        }
        catch (Exception ex)
        {
            // Only InvalidOperationException is swallowed, leaving tempReader null; any other
            // error is rethrown with its stack intact.
            if (!(ex is System.InvalidOperationException))
            {
                throw;
            }
        }
    }

    public void CloseReaders()
    {
        // Closes the main and secondary readers and writers; the temp reader and writer are left
        // open, and calling this before a load fails on the null readers.
        this.MainReader.Close();
        this.SecondaryReader.Close();
        this.MainWriter.Close();
        this.SecondaryWriter.Close();
    }

    public void SaveData()
    {
        // Copies the whole main stream into the main writer; the length is cast to int, so lengths
        // above int.MaxValue do not fit.
        this.MainReader.BaseStream.Position = 0L;
        this.MainWriter.Write(this.MainReader.ReadBytes((int)this.MainReader.BaseStream.Length));
        // Bytes between the table end and BaseOffset; for example headerEnd 100 and BaseOffset 356
        // copy 256 bytes, while a BaseOffset below headerEnd gives a negative count that ReadBytes
        // rejects.
        int num = (int)(this.BaseOffset - this.headerEnd);
        // The table is written first so the copied tail follows it in the secondary writer, as in
        // the source stream.
        this.layout.__n06de973bb45531d52cdbd483(this.SecondaryWriter);
        this.SecondaryReader.BaseStream.Position = this.headerEnd;
        this.SecondaryWriter.Write(this.SecondaryReader.ReadBytes(num));
    }

    public void WriteRecord(RecordBase record)
    {
        // Records land at the main writer's current position, so calling SaveData first puts them
        // after the copied main stream.
        var position = this.MainWriter.BaseStream.Position;
        record.__n06de973bb45531d52cdbd483(this.MainWriter);

        var length = this.MainWriter.BaseStream.Position - position;
        // Checks run in this order and the first match returns; IsAssignableFrom also matches
        // subclasses, and a record of any other type is still written but leaves the table
        // unchanged.
        if (typeof(BorderRecord).IsAssignableFrom(record.GetType()))
        {
            this.layout.abwg = position;
            this.layout.abwh = length;
            return;
        }
        if (typeof(StyleRecord).IsAssignableFrom(record.GetType()))
        {
            this.layout.abwe = position;
            this.layout.abwf = length;
            return;
        }
        if (typeof(ListRecord).IsAssignableFrom(record.GetType()))
        {
            // Only the position is stored for this kind; its length is dropped.
            this.layout.abxu = position;
            return;
        }
        if (typeof(SpacingRecord).IsAssignableFrom(record.GetType()))
        {
            this.layout.abvs = position;
            this.layout.abvt = length;
            return;
        }
        if (typeof(IndentRecord).IsAssignableFrom(record.GetType()))
        {
            this.layout.abwk = position;
            this.layout.abwl = length;
            return;
        }
        if (typeof(ItemSource).IsAssignableFrom(record.GetType()))
        {
            this.layout.abxs = position;
            this.layout.abxt = length;
            return;
        }
        if (typeof(ShadingRecord2).IsAssignableFrom(record.GetType()))
        {
            this.layout.abyi = position;
            this.layout.abyj = length;
            return;
        }
        if (typeof(HeaderRecord2).IsAssignableFrom(record.GetType()))
        {
            this.layout.abzc = position;
            this.layout.abzd = length;
            return;
        }
        if (typeof(FrameRecord).IsAssignableFrom(record.GetType()))
        {
            this.layout.abzy = position;
            this.layout.abzz = length;
            return;
        }
    }

    internal void SaveToFile(string path)
    {
        using (var stream = new FileStream(path, FileMode.Create, FileAccess.Write))
        {
            SaveToStream(stream);
            stream.Flush();
        }
    }

    internal void SaveToStream(Stream stream)
    {
        string streamName;
        int key = 18;
        // Rewinding overwrites, from the start, the table copy SaveData wrote, so the offsets
        // WriteRecord stored since then are what gets saved.
        this.SecondaryWriter.BaseStream.Position = 0L;
        this.layout.__n06de973bb45531d52cdbd483(this.SecondaryWriter);
        // Each named stream is removed before it is added again with the writer's contents.
        this.compoundFile.GetRoot().Remove(PdfNamedAction.b("", key));
        this.compoundFile.GetRoot().Add(PdfNamedAction.b("", key), this.SecondaryWriter.BaseStream);
        streamName = !this.layout.acid() ? PdfNamedAction.b("", key) : PdfNamedAction.b("", key);
        this.compoundFile.GetRoot().Remove(streamName);
        this.compoundFile.GetRoot().Add(streamName, this.MainWriter.BaseStream);
        this.SetHeaderFlag(this.MainReader.BaseStream);
        this.compoundFile.GetRoot().Remove(PdfNamedAction.b("", key));
        this.compoundFile.GetRoot().Add(PdfNamedAction.b("", key), this.TempWriter.BaseStream);
        this.compoundFile.Write(stream);
    }

    private void SetHeaderFlag(Stream stream)
    {
        long position = stream.Position;
        var bytes = new byte[2];

        // The 16-bit field sits 6 bytes past the position stored in layout.abxq; the int cast
        // truncates offsets beyond int.MaxValue.
        int flagOffset = (int)this.layout.abxq + 6;
        stream.Position = flagOffset;

        stream.Read(bytes, 0, 2);
        ushort flags = BitConverter.ToUInt16(bytes, 0);

        // Sets only the top bit; for example 0x0012 becomes 0x8012, and a value that already has
        // it stays unchanged.
        flags |= 32768;
        byte[] flagBytes = BitConverter.GetBytes(flags);

        stream.Position = flagOffset;
        stream.Write(flagBytes, 0, 2);

        // Restores the caller's position so later reads continue where they were.
        stream.Position = position;
    }
}
