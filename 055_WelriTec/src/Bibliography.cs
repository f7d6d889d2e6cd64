/*
 * Control properties that report their structured document tag type as Bibliography.
 */
using WelriTec.Documents;

internal class Bibliography : SdtControlProperties
{
    internal override SdtType GetSdtType()
    {
        return SdtType.Bibliography;
    }
}
