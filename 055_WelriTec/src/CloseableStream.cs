/// <summary>
/// Adds to PositionRange a DisposeStream flag, set at construction but publicly writable.
/// </summary>
internal class CloseableStream : PositionRange
{
    internal bool DisposeStream;

    internal CloseableStream(int start, int end, bool disposeStream) : base(start, end)
    {
        this.DisposeStream = disposeStream;
    }
}
