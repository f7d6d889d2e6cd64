/// <summary>
/// Plays metafile records for ImageCodec. Drawing records go to an EmfRecordPlayer and comment
/// records go to the ActionSink handler; either route is taken only in passthrough mode or once the
/// page cache is ready. Unsupported records set the cache dirty mark, which EmfLayout reads.
/// </summary>
internal class ImageCodec : MetafileCodecBase {
    private EmfRecordPlayer recordPlayer;
    private ActionSink actionSink;
    public ImageCodec(ByteReader A_0, PageCache A_1) : base(A_0, A_1) {
    }
    public override void Dispose() {
        base.Dispose();
        System.GC.Collect();
    }
    protected override void ResetState() {
        actionSink = new ActionSink(GetDevice(), GetSettings(), GetPageCache());
        // The player is given the sink's resources, so the sink must be created first.
        recordPlayer = new EmfRecordPlayer(GetDevice(), GetSettings(), actionSink.GetResources(), GetTransform(), GetPageCache());
    }
    protected override ContentStream CreateResult() {
        if (!actionSink.GetOptions().IsEnabled()) {
            return actionSink.GetOutput().GetContent();
        }
        // When enabled, a non-empty object table wins; if the table and the sink content are both
        // empty, the empty table is returned.
        if (recordPlayer.ObjectTable.GetLength() != 0) {
            return recordPlayer.ObjectTable;
        }
        if (actionSink.GetOutput().GetContent().GetLength() <= 0) {
            return recordPlayer.ObjectTable;
        }
        return actionSink.GetOutput().GetContent();
    }
    protected override void ProcessRecord() {
        LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType type = Records.GetCurrentType();
        if (type != LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player.GdiEmfRecordType.EmfGdiComment) {
            if (actionSink.GetHandler().IsPassthrough() || GetPageCache().IsReady) {
                recordPlayer.Play(Records.GetCurrentType());
                PageCache cache = GetPageCache();
                // The OR keeps the mark set once any played record was unsupported.
                cache.IsDirty = cache.IsDirty | recordPlayer.HasUnsupportedRecord;
            }
            return;
        }
        if (actionSink.GetHandler().IsPassthrough() || GetPageCache().IsReady) {
            // Moves the player's drawing into the sink output before the comment record is
            // handled.
            FlushPlayer();
        }
        actionSink.GetHandler().Process(Reader, GetCurrentRecord());
    }
    private void FlushPlayer() {
        actionSink.GetOutput().SetContent(recordPlayer.DrawingContext);
        recordPlayer.ResetRenderer();
    }
}
