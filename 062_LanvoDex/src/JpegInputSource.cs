/*
 * Feeds a JPEG decoder from a Stream through one reused 4096-byte buffer. Open rewinds the stream
 * and clears the current buffer, so the decoder's first request calls FillInputBuffer. Each fill
 * reads up to 4096 bytes and hands them to SetBuffer. When the stream yields nothing, the decoder
 * is warned of an early end and given a two-byte JPEG end-of-image marker, so decoding can finish.
 */
using System.IO;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

/// <summary>
/// Supplies JPEG data from a stream in chunks.
/// </summary>
internal class JpegInputSource : InputSourceBase
{
    private const int BufferSize = 4096;
    private JpegDecoderBase decoder;
    private Stream stream;
    private byte[] buffer;
    private bool startOfFile;

    public JpegInputSource(JpegDecoderBase decoder)
    {
        this.decoder = decoder;
        buffer = new byte[BufferSize];
    }

    public void Open(Stream stream)
    {
        this.stream = stream;
        this.stream.Seek(0L, SeekOrigin.Begin);
        SetBuffer(null, 0);
    }

    public override void Terminate()
    {
        // Sets the flag that makes a later empty read report JERR_INPUT_EMPTY; every fill clears
        // it.
        startOfFile = true;
    }

    public override bool FillInputBuffer()
    {
        int count = stream.Read(buffer, 0, BufferSize);
        if (count <= 0)
        {
            if (startOfFile)
            {
                ((ErrorReportingDecoder)decoder).ReportError(J_MESSAGE_CODE.JERR_INPUT_EMPTY);
            }
            ((ErrorReportingDecoder)decoder).ReportWarning(J_MESSAGE_CODE.JWRN_JPEG_EOF);
            // Bytes 255 and 217 form the JPEG end-of-image marker.
            buffer[0] = 255;
            buffer[1] = 217;
            count = 2;
        }

        SetBuffer(buffer, count);
        startOfFile = false;
        return true;
    }
}
