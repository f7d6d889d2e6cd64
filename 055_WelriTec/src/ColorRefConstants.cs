/// <summary>
/// Color values in COLORREF (0x00BBGGRR) layout.
/// </summary>
internal class ColorRefConstants
{
    /// <summary>
    /// Opaque black.
    /// </summary>
    internal const int OpaqueBlack = (int)(0xFF << 24 | 0x00 << 16 | 0x00 << 8 | 0x00);

    /// <summary>
    /// Black.
    /// </summary>
    internal const int Black = 0;

    /// <summary>
    /// Blue.
    /// </summary>
    internal const int Blue = (int)(0x00 << 24 | 0xFF << 16 | 0x00 << 8 | 0x00);

    /// <summary>
    /// Cyan.
    /// </summary>
    internal const int Cyan = (int)(0x00 << 24 | 0xFF << 16 | 0xFF << 8 | 0x00);

    /// <summary>
    /// Green.
    /// </summary>
    internal const int Green = (int)(0x00 << 24 | 0x00 << 16 | 0xFF << 8 | 0x00);

    /// <summary>
    /// Magenta.
    /// </summary>
    internal const int Magenta = (int)(0x00 << 24 | 0xFF << 16 | 0x00 << 8 | 0xFF);

    /// <summary>
    /// Red.
    /// </summary>
    internal const int Red = (int)(0x00 << 24 | 0x00 << 16 | 0x00 << 8 | 0xFF);

    /// <summary>
    /// Yellow.
    /// </summary>
    internal const int Yellow = (int)(0x00 << 24 | 0x00 << 16 | 0xFF << 8 | 0xFF);

    /// <summary>
    /// White.
    /// </summary>
    internal const int White = (int)(0x00 << 24 | 0xFF << 16 | 0xFF << 8 | 0xFF);

    /// <summary>
    /// Maroon.
    /// </summary>
    internal const int Maroon = (int)(0x00 << 24 | 0x80 << 16 | 0x00 << 8 | 0x00);

    /// <summary>
    /// Olive.
    /// </summary>
    internal const int Olive = (int)(0x00 << 24 | 0x80 << 16 | 0x80 << 8 | 0x00);

    /// <summary>
    /// Dark green.
    /// </summary>
    internal const int DarkGreen = (int)(0x00 << 24 | 0x00 << 16 | 0x80 << 8 | 0x00);

    /// <summary>
    /// Purple.
    /// </summary>
    internal const int Purple = (int)(0x00 << 24 | 0x80 << 16 | 0x00 << 8 | 0x80);

    /// <summary>
    /// Navy.
    /// </summary>
    internal const int Navy = (int)(0x00 << 24 | 0x00 << 16 | 0x00 << 8 | 0x80);

    /// <summary>
    /// Teal.
    /// </summary>
    internal const int Teal = (int)(0x00 << 24 | 0x00 << 16 | 0x80 << 8 | 0x80);

    /// <summary>
    /// Gray.
    /// </summary>
    internal const int Gray = (int)(0x00 << 24 | 0x80 << 16 | 0x80 << 8 | 0x80);

    /// <summary>
    /// Silver.
    /// </summary>
    internal const int Silver = (int)(0x00 << 24 | 0xC0 << 16 | 0xC0 << 8 | 0xC0);

    private ColorRefConstants()
    {
    }
}
