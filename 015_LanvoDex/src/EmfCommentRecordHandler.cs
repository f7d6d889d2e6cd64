using LanvoDex.General.Paper.Drawing.Rendering.Metafiles.Player;
internal class EmfCommentRecordHandler : EmfRecordHandlerBase
{
    private MetafileContext metafileContext;
    public EmfCommentRecordHandler(MetafileImage image, PageRecorder recorder) : base(image, recorder)
    {
    }
    protected override void OnBegin() => metafileContext = new MetafileContext(GetResource(), GetSize(), GetHost());
    protected override ChartSeriesElement CreateResult() => metafileContext.ResultCollector().GetResult();
    protected override void OnEnd()
    {
        if (RecordReader.RecordType() == GdiEmfRecordType.EmfGdiComment)
        {
            metafileContext.Dispatcher().ProcessComment(StreamReader, IsFrozen());
        }
    }
}
