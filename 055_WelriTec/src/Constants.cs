/// <summary>
/// Packs colors as integers with blue times 65536, green times 256 and red in the low byte, so Red
/// is 255 and Blue is 16711680. NoColor is zero, while Black sets only the top byte, which keeps
/// the two values apart. The private constructor blocks instances, and every member is a constant.
/// </summary>
internal class Constants //Not to be instantiated
{
    internal const int Black = unchecked((int)0xFF000000); internal const int NoColor = 0 * (65536) + 0 * (256) + 0;
    internal const int Red = 0 * (65536) + 0 * (256) + 255;  // RGB(255,0,0)
    internal const int Green = 0 * (65536) + 255 * (256) + 0;  // RGB(0,255,0)
    internal const int Blue = 255 * (65536) + 0 * (256) + 0;  // RGB(0,0,255)
    internal const int Yellow = 0 * (65536) + 255 * (256) + 255;  // RGB(255,255,0)
    internal const int Magenta = 255 * (65536) + 0 * (256) + 255;  // RGB(255,0,255)
    internal const int Cyan = 255 * (65536) + 255 * (256) + 0;  // RGB (0, 255, 255)
    internal const int Maroon = 0 * (65536) + 0 * (256) + 128;
    internal const int DarkGreen = 0 * (65536) + 128 * (256) + 0;
    internal const int DarkBlue = 128 * (65536) + 0 * (256) + 0;
    internal const int Olive = 0 * (65536) + 128 * (256) + 128;
    internal const int Purple = 128 * (65536) + 0 * (256) + 128;
    internal const int Teal = 128 * (65536) + 128 * (256) + 0;
    internal const int White = unchecked((int)0xFFFFFF);
    internal const int Gray = unchecked((int)0x808080);
    internal const int Silver = unchecked((int)0xC0C0C0);

    private Constants()
    {
    }
}
