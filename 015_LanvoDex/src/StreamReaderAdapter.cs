/*
 * Adapts SegmentSource to BitReader2: FillBuffer pulls the next chunk from the source's typ method
 * into the window, while SkipInputData and ResyncToRestart only pass a message to
 * ErrorLogger2.dyi.
 */
using LanvoDex.General.Render.Decode.Jpeg.Classic;
using LanvoDex.Actions;

internal class StreamReaderAdapter : BitReader2
{
    protected SegmentSource source;

    public StreamReaderAdapter(SegmentSource source)
    {
        // Starts with an empty window so the first read calls FillBuffer.
        SetBuffer(null, 0);
        this.source = source;
    }

    public override void InitSource()
    {
    }

    public override bool FillBuffer()
    {
        ErrorLogger2 logger = source.txy();
        byte[] data = null;
        uint length = 0u;
        if (!source.typ(out data, out length))
        {
            ErrorLogger2.dyi(logger, logger.dxc, LanvoDex.Actions.PdfNamedAction.b("", 2), LanvoDex.Actions.PdfNamedAction.b("", 2),
                             new object[0]);
        }

        // Runs even when typ fails, so the window takes whatever data and length it returned, and
        // true is returned either way.
        SetBuffer(data, (int)length);
        return true;
    }

    public override void SkipInputData(int count)
    {
        ErrorLogger2 logger = source.txy();
        ErrorLogger2.dyi(logger, logger.dxc, LanvoDex.Actions.PdfNamedAction.b("", 4), LanvoDex.Actions.PdfNamedAction.b("", 4),
                         new object[0]);
    }

    public override bool ResyncToRestart(DecoderContext context, int desired)
    {
        ErrorLogger2 logger = source.txy();
        ErrorLogger2.dyi(logger, logger.dxc, LanvoDex.Actions.PdfNamedAction.b("", 11), LanvoDex.Actions.PdfNamedAction.b("", 11),
                         new object[0]);
        return false;
    }

    public override void Reset()
    {
    }
}
