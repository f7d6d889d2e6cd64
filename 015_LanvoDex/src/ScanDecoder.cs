/// <summary>
/// A JpegInputSource whose chunks come from a RenderHost. The constructor starts with an empty
/// buffer, so the first read calls TryAdvance, which asks decodeSource.acvn for the next data and
/// length and installs them. SkipBytes and ResyncToRestart are replaced by error reports through
/// PdfByteHelper.gxg.
/// </summary>
internal class ScanDecoder : JpegInputSource
{
    protected RenderHost decodeSource;

    public ScanDecoder(RenderHost source)
    {
        this.SetBuffer(null, 0);
        decodeSource = source;
    }

    public override void InitSource()
    {
    }

    public override bool TryAdvance()
    {
        PdfByteHelper helper;
        byte[] data;
        uint length;
        helper = (PdfByteHelper)decodeSource.acuw();
        data = null;
        length = 0;

        // When acvn returns false, the failure is reported through gxg. If that call returns, the
        // buffer still becomes whatever acvn set and true is returned.
        if (!decodeSource.acvn(out data, out length))
            PdfByteHelper.gxg(helper, helper.gwa, "Corrupt JPEG data: premature end of data segment", "Corrupt JPEG data: premature end of data segment", new object[0]);

        this.SetBuffer(data, (int)length);
        return true;
    }

    public override void SkipBytes(int count)
    {
        PdfByteHelper helper = (PdfByteHelper)decodeSource.acuw();
        PdfByteHelper.gxg(helper, helper.gwa, "Wrong JPEG library version:unsupported JPEG data precision 9", "Wrong JPEG library version:unsupported JPEG data precision 9", new object[0]);
    }

    public override bool ResyncToRestart(JpegErrorHandler handler, int desired)
    {
        PdfByteHelper helper = (PdfByteHelper)decodeSource.acuw();
        PdfByteHelper.gxg(helper, helper.gwa, "Wrong JPEG library version:unsupported JPEG data precision 9", "Wrong JPEG library version:unsupported JPEG data precision 9", new object[0]);
        return false;
    }

    public override void Reset()
    {
    }
}
