/*
 * Splits a segment flag value into two entries: bit 0, and bits 1 and 2 taken as a two-bit field.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class Jbig2SegmentFlags : JBIG2BaseFlags
{
    public const string MmrFlagKey = "HD_MMR";

    public const string TemplateFlagKey = "HD_TEMPLATE";

    public override void setFlags(int value)
    {
        flagsAsInt = value;
        flags.Add(PdfNamedAction.b("", 1), value & 1);
        flags.Add(PdfNamedAction.b("", 1), (value >> 1) & 3);
    }
}
