/// <summary>
/// Splits a JBIG2 flags word into HD_MMR from bit 0 and HD_TEMPLATE from bits 1–2, so 5 gives 1 and
/// 2.
/// </summary>
internal class Jbig2DecodeFlags : LanvoDex.General.Render.Decode.JBIG2.JBIG2BaseFlags {
    public const string HdMmrName = "HD_MMR";
    public const string HdTemplateName = "HD_TEMPLATE";
    public override void setFlags(int flagsValue) {
        flagsAsInt = flagsValue;
        flags.Add(HdMmrName, flagsValue & 1);
        flags.Add(HdTemplateName, (flagsValue >> 1) & 3);
    }
    public Jbig2DecodeFlags() {
    }
}
