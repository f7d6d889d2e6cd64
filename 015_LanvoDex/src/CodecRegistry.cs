/*
 * Builds a table of the installed image encoders keyed by format GUID; FindEncoder returns the
 * matching encoder, or null when none is registered.
 */
using System;
using System.Collections;
using System.Drawing.Imaging;

internal class CodecRegistry
{
    private static readonly Hashtable encoders;

    static CodecRegistry()
    {
        encoders = new Hashtable();
        foreach (ImageCodecInfo info in ImageCodecInfo.GetImageEncoders())
        {
            encoders[info.FormatID] = info;
        }
    }

    public static ImageCodecInfo FindEncoder(ImageFormat format)
    {
        return (ImageCodecInfo)encoders[format.Guid];
    }
}
