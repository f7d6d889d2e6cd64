/*
 * Builds an offset list over a source IndexedStream in which only the indexes the attached context
 * reports as included take up space, so excluded entries collapse to zero length. The constructor
 * sizes the list to the source's count, Attach stores the context and registers this object with
 * three members of it, and the change callbacks only mark the list dirty. GetOffsets recomputes
 * the list lazily under a lock the first time it is read after a change, so repeated reads between
 * changes reuse the same values.
 */
using System;
using System.Threading;

internal class SubsetIndexedStream : IndexedStream, IReadable, IContentSource, IValueWriter {
    private DocumentContext3 context;
    private object syncRoot = new Object();
    private bool offsetsDirty;
    private IndexedStream.OffsetList offsets;
    private IndexedStream source;
    /// <summary>
    /// The base is built from stream.iwk() with three zero values, and every offset starts at zero,
    /// so GetOffsets returns all zeros until a change callback marks the list dirty.
    /// </summary>
    public SubsetIndexedStream(IndexedStream stream) : base(stream.iwk(), 0u, 0u, 0u) {
        offsets = new IndexedStream.OffsetList(stream.__nbdd2d3af3a5a1213497d4f1f().adff());
        for (int index = 0; index < stream.__nbdd2d3af3a5a1213497d4f1f().adff(); index++) offsets.adff(0);
        source = stream;
    }
    /// <summary>
    /// Attach must run before any change callback fires, because UpdateOffsets reads context as
    /// soon as the dirty flag is set.
    /// </summary>
    internal void Attach(DocumentContext3 documentContext) {
        context = documentContext;
        documentContext.__n6b51d431df5d7f141cbececc().ahdf.aqdg(this);
        documentContext.__n6b51d431df5d7f141cbececc().ahdg.uiu(this);
        documentContext.__n6b51d431df5d7f141cbececc().ahdh.aqde(this);
    }
    internal override IndexedStream.OffsetList GetOffsets() {
        UpdateOffsets();
        return offsets;
    }
    private void UpdateOffsets() {
        uint start, length;
        // The flag is checked once without the lock and again inside it, so a thread that waited
        // on the lock skips the work another thread has just done.
        if (offsetsDirty) {
            Monitor.Enter(syncRoot);
            try {
                if (offsetsDirty) {
                    uint offset = 0u;
                    for (int index = 0; index < offsets.adff(); index++) {
                        // Each index stores the running total before it, and only included indexes
                        // add their source span, so an excluded index gets the same offset as the
                        // next one; for source entries 0, 10, 25, 40 with index 1 excluded, the
                        // offsets become 0, 10, 10.
                        if (context.ugg().ogp(index)) {
                            offsets.adff(index, offset);
                            start = source.__nbdd2d3af3a5a1213497d4f1f().adfg(index);
                            length = source.__nbdd2d3af3a5a1213497d4f1f().adfg(index + 1) - start;
                            offset += length;
                        }
                        else {
                            offsets.adff(index, offset);
                        }
                    }
                    offsetsDirty = false;
                }
            }
            finally {
                Monitor.Exit(syncRoot);
            }
        }
    }
    public void OnChanged(object sender, ChangeArgs args) {
        offsetsDirty = true;
    }
    public void OnChanged(object sender) {
        offsetsDirty = true;
    }
    public void OnUpdated(object sender, ChangeArgs args) {
        offsetsDirty = true;
    }
}
