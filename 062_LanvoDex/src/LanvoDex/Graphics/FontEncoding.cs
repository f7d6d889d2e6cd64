/*
 * Names font encodings; Unknown is zero, so a default value reads as unknown.
 */
namespace LanvoDex.Graphics
{
    internal enum FontEncoding
    {
        Unknown,
        StandardEncoding,
        MacRomanEncoding,
        MacExpertEncoding,
        WinAnsiEncoding,
        PDFDocEncoding,
        IdentityH
    }
}
