/*
 * Pairs a stream with a flag so that CloseStream closes the stream only when leaveOpen was false,
 * which leaves caller-owned streams usable.
 */
using System.IO;

internal class StreamHandle
{
    internal StreamHandle(Stream stream, bool leaveOpen)
    {
        this.stream = stream;
        this.leaveOpen = leaveOpen;
    }

    internal Stream get_Stream()
    {
        return this.stream;
    }

    internal void CloseStream()
    {
        if (!this.leaveOpen)
        {
            this.stream.Close();
        }
    }

    private readonly Stream stream;

    private readonly bool leaveOpen;
}
