/*
 * Collects output bytes in a 4096-byte array and writes them to a Stream. Initialize must run
 * first: it allocates the array and hands it to the base class through SetBuffer. EmptyBuffer
 * writes the array and resets it to empty. Terminate writes whatever part is filled and flushes
 * the stream. IO, not-supported and disposed-stream write errors are traced and passed to the
 * error handler's ErrorExit.
 */
using System;
using System.IO;
using LanvoDex.General.Render.Decode.Jpeg.Classic;

internal class StreamDestination : DestinationBase
{
    private const int BufferSize = 4096;

    private ErrorHandler errorHandler;
    private Stream output;
    private byte[] buffer;

    public StreamDestination(ErrorHandler errorHandler, Stream output)
    {
        this.errorHandler = errorHandler;
        this.output = output;
    }

    public override void Initialize()
    {
        buffer = new byte[BufferSize];
        SetBuffer(buffer, 0);
    }

    public override bool EmptyBuffer()
    {
        // Writes the whole array rather than a counted part.
        WriteBuffer(buffer.Length);
        SetBuffer(buffer, 0);
        return true;
    }

    public override void Terminate()
    {
        // Filled bytes equal capacity minus free space, so 1000 bytes free means 3096 bytes are
        // written.
        int count = buffer.Length - FreeInBuffer();
        if (count > 0)
        {
            WriteBuffer(count);
        }
        output.Flush();
    }

    private void WriteBuffer(int count)
    {
        try
        {
            output.Write(buffer, 0, count);
        }
        catch (IOException e)
        {
            errorHandler.TraceMessage(0, J_MESSAGE_CODE.JERR_FILE_WRITE, new object[] { e.Message });
            errorHandler.ErrorExit(J_MESSAGE_CODE.JERR_FILE_WRITE);
        }
        catch (NotSupportedException e)
        {
            errorHandler.TraceMessage(0, J_MESSAGE_CODE.JERR_FILE_WRITE, new object[] { e.Message });
            errorHandler.ErrorExit(J_MESSAGE_CODE.JERR_FILE_WRITE);
        }
        catch (ObjectDisposedException e)
        {
            errorHandler.TraceMessage(0, J_MESSAGE_CODE.JERR_FILE_WRITE, new object[] { e.Message });
            errorHandler.ErrorExit(J_MESSAGE_CODE.JERR_FILE_WRITE);
        }
    }
}
