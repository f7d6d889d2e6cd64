/// <summary>
/// Holds fixed size values as constants, and the private constructor keeps the class from being
/// instantiated.
/// </summary>
internal sealed class SizeConstants
{
    #region Fields
    public const int HeaderSize = 4;
    public const int ShortSize = 2;
    public const int IntSize = 4;
    public const int BufferSize = 512;
    public const int BlockSize = 8;
    #endregion

    private SizeConstants()
    {
    }
}
