/*
 * Plays EMF records into a render context and chooses the drawing to return. Initialize must run
 * before any record: it builds the RenderContext and a MetafilePlayer that shares its resource
 * cache. Comment records go to the context's record handler, and other records go to the player,
 * only while a DC is requested or the cache is dirty.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;

internal class EmfRecordPlayer : MetafilePlayerBase
{
    private MetafilePlayer player;
    private RenderContext context;

    public EmfRecordPlayer(RenderContext6 document, LayoutCache cache): base(document, cache)
    {
        
    }

    public override void Dispose()
    {
        base.Dispose();
        System.GC.Collect();
    }

    protected override void Initialize()
    {
        context = new RenderContext(Context(), Size(), Cache());
        player = new MetafilePlayer(Context(), Size(), context.ResourceCache(), Options(), Cache());
    }

    protected override DrawingElement GetResult()
    {
        // A clean graphics state gives the clip path. Otherwise a non-empty object stack comes
        // first, then a non-empty clip path, and last the object stack.
        if (!context.GraphicsState().IsDirty())
            return context.Canvas().ComputeClipPath();
        if (player.ObjectStack().ChildCount() != 0)
            return player.ObjectStack();
        if (context.Canvas().ComputeClipPath().ChildCount() > 0)
            return context.Canvas().ComputeClipPath();
        return player.ObjectStack();
    }

    protected override void OnRecordStart()
    {
        var recordType = metafileReader.RecordType();
        if (recordType == GdiEmfRecordType.EmfGdiComment)
        {
            if (context.RecordHandler().IsDcRequested() || Cache().IsDirty())
            {
                // Pending player output is appended to the canvas before the comment's records are
                // played.
                FlushToCanvas();
            }
            context.RecordHandler().PlayRecords(binaryReader, RenderEmbedded());
        }
        else
        {
            if (context.RecordHandler().IsDcRequested() || Cache().IsDirty())
            {
                player.PlayRecord(metafileReader.RecordType());
                var cache = Cache();
                // Because of the OR, the busy flag stays set once any unsupported record has been
                // seen.
                cache.IsBusy(cache.IsBusy() | player.HasUnsupportedRecord());
            }
        }
    }
    private void FlushToCanvas()
    {
        context.Canvas().AppendPath(player.ObjectTable());
        player.Finish();
    }
}
