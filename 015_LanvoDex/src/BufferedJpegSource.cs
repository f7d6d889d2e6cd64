/*
 * Feeds a JPEG decoder from a seekable stream in chunks of up to 4096 bytes through one reused
 * buffer. SetSource rewinds the stream and empties the buffer. MarkExhausted flags the start of
 * input. FillBuffer then reports an empty file as an error and pads a truncated one with the
 * end-of-image marker.
 */
using System.IO;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class BufferedJpegSource : JpegInputSource
{
    private JpegErrorHandler errorHandler;
    private Stream source;
    private byte[] buffer;
    private bool startOfFile;

    public BufferedJpegSource(JpegErrorHandler handler)
    {
        errorHandler = handler;
        buffer = new byte[4096];
    }

    public void SetSource(Stream stream)
    {
        source = stream;
        source.Seek(0L, SeekOrigin.Begin);
        InitBuffer(null, 0);
    }

    public override void MarkExhausted()
    {
        startOfFile = true;
    }

    public override bool FillBuffer()
    {
        int count = source.Read(buffer, 0, 4096);
        // When the read returns nothing, the error fires only if no fill has succeeded since
        // MarkExhausted.
        if (count <= 0)
        {
            if (startOfFile)
                errorHandler.ErrorExit(J_MESSAGE_CODE.JERR_INPUT_EMPTY);

            errorHandler.WarnMessage(J_MESSAGE_CODE.JWRN_JPEG_EOF);
            buffer[0] = (byte)0xFF;
            buffer[1] = (byte)0xD9;
            count = 2;
        }

        InitBuffer(buffer, count);
        startOfFile = false;
        return true;
    }
}
