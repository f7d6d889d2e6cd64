/*
 * Replays a metafile through a MetafileContext that BeginPlayback builds from the base's stream,
 * size and host. EndPlayback hands Input to the context's dispatcher only when the current record
 * is an EMF GDI comment, and BuildResult reads the context's result collector.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class EmfCommentRecordHandler : EmfRecordHandlerBase
{
    private MetafileContext metafileContext;
    public EmfCommentRecordHandler(MetafileImage image, PageRecorder recorder) : base(image, recorder)
    {
    }
    protected override void BeginPlayback() => metafileContext = new MetafileContext(Stream(), Size(), Host());
    protected override ChartSeriesElement BuildResult() => metafileContext.ResultCollector().ComputeTransform();
    protected override void EndPlayback()
    {
        if (Records.RecordType() == GdiEmfRecordType.EmfGdiComment)
        {
            metafileContext.Dispatcher().PlayRecords(Input, IsReady());
        }
    }
}
