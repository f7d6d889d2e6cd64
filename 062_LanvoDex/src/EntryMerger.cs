// The font-stream writer 015 StreamProcessor.Create picks for a subset face (SyncedPageWrapper): held by no file. Written from
// its caller and the writers beside it: like ResourceLoader and EexecFontWriter it first subscribes glyph 0 (NameValue.Empty,
// .notdef) to the face's glyph set, then writes the face as FontSubsetWriter writes an OpenType face (the subset face's tables
// are its source's with GlyfTable2/OffsetIndex, which give only the subscribed glyphs).
internal class EntryMerger : FontSubsetWriter
{
    public override void Process()
    {
        SyncedPageWrapper face = (SyncedPageWrapper)this.Owner;
        if (!face.GetSubscribers().Contains(NameValue.Empty))
        {
            face.GetSubscribers().Add(NameValue.Empty);
        }
        base.Process();
    }
}
