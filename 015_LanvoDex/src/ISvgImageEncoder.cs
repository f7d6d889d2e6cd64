/*
 * Encodes image bytes with a MIME type, optionally with an SvgImageType, into string form.
 */
using LanvoDex.General.Paper.Svg;

internal interface ISvgImageEncoder
{
    string Encode(byte[] data, SvgImageType imageType, string mimeType);

    string Encode(byte[] data, string mimeType);

    string EncodeToString(byte[] data, string mimeType);
}
