/*
 * Feeds a JPEG decoder from the buffer and length that the context's LogWriter holds. When more
 * input is requested, it raises the JWRN_JPEG_EOF warning and supplies the two-byte end-of-image
 * marker instead.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class EoiAppendingSource : JpegDataSource
{
    private static readonly byte[] EndOfImageMarker;
    protected DecoderContext Context;

    public EoiAppendingSource(DecoderContext context)
    {
        this.InitInternalBuffer((byte[])null, 0);
        this.Context = context;
    }

    public override void InitSource()
    {
        LogWriter source = this.Context.pqq();
        this.InitInternalBuffer(source.hwi, source.hwl);
    }

    public override bool FillInputBuffer()
    {
        this.Context.ppo.ian(J_MESSAGE_CODE.JWRN_JPEG_EOF);
        // Every refill, however often it is requested, yields the same two marker bytes and
        // reports success.
        this.InitInternalBuffer(EoiAppendingSource.EndOfImageMarker, 2);
        return true;
    }

    static EoiAppendingSource()
    {
        EoiAppendingSource.EndOfImageMarker = new byte[] { 255, 217 };
    }
}
