/// <summary>
/// Metafile renderer that builds its layout by passing the source and resource context to an
/// EmfCommentRecordHandler and returning that handler's TryLoad result.
/// </summary>
internal class LayoutFactory : MetafileImageRenderer {
    public LayoutFactory(MetafileImage image, PageRecorder recorder) : base(image, recorder) { }
    protected override ChartSeriesElement CreateLayout(System.Drawing.SizeF size, RenderingOptions options) {
        CaptureBase capture = new EmfCommentRecordHandler(Source(), resourceContext);
        return capture.TryLoad(size, options.IsVectorWithFallback);
    }
}
