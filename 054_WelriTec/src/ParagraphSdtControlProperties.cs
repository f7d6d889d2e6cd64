/*
 * Reports no particular SDT type for paragraph-level control properties.
 */
using WelriTec.Documents;

internal class ParagraphSdtControlProperties : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.None;
    }
}
