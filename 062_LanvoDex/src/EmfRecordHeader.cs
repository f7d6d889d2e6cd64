/*
 * Reads the fixed start of one EMF record, its type and byte size, from the reader it is given. It
 * remembers where the record ends so the caller can jump past any payload it did not read.
 */
using System;
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfRecordHeader : IDisposable {
    
    private readonly MetafileBinaryReader reader;
    private long recordEnd;
    private long recordSize;
    private GdiEmfRecordType recordType;
    
    public EmfRecordHeader(MetafileBinaryReader reader) {
        this.reader = reader;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public GdiEmfRecordType RecordType() {
        return this.recordType;
    }
    [System.Runtime.CompilerServices.SpecialName]
    public long RecordSize() {
        return this.recordSize;
    }
    /// <summary>
    /// Call this before SeekToRecordEnd. The size is read as unsigned and counted from the record's
    /// start, so start 100 with size 24 gives end 124.
    /// </summary>
    public void ReadHeader() {
        long start = this.reader.BaseStream.Position;
        this.recordType = (GdiEmfRecordType)this.reader.ReadInt32();
        this.recordSize = ((uint)this.reader.ReadInt32());
        this.recordEnd = start + this.recordSize;
    }
    public void SeekToRecordEnd() {
        this.reader.BaseStream.Position = this.recordEnd;
    }
    /// <summary>
    /// Releases the reader that was passed to the constructor.
    /// </summary>
    public void Dispose() {
        this.reader.ReleaseResources();
    }
}
