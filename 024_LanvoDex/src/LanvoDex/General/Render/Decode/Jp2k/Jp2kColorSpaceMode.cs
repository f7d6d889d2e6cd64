/*
 * Numbering starts at 1, so streamCSNone is 1, streamCSDeviceCMYK is 4, and 0 has no name.
 */
namespace LanvoDex.General.Render.Decode.Jp2k
{
    enum Jp2kColorSpaceMode
    {
        streamCSNone = 1,
        streamCSDeviceGray,
        streamCSDeviceRGB,
        streamCSDeviceCMYK
    }
}
