/*
 * Splits a packed flag integer into bit zero and the two-bit field above it.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class Jbig2FlagsSetter : JBIG2BaseFlags
{
    public const string HD_MMR = "HD_MMR";
    public const string HD_TEMPLATE = "HD_TEMPLATE";

    public override void setFlags(int flagsAsInt)
    {
        const int r16 = 10;

        this.flagsAsInt = flagsAsInt;

        flags.Add(PdfNamedAction.b(string.Empty, r16), (flagsAsInt & 1));
        // For 5 (binary 101): 1 above, (5 >> 1) & 3 = 2 here.
        flags.Add(PdfNamedAction.b(string.Empty, r16), (flagsAsInt >> 1) & 3);
    }
}
