using System;
using LanvoDex.General.Render.Decode.JBIG2;

internal class Jbig2HeaderFlags : JBIG2BaseFlags
{
    // Name strings for flags applicable to the generic region decoder as a whole.
    public const String HdMmr =
        "HD_MMR";           // MMR coding
    public const String HdTemplate =
        "HD_TEMPLATE";      // template used

    public override void setFlags(int value)
    {
        flagsAsInt = value;
        flags.Add("HD_MMR", (value & 1));
        flags.Add("HD_TEMPLATE", (value >> 1) & 3);
    }
}
