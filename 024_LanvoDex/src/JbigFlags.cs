/*
 * Decodes a JBIG2 flags integer: stores it whole, then adds bit 0 and bits 1–2 as separate
 * entries; 5 yields 1 and 2.
 */
using LanvoDex.Actions;
using LanvoDex.General.Render.Decode.JBIG2;

internal class JbigFlags : JBIG2BaseFlags
{
    public const string MmrFlag = "HD_MMR";
    public const string TemplateFlag = "HD_TEMPLATE";

    public override void setFlags(int A_0)
    {
        int key = 8;
        flagsAsInt = A_0;
        flags.Add(PdfNamedAction.b("", key), A_0 & 1);
        flags.Add(PdfNamedAction.b("", key), A_0 >> 1 & 3);
    }
}
