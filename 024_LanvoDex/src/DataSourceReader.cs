/*
 * Feeds a JPEG decoder from a seekable stream in 4096-byte chunks, rewinding the stream when it is
 * attached. When a read returns no bytes after data has already been read, it warns and supplies
 * the two bytes 255, 217 (the JPEG end-of-image marker) so decoding can finish. If no bytes arrive
 * after MarkInputExhausted, it raises a fatal error instead.
 */
using System.IO;
internal class DataSourceReader : DataSourceBase2
{
    /// <summary>
    /// Constructs a DataSourceReader object.
    /// </summary>
    /// <param name="errorHandler"></param>
    public DataSourceReader(ErrorHandler errorHandler)
    {
        this.errorHandler = errorHandler;
        buffer = new byte[4096];
    }

    public void SetInputStream(System.IO.Stream stream)
    {
        input = stream;
        // Seek throws NotSupportedException on a stream that cannot seek.
        input.Seek(0, SeekOrigin.Begin);
        // Resets the base buffer to empty after the rewind.
        InitBuffer(null, 0);
    }

    public override void MarkInputExhausted()
    {
        // Sets the flag that turns the next empty read into a fatal error instead of a warning.
        startOfFile = true;
    }

    public override bool FillBuffer()
    {
        int count = input.Read(buffer, 0, 4096);
        if (count <= 0)
        {
            if (!startOfFile)
            {
                errorHandler.WarnMessage(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JWRN_JPEG_EOF);
                buffer[0] = 255;
                buffer[1] = 217;
                count = 2;
            }
            else
            {
                errorHandler.ErrorExit(LanvoDex.General.Render.Decode.Jpeg.Classic.J_MESSAGE_CODE.JERR_INPUT_EMPTY);
            }
        }
        InitBuffer(buffer, count);
        // Cleared after every fill, so only an empty read right after a mark counts as fatal.
        startOfFile = false;
        return true;
    }

    private ErrorHandler errorHandler;

    private System.IO.Stream input;

    private byte[] buffer;

    private bool startOfFile;
}
