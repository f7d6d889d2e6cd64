/*
 * Serves as the base for serializers that read and write a table of int ids through a BinaryReader
 * or BinaryWriter built on the caller's stream. Read(Stream, ChunkHeader) stores the header, lets
 * the subclass's Read() parse, then flags any pending id. Save stores the header, sums seven
 * header sizes into dataSize and calls WriteHeader before Write. Subclasses gather plain ids with
 * ReadIds and AddId, and flagged ids through ReadEach, whose per-block callback flags one id and
 * remembers another for FlushPending.
 */
using System;
using System.Collections.Generic;
using System.IO;

[CLSCompliant(false)]
abstract internal class TableSerializerBase {
    #region Variables
    protected ChunkHeader header;
    protected List<int> ids, flaggedIds;
    protected List<CommentInfo> entries;
    protected List<short> shortValues;

    protected BinaryReader reader;
    protected BinaryWriter writer;
    protected int count;
    protected int reservedOne, reservedTwo, dataSize;
    private int pendingId = -1;
    #endregion

    #region Properties
    internal int Count {
        get { return count; }
    }
    #endregion

    #region Constructors
    internal TableSerializerBase() {
        InitMembers();
    }

    internal TableSerializerBase(Stream stream, ChunkHeader header) :
        this() {
        Read(stream, header);
    }
    #endregion

    #region Init
    protected virtual void InitMembers() {
        ids = new List<int>();
        flaggedIds = new List<int>();
        entries = new List<CommentInfo>();
        shortValues = new List<short>();
    }
    #endregion

    #region Methods
    #region Protected Abstract
    protected abstract void Write();
    protected abstract void Read();
    protected abstract void WriteHeader();
    #endregion

    #region Protected
    protected void ReadIds(int total) {
        // count is one less than the number of ids read: a total of 5 reads five ids and sets
        // count to 4.
        count = total - 1;
        for (int i = 0; i < total; i++) {
            AddId(reader.ReadInt32());
        }
    }

    protected void ReadEach(int id, int size) {
        BinaryRecordReader2.ReadBlocks(reader, id, size,
            new BinaryRecordReader(Read));
    }

    protected void FlagId(int id) {
        flaggedIds.Add(id);
    }

    protected void WriteIds() {
        foreach (int id in ids) {
            writer.Write(id);
        }
    }

    protected virtual void WriteFlagged(int lastId) {
        foreach (int id in flaggedIds) {
            writer.Write(id);
        }
        // The closing lastId is written only when at least one flagged id was written.
        if (flaggedIds.Count > 0)
            writer.Write(lastId);
    }

    protected virtual void FlushPending() {
        if (pendingId != -1)
            FlagId(pendingId);
    }

    protected virtual void Read(BinaryReader br, int MPointer, int secID) {
        FlagId(MPointer);
        // Each callback overwrites pendingId, so only the last block's secID is flagged later:
        // blocks (10, 11) and (20, 21) flag 10 and 20, and FlushPending then adds 21.
        pendingId = secID;
    }
    #endregion

    #region Internal
    internal bool IsFlagged(int i) {
        return flaggedIds.Contains(i);
    }

    internal bool ContainsId(int i) {
        return ids.Contains(i);
    }

    internal virtual void Read(Stream stream, ChunkHeader header) {
        this.header = header;
        reader = new BinaryReader(stream);

        Read();
        FlushPending();
    }

    internal virtual void Save(Stream stream, ChunkHeader header) {
        this.header = header;
        writer = new BinaryWriter(stream);

        dataSize = header.abno() +
            header.abnq() +
            header.abns() +
            header.abnv() +
            header.abnx() +
            header.abnz() +
            header.abob();

        WriteHeader();
        Write();
    }

    internal virtual void AddId(int id) {
        ids.Add(id);
    }

    internal virtual int GetId(int index) {
        if (ids.Count > 0)
            return ids[index];
        else
            return 0;
    }
    #endregion
    #endregion
}
