/// <summary>
/// Stores a flag, an integer array and a mode over a buffer.
/// </summary>
internal class ScanSettings : PageWriterBase
{
    public ScanSettings(ByteBuffer2 buffer, bool enabled, int[] values, int mode)
        : base(buffer)
    {
        qrf = enabled;
        qrh = values;
        qrg = mode;
    }
}
