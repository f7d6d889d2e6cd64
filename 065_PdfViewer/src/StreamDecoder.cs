/*
 * Wraps a DataSource as a DecoderBase that fills the decoder buffer one chunk at a time. The
 * buffer starts empty. Each Decode call takes the next chunk from the source and installs it.
 * Errors are reported through the source's BufferDecoder, and Seek and TryRead do nothing but
 * report one.
 */
using Spire.PdfViewer.Decode.Jpeg2000.Icc;
using Spire.PdfViewer.Decode.Jpeg2000;
using Spire.PdfViewer.Decode.Jpeg2000.Icc.DataTypes;

internal class StreamDecoder : DecoderBase
{
    protected DataSource source;

    public StreamDecoder(DataSource dataSource)
    {
        SetBuffer((byte[])null, 0);
        source = dataSource;
    }

    public override void Flush()
    {
    }

    public override bool Decode()
    {
        BufferDecoder decoder = source.GetDecoder();
        byte[] data = null;
        uint length = 0u;
        if (!source.TryGetNextChunk(out data, out length))
        {
            // The error is reported with the decoder's current Severity.
            BufferDecoder.ReportError(decoder, decoder.Severity, "EOF in ICC profile.", "EOF in ICC profile.", new object[0]);
        }
        // The chunk length arrives as a uint and is cast to int for the buffer.
        SetBuffer(data, (int)length);
        // Decode returns true whether or not a chunk was found.
        return true;
    }

    public override void Seek(int offset)
    {
        BufferDecoder decoder = source.GetDecoder();
        BufferDecoder.ReportError(decoder, decoder.Severity, "Jpeg2000: Unexpected segment marker!", "Jpeg2000: Unexpected segment marker!", new object[0]);
    }

    public override bool TryRead(ByteBuffer buffer, int count)
    {
        BufferDecoder decoder = source.GetDecoder();
        BufferDecoder.ReportError(decoder, decoder.Severity, "Jpeg2000: Progression order change not supported.", "Jpeg2000: Progression order change not supported.", new object[0]);
        // No bytes are copied into the buffer, and the result is always false.
        return false;
    }

    public override void Reset()
    {
    }
}
